// A working replacement for PreviewLabs' PlayerPrefs: values are kept in memory, read on first use
// from a plain text file in the working directory (a key and its value a line, split by a tab) and
// written there by Flush, so settings and scores survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FileName))
                        foreach (string[] pair in File.ReadAllLines(FileName).Select(line => line.Split('\t', 2)).Where(pair => pair.Length == 2))
                            values[pair[0]] = pair[1];
                }
                return values;
            }
        }

        public static bool GetBool(string key) => GetBool(key, false);
        public static bool GetBool(string key, bool defaultValue) => Values.TryGetValue(key, out string value) ? bool.Parse(value) : defaultValue;
        public static int GetInt(string key) => Values.TryGetValue(key, out string value) ? int.Parse(value) : 0;
        public static void SetBool(string key, bool value) => Values[key] = value.ToString();
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static void SetString(string key, string value) => Values[key] = value;
        public static void Flush() => File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "\t" + pair.Value));
    }
}
