/*
 * Tests startup, and holds the shared Playing helper that other test classes use to reach the menu
 * or a level. The first scene must stay loaded for about 3 s, authenticate, then load the main
 * menu. Managers made at startup must outlive scene loads, and reloading the first scene must not
 * leave duplicates.
 */
using System.Linq;
using Calretro.Example;
using Calretro.Game.Adverts;
using Calretro.Game.Preferences;
using Calretro.Game.SocialCenter;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    using Car = Calretro.Game.Car.Car;

    public class StartTests : EngineTest
    {
        [Fact]
        public void SignsInAndOpensMenuAfter3s()
        {
            EngineHost.LoadFirstScene(Scenes.FIRST);
            // At 2.9 s the first scene is still loaded, and the 0.2 s step then crosses the 3 s
            // mark.
            EngineHost.Run(2.9f);
            Assert.Equal(Scenes.FIRST, Application.loadedLevelName);
            Assert.True(SocialCenterManager.instance.isAuthenticate);

            EngineHost.Run(0.2f);
            Assert.Equal(Scenes.MENU_MAIN, Application.loadedLevelName);
        }

        [Fact]
        public void ManagersLiveOnCopiesDie()
        {
            System.Type[] types = { typeof(PreferencesManager), typeof(SocialCenterManager),
                typeof(SoundMusicManager), typeof(AdvertAdmob), typeof(AdvertChartboost) };
            Playing.Menu();
            // Each manager found after the menu loads; these references are compared below.
            var first = types.Select(Object.FindObjectOfType).ToArray();

            EngineHost.LoadFirstScene(Scenes.FIRST);
            // Unity's Destroy takes effect at the end of a frame, so these ticks let any duplicate
            // go before counting.
            EngineHost.Tick(2);
            Assert.All(types, t => Assert.Single(Object.FindObjectsOfType(t)));
            // The surviving object must be the one recorded earlier, so it is the new copies that
            // die.
            Assert.Equal(first, types.Select(Object.FindObjectOfType));
        }
    }

    /// <summary>The game's way into a scene: the first scene signs in and opens the menu after 3 s.</summary>
    internal static class Playing
    {
        public static void Menu()
        {
            EngineHost.LoadFirstScene(Scenes.FIRST);
            // The 4 s limit covers the 3 s delay, and the extra tick lets the menu scene start.
            Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Scenes.MENU_MAIN, 4f));
            EngineHost.Tick();
        }

        /// <summary>The menu, then the level; prefs set what the shop would.</summary>
        public static Car Level(string name = Scenes.LEVEL_DESERT, System.Action<PreferencesManager> prefs = null)
        {
            Menu();
            // Prefs are applied after the menu has loaded, so the PreferencesManager instance
            // already exists.
            if (prefs != null)
                prefs(PreferencesManager.instance);
            Application.LoadLevel(name);
            // Two ticks after LoadLevel let the level load and the car start, before Car.instance
            // is read.
            EngineHost.Tick(2);
            return Car.instance;
        }
    }
}
