/*
 * Returns a random int from min to max inclusive; max + 1 is passed because the int overload of
 * Random.Range excludes its upper bound.
 */
using UnityEngine;

public class TGUnityUtilities : MonoBehaviour {
	public static int RandomNumber(int min, int max)
	{
		int result = min;
		while (true)
		{
			result = Random.Range(min, max + 1);
			if (result <= max) break;
		}
		return result;
	}
}
