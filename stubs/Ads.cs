// Stand-in for the ad service (Unity Ads and its helper): plays nothing and reports each video watched to its end.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static string gameId;
        public static void Initialize(string appId, bool testMode) { gameId = appId; }
    }
}

public static class UnityAdsHelper
{
    public static void ShowAd(string zone, Action finished)
    {
        UnityEngine.Debug.Log("Ad shown: " + zone);
        finished();
    }
}

public static class vg_interstitial
{
    public static string unityAdsid = "placeholder-ads-id";
}
