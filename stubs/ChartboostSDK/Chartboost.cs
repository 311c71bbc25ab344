/*
 * Stand-in for the Chartboost SDK (ChartboostSDK): no network and no video. Caching answers at once with the cache event,
 * or with the fail event when the host says no video is available; showing a cached video completes it with its reward
 * and closes it. Only what src/ and the host call.
 */
using System;

namespace ChartboostSDK
{
    public enum CBImpressionError { NoAdFound }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        /// <summary>Host only: whether a rewarded video can be had.</summary>
        public static bool videoAvailable = true;
        /// <summary>Host only: the reward a completed video gives.</summary>
        public static int reward = 10;

        static bool cached;

        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (videoAvailable)
            {
                cached = true;
                if (didCacheRewardedVideo != null) didCacheRewardedVideo(location);
            }
            else if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!cached)
            {
                if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
                return;
            }
            cached = false;
            if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, reward);
            if (didCloseRewardedVideo != null) didCloseRewardedVideo(location);
        }

        /// <summary>Host only: the player dismisses the video before it ends.</summary>
        public static void Dismiss(CBLocation location)
        {
            cached = false;
            if (didDismissRewardedVideo != null) didDismissRewardedVideo(location);
        }

        internal static void Reset()
        {
            videoAvailable = true;
            reward = 10;
            cached = false;
            didFailToLoadRewardedVideo = null;
            didDismissRewardedVideo = null;
            didCacheRewardedVideo = null;
            didCompleteRewardedVideo = null;
            didCloseRewardedVideo = null;
        }
    }
}
