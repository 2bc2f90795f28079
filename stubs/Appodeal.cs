// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Api, AppodealAds.Unity.Common): no ads are
// fetched or shown. show calls the registered listener as a real show would: FailedToLoad for an
// ad type that initialize was not given, else loaded, shown, (rewarded video: finished), closed.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded();
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClicked();
        void onInterstitialClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoClosed();
        void onRewardedVideoFinished(int amount, string name);
    }
}

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 128;

        static int initializedTypes;
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedVideoListener;

        internal static void Reset()
        {
            initializedTypes = 0;
            interstitialListener = null;
            rewardedVideoListener = null;
        }

        /// <summary>
        /// The body is empty, so the flag is ignored in this stub, unlike the Appodeal SDK, which
        /// switches to test ads when it is set.
        /// </summary>
        public static void setTesting(bool testing) { }

        public static void initialize(string appKey, int adTypes)
        {
            // The appKey is ignored in this stub; the Appodeal SDK uses it to identify the app.
            initializedTypes = adTypes;
            Console.WriteLine("appodeal: initialized, ad types " + adTypes);
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedVideoListener = listener; }

        public static void show(int adTypes)
        {
            if ((adTypes & INTERSTITIAL) != 0 && interstitialListener != null)
            {
                if ((initializedTypes & INTERSTITIAL) == 0)
                {
                    Console.WriteLine("appodeal: interstitial failed to load");
                    interstitialListener.onInterstitialFailedToLoad();
                    return;
                }
                Console.WriteLine("appodeal: interstitial loaded, shown, closed");
                interstitialListener.onInterstitialLoaded();
                interstitialListener.onInterstitialShown();
                interstitialListener.onInterstitialClosed();
            }
            if ((adTypes & REWARDED_VIDEO) != 0 && rewardedVideoListener != null)
            {
                if ((initializedTypes & REWARDED_VIDEO) == 0)
                {
                    Console.WriteLine("appodeal: rewarded video failed to load");
                    rewardedVideoListener.onRewardedVideoFailedToLoad();
                    return;
                }
                Console.WriteLine("appodeal: rewarded video loaded, shown, finished, closed");
                rewardedVideoListener.onRewardedVideoLoaded();
                rewardedVideoListener.onRewardedVideoShown();
                // Amount and name are fixed at 0 and empty in this stub, whereas the Appodeal SDK
                // reports the configured reward.
                rewardedVideoListener.onRewardedVideoFinished(0, "");
                rewardedVideoListener.onRewardedVideoClosed();
            }
        }
    }
}
