// Stand-in for the Appodeal ads SDK, which can't be had here: no ad network is reached and nothing is shown on screen.
// show() prints one line for the ad it stands for, and a rewarded video pays the reward the network would be set up to pay.
using System;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int REWARDED_VIDEO = 128;

        // what the ad network would be set up to pay for a rewarded video: set by the start
        public static double rewardAmount;
        public static string rewardCurrency = "";

        static int initializedTypes;
        static AppodealAds.Unity.Common.IRewardedVideoAdListener rewardedVideoListener;

        public static void disableLocationPermissionCheck() { }
        public static void initialize(string appKey, int adTypes) => initializedTypes = adTypes;
        public static void setRewardedVideoCallbacks(AppodealAds.Unity.Common.IRewardedVideoAdListener listener) => rewardedVideoListener = listener;

        public static bool show(int adType)
        {
            if (adType == 0 || (initializedTypes & adType) != adType) return false;
            Console.WriteLine("Appodeal: " + (adType == REWARDED_VIDEO ? "rewarded video" : "interstitial") + " shown");
            // All three callbacks run at once inside show, before it returns; the real SDK calls
            // them later, as the video plays.
            if (adType == REWARDED_VIDEO && rewardedVideoListener != null)
            {
                rewardedVideoListener.onRewardedVideoShown();
                rewardedVideoListener.onRewardedVideoFinished(rewardAmount, rewardCurrency);
                rewardedVideoListener.onRewardedVideoClosed(true);
            }
            return true;
        }
    }
}

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool isPrecache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }
}
