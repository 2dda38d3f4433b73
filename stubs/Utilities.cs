// A plain stand-in for the analytics session log, not the service: it logs the session's end.
using UnityEngine;

public static class Utilities
{
    public static void EndSessionLog() => Debug.Log("Utilities stand-in: session log ended");
}
