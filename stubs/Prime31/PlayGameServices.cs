// A plain stand-in for the sign-in service's plug-in, not the service: it logs each call and signs
// nobody in.
using UnityEngine;

namespace Prime31
{
    public static class PlayGameServices
    {
        public static void enableDebugLog(bool shouldEnable) => Debug.Log("PlayGameServices stand-in: enableDebugLog " + shouldEnable);

        public static void authenticate() => Debug.Log("PlayGameServices stand-in: authenticate, nobody is signed in");
    }
}
