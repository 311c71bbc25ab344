/*
 * Drives a level to its game-over panel and checks where its buttons lead. Retry reloads the same
 * level and keeps the banner ad showing until about 4.5 s later. The left button loads the main
 * menu, shows an interstitial, hides the banner and passes the music to a new manager while the
 * old one fades out. Over is the shared step both tests use to reach the panel.
 */
using System.Linq;
using Calretro.Example;
using Calretro.Game.UI;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    using Car = Calretro.Game.Car.Car;

    public class GameOverTests : EngineTest
    {
        /// <summary>
        /// Kills the car through its trigger, then waits up to 1.5 s of engine time for the
        /// GameOver child of the UI root to turn active. The assert fails the test if the panel
        /// never shows.
        /// </summary>
        static GameObject Over(Car car)
        {
            car.OnTriggerKill();
            var over = UIMain.instance.transform.FindChild("GameOver").gameObject;
            Assert.True(EngineHost.RunUntil(() => over.activeSelf, 1.5f));
            return over;
        }

        [Fact]
        public void RetryReloadsHidesBanner()
        {
            var car = Playing.Level(Scenes.LEVEL_PORT);
            var banner = BannerView.Made.Single();

            Scenes.Click(Over(car), "B_Center");
            // The old car reference turns null once the reload has destroyed the previous scene.
            // One more tick lets the new level report its loaded name.
            Assert.True(EngineHost.RunUntil(() => car == null, 0.5f));
            EngineHost.Tick();
            Assert.Equal(Scenes.LEVEL_PORT, Application.loadedLevelName);
            Assert.True(banner.IsVisible);

            EngineHost.Run(4.5f);
            Assert.False(banner.IsVisible);
        }

        [Fact]
        public void MenuFadesMusicShowsAd()
        {
            var car = Playing.Level();
            var music = SoundMusicManager.instance;
            var audio = music.GetComponent<AudioSource>();

            Scenes.Click(Over(car), "B_Left");
            Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Scenes.MENU_MAIN, 0.5f));
            Assert.True(InterstitialAd.Made.Single().IsShown);
            Assert.False(BannerView.Made.Single().IsVisible);
            // A different instance means the menu scene brought its own music manager while the
            // old one is still alive and fading.
            Assert.NotSame(music, SoundMusicManager.instance);

            EngineHost.Run(0.5f);
            Assert.InRange(audio.volume, 0.2f, 0.6f);
            EngineHost.Run(0.7f);
            // Unity's overloaded == makes a destroyed object equal null even though the test still
            // holds the reference, so this checks the old manager was destroyed.
            Assert.True(music == null);
            Assert.True(SoundMusicManager.instance.GetComponent<AudioSource>().isPlaying);
        }
    }
}
