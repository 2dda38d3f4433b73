// A plain stand-in for the Unity engine's input: the host sets what happens in the coming frame,
// the scripts read it, and the frame step clears it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape, Menu }

    public enum TouchPhase { Began, Ended, Canceled }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WP8Player }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static bool mouseDown, mouseUp;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void EndFrame()
        {
            keysDown.Clear();
            touches.Clear();
            mouseDown = mouseUp = false;
        }
    }
}
