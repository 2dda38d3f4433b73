/*
 * Caches the sound setting in memory as -1 unread, 0 off or 1 on, stores it inverted under
 * SoundDisabled, and flushes PlayerPrefs after each change.
 */
using UnityEngine;
using PreviewLabs;
public class SoundManager : MonoBehaviour {

	private static int soundEnabled = -1;
	
	public static bool IsSoundEnabled()
	{
		if (soundEnabled == -1)
		{
			soundEnabled = PlayerPrefs.GetBool("SoundDisabled") ? 0 : 1;
		}
	
		return soundEnabled == 1;	
	}
	
	public static void SetSoundEnabled(bool bEnabled)
	{
		soundEnabled = bEnabled ? 1 : 0;
		PlayerPrefs.SetBool("SoundDisabled", !bEnabled);
		PlayerPrefs.Flush();
	}
}
