// A plain stand-in for the ad service's SDK, not the service: it logs each call and shows no ad.
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;

        CBLocation(string name) { this.name = name; }

        public override string ToString() => name;
    }

    public static class Chartboost
    {
        public static void CreateWithAppId(string appId, string appSignature) => Debug.Log("Chartboost stand-in: CreateWithAppId " + appId);

        public static void cacheInterstitial(CBLocation location) => Debug.Log("Chartboost stand-in: cacheInterstitial " + location + ", no ad is shown");
    }
}
