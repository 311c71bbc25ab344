/*
 * Checks the AdMob banner and interstitial and the Chartboost rewarded video through their
 * game-side wrappers. Each test loads the first scene and ticks once so the wrapper singletons
 * exist before it drives them. Ad state is read from the library hooks: the banners and
 * interstitials made so far, and the noFill and videoAvailable switches. Callbacks append labels
 * to the shared log string, so one equality check tests both which callbacks fired and in what
 * order.
 */
using System.Linq;
using Calretro.Example;
using Calretro.Game.Adverts;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class AdsTests : EngineTest
    {
        string log = "";

        /// <summary>
        /// Caches a video whose success callback logs "ok " and whose failure callback logs the
        /// given label, so callers can tell the failure paths apart in the log.
        /// </summary>
        AdvertChartboost Cache(string cancel)
        {
            EngineHost.LoadFirstScene(Scenes.FIRST);
            EngineHost.Tick();
            AdvertChartboost.instance.CacheVideo(v => log += "ok ", v => log += cancel + " ");
            return AdvertChartboost.instance;
        }

        [Fact]
        public void BannerAndInterstitial()
        {
            EngineHost.LoadFirstScene(Scenes.FIRST);
            EngineHost.Tick();
            var admob = AdvertAdmob.instance;
            var banner = BannerView.Made.Single();
            Assert.True(banner.IsVisible);

            admob.HideAdmob();
            // Running to just short of delayHideAdmobTime shows that the hide waits out that
            // delay; 0.2 seconds more passes it.
            EngineHost.Run(admob.delayHideAdmobTime - 0.1f);
            Assert.True(banner.IsVisible);
            EngineHost.Run(0.2f);
            Assert.False(banner.IsVisible);
            admob.ShowAdmob();
            Assert.True(banner.IsVisible);
            // Showing again reuses the banner already made instead of requesting a new one.
            Assert.Single(BannerView.Made);

            admob.ShowInterstitial();
            var ad = InterstitialAd.Made.Single();
            Assert.True(ad.IsShown);
            // The banner is hidden while the interstitial is up and returns when it closes.
            Assert.False(banner.IsVisible);
            ad.Close();
            Assert.True(banner.IsVisible);
            admob.ShowInterstitial();
            // Each ShowInterstitial makes a fresh interstitial, so the count grows to two.
            Assert.Equal(2, InterstitialAd.Made.Count);
        }

        [Fact]
        public void BannerBackWhenInterstitialHasNoFill()
        {
            EngineHost.LoadFirstScene(Scenes.FIRST);
            EngineHost.Tick();
            // With no fill the interstitial never shows, and the banner must stay visible.
            InterstitialAd.noFill = true;
            AdvertAdmob.instance.ShowInterstitial();
            Assert.True(BannerView.Made.Single().IsVisible);
        }

        [Fact]
        public void VideoCachedAndRewarded()
        {
            var video = Cache("cancel");
            Assert.True(video.IsCacheVideo);
            Chartboost.videoAvailable = false;
            // A video is already cached, so this second CacheVideo still takes its success
            // callback even with videoAvailable off, as the "again" in the expected log shows.
            video.CacheVideo(v => log += "again ", v => log += "cancel ");

            video.ShowVideo((at, reward) => log += "reward " + reward + " ", () => log += "closed");
            Assert.Equal("ok again reward 10 closed", log);
            // Showing the video uses up the cache, so IsCacheVideo goes back to false.
            Assert.False(video.IsCacheVideo);
        }

        [Fact]
        public void VideoFailsOrDismissed()
        {
            Chartboost.videoAvailable = false;
            // With no video available, caching fails at once: the failure callback logs "failed"
            // and NoAdFound is kept as the error.
            var video = Cache("failed");
            Assert.True(video.IsError);
            Assert.Equal(CBImpressionError.NoAdFound, video.ImpressError);

            Chartboost.videoAvailable = true;
            video.CacheVideo(v => log += "ok ", v => log += "dismissed");
            Assert.False(video.IsError);
            // Dismissing an impression after a good cache goes down the failure path: the error
            // flag is set again and the cache is cleared.
            Chartboost.Dismiss(CBLocation.Default);
            Assert.True(video.IsError);
            Assert.False(video.IsCacheVideo);
            Assert.Equal("failed ok dismissed", log);
        }
    }
}
