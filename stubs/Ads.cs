// Stand-ins for the ad SDKs (Heyzap, ChartboostSDK): ads are "shown" on the screen print; a reward
// video is always available and completes on the next frame.
using System.Collections;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void ShowMediationTestSuite() { Engine.Say("ads: mediation test suite"); }
    }

    public static class HZInterstitialAd
    {
        public static void Show() { Engine.Say("ads: interstitial shown"); }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
        public static bool IsAvailable() => true;

        public static void Show()
        {
            Engine.Say("ads: reward video shown");
            Engine.Start(null, Complete());
        }

        static IEnumerator Complete()
        {
            yield return null;
            listener?.Invoke("incentivized_result_complete", null);
        }
    }
}

namespace ChartboostSDK
{
    public class CBLocation { public static readonly CBLocation Default = new CBLocation(); }

    public static class Chartboost
    {
        public static void showMoreApps(CBLocation location) { Engine.Say("ads: more games"); }
    }
}
