// A plain stand-in of the ad network, under the names the scripts call, so that they run here: an ad
// "loads" when requested, showing one prints a line, and the viewer of a rewarded ad always watches
// it to the end. No ad is fetched or drawn. See README.md.
using System;

public static class Ads
{
    static bool interstitialLoaded;
    static bool rewardsLoaded;

    /// <summary>How many interstitials were shown in this run.</summary>
    public static int interstitialsShown;

    public static event Action AdRewarded;

    /// <summary>Raised when a rewarded ad is closed.</summary>
    public static event Action AdNotRewarded;

    public static void RequestInterstitial(string adUnitId) => interstitialLoaded = true;

    public static void RequestRewards(string adUnitId) => rewardsLoaded = true;

    public static bool IsInterstitialLoaded() => interstitialLoaded;

    public static bool IsRewardsLoaded() => rewardsLoaded;

    public static void DestroyInterstitial() => interstitialLoaded = false;

    public static void ShowInterstitial()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        interstitialsShown++;
        Console.WriteLine("[ad] an interstitial is shown");
    }

    /// <summary>Plays the loaded rewarded ad: watched to the end, then closed.</summary>
    public static void ShowRewards()
    {
        if (!rewardsLoaded) return;
        rewardsLoaded = false;
        Console.WriteLine("[ad] a rewarded ad is watched to the end");
        AdRewarded?.Invoke();
        AdNotRewarded?.Invoke();
    }
}
