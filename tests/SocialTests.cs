/*
 * Checks that the social manager's Play Games calls depend on sign-in and that each achievement is
 * reported only once. Every test drives the game against a stub PlayGamesPlatform. Its static
 * answers (signInAnswer, progressAnswer) are set before any scene loads, and the test then
 * compares the call strings the stub records in Calls.
 */
using Calretro.Example;
using Calretro.Game.Preferences;
using Calretro.Game.SocialCenter;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class SocialTests : EngineTest
    {
        /// <summary>
        /// Loads the first scene and ticks one frame so its startup has run before the manager
        /// instance is handed back.
        /// </summary>
        static SocialCenterManager SignedIn()
        {
            EngineHost.LoadFirstScene(Scenes.FIRST);
            EngineHost.Tick();
            return SocialCenterManager.instance;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyWhenSignedIn(bool signIn)
        {
            // This must be set before Playing.Menu, because the first scene authenticates while it
            // loads.
            PlayGamesPlatform.signInAnswer = signIn;
            Playing.Menu();
            Scenes.Click(GameObject.Find("b_leaderboard"));
            Scenes.Click(GameObject.Find("b_achievements"));
            SocialCenterManager.instance.SetResultToLeaderboard(SocialCenterManager.LeaderboardId(Scenes.LEVEL_DESERT), 5, null);

            // When signed in, the two button clicks and the score each add one call, in this
            // order.
            var signedIn = new[] { "Authenticate True", "ShowLeaderboardUI LEADERBOARD_LEVEL_DESERT_ID",
                "ShowAchievementsUI", "ReportScore LEADERBOARD_LEVEL_DESERT_ID 5" };
            // When sign-in fails, only the Authenticate call is recorded; the clicks and the score
            // report add nothing.
            Assert.Equal(signIn ? signedIn : new[] { "Authenticate False" }, PlayGamesPlatform.Instance.Calls);
        }

        [Theory]
        [InlineData("3t", 0)]
        [InlineData("100z", 100)]
        public void AchievementAtThresholdOnce(string name, int threshold)
        {
            var social = SignedIn();
            var prefs = PreferencesManager.instance;
            // Finds the achievement method by name, so "3t" calls Av3t and expects
            // ACHIEVEMENT_3T_ID.
            var av = typeof(SocialCenterManager).GetMethod("Av" + name);
            var calls = PlayGamesPlatform.Instance.Calls;
            var report = "ReportProgress ACHIEVEMENT_" + name.ToUpper() + "_ID 100";
            // With threshold 0 there is no below-threshold case; for "100z" both counts are 99
            // here and no report may appear.
            if (threshold > 0)
            {
                // Both counters get the same value, so the test holds whichever one the method
                // reads.
                prefs.allHitCount = prefs.coinsCount = threshold - 1;
                av.Invoke(social, null);
                Assert.DoesNotContain(report, calls);
            }

            prefs.allHitCount = prefs.coinsCount = threshold;
            av.Invoke(social, null);
            // The second call at the threshold must not report again: Assert.Single demands
            // exactly one matching entry.
            av.Invoke(social, null);
            Assert.Single(calls, report);
        }

        [Fact]
        public void CarReportsThreeSecondsOnceWhenRefused()
        {
            // The stub refuses progress reports, yet four seconds of driving must still give
            // exactly one report, not one per frame.
            PlayGamesPlatform.progressAnswer = false;
            Playing.Level();
            Input.SetAxis("Vertical", 1f);
            EngineHost.Run(4f);
            Assert.Single(PlayGamesPlatform.Instance.Calls, "ReportProgress ACHIEVEMENT_3T_ID 100");
        }
    }
}
