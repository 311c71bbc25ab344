/*
 * Covers the start menu and the bookkeeping when a run ends. With 200 coins, clicking a locked
 * level's button spends 150, hides the lock, starts the menu fade-out and loads the level with a
 * living car. A level stored as unlocked through unlock_level_<name> loads without touching the 10
 * coins. The theory ends a desert run with a given hit count and checks stored totals, the best
 * per level, the reports sent to the Play Games stub and the achievement flags.
 */
using Calretro.Example;
using Calretro.Game.Preferences;
using Calretro.Game.UI;
using Calretro.Game.UI.MenuMain.Start;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    using Car = Calretro.Game.Car.Car;

    public class MenuTests : EngineTest
    {
        public static GameObject LevelButton(string level)
        {
            // Buttons are found by level name under the Menu_Start child of the menu root.
            return MenuTransitions.instance.transform.FindChild("Menu_Start/" + level).gameObject;
        }

        [Fact]
        public void LevelUnlocksForCoinsAndPlays()
        {
            PlayerPrefs.SetInt("pref_coins_count", 200);
            Playing.Menu();
            var button = LevelButton(Scenes.LEVEL_PORT);
            Assert.True(button.transform.FindChild("lock").gameObject.activeSelf);

            Scenes.Click(button);
            Assert.False(button.transform.FindChild("lock").gameObject.activeSelf);
            Assert.Equal(50, PreferencesManager.instance.coinsCount);
            Assert.True(MenuTransitions.instance.isFadeOut);
            Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Scenes.LEVEL_PORT, 3f));
            // Two ticks after the load let the new level's car be created before IsDie is read.
            EngineHost.Tick(2);
            Assert.False(Car.instance.IsDie);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void UnlockedLevelPlaysWithoutCharge()
        {
            PlayerPrefs.SetInt("unlock_level_" + Scenes.LEVEL_PORT, 1);
            PlayerPrefs.SetInt("pref_coins_count", 10);
            Playing.Menu();
            var button = LevelButton(Scenes.LEVEL_PORT);
            Assert.False(button.transform.FindChild("lock").gameObject.activeSelf);
            Scenes.Click(button);
            Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Scenes.LEVEL_PORT, 3f));
            Assert.Equal(10, PreferencesManager.instance.coinsCount);
        }

        [Theory]
        [InlineData(2, 5)]
        [InlineData(7, 7)]
        public void GameOverSavesHitsBestLeaderboardAndAchievements(int hits, int best)
        {
            PlayerPrefs.SetInt("pref_all_hit_count", 99);
            PlayerPrefs.SetInt("best_count_" + Scenes.LEVEL_DESERT, 5);
            PlayerPrefs.SetInt("pref_coins_count", 300);
            var car = Playing.Level();
            UIMain.instance.OnHitCount(hits);
            car.OnTriggerKill();
            EngineHost.Run(0.5f);

            var prefs = PreferencesManager.instance;
            Assert.Equal(99 + hits, prefs.allHitCount);
            Assert.Equal(best, prefs.GetBestCountInLevel(Scenes.LEVEL_DESERT));
            var calls = PlayGamesPlatform.Instance.Calls;
            // The stub records each call as a plain string, so the leaderboard report is matched
            // on its exact id and score text.
            Assert.Contains("ReportScore LEADERBOARD_LEVEL_DESERT_ID " + best, calls);
            Assert.Contains("ReportProgress ACHIEVEMENT_100Z_ID 100", calls);
            Assert.Contains("ReportProgress ACHIEVEMENT_100C_ID 100", calls);
            Assert.Contains("ReportProgress ACHIEVEMENT_300C_ID 100", calls);
            Assert.DoesNotContain("ReportProgress ACHIEVEMENT_500Z_ID 100", calls);
            Assert.True(prefs.isAv100z && prefs.isAv100c && prefs.isAv300c);
            Assert.False(prefs.isAv500z);
        }
    }
}
