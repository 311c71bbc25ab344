/*
 * Keeps one persistent object that signs the player in to Google Play Games and passes leaderboard
 * and achievement calls to it. Start activates the platform, begins authentication and, three
 * seconds later, loads the main menu scene whether or not sign-in has answered. Every call checks
 * isAuthenticate first and does nothing before a successful sign-in. The Av methods read counters
 * and unlocked flags from PreferencesManager. A flag is set only from the success result of its
 * report, so an unlock that fails is tried again on the next call.
 */
using System;
using System.Collections;
using GooglePlayGames;
using Calretro.Game.Preferences;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Calretro.Game.SocialCenter
{
    /// <summary>
    /// Менеджер социального центра.
    /// </summary>
    public class SocialCenterManager : MonoBehaviour
    {
        /// <summary>
        /// Instance.
        /// </summary>
        public static SocialCenterManager instance
        {
            get;
            private set;
        }
        /// <summary>
        /// Is autentificate.
        /// </summary>
        public bool isAuthenticate
        {
            get;
            private set;
        }

        public bool isStarted
        {
            get;
            private set;
        }

        /// <summary>
        /// Показать лидерборд.
        /// </summary>
        public void ShowLeaderboard(string id)
        {
            // A null id, as returned by LeaderboardId for an unknown level, is ignored here rather than
            // passed to the plugin.
            if (!isAuthenticate || id == null)
                return;

            PlayGamesPlatform.Instance.ShowLeaderboardUI(id);
        }

        /// <summary>
        /// Установить результат в лидербоарде.
        /// </summary>
        public void SetResultToLeaderboard(string id, long value, Action<bool> evtSuccess)
        {
            // When this check fails, evtSuccess is never invoked, so a caller waiting on it gets
            // no answer.
            if (!isAuthenticate || id == null)
                return;
            Social.ReportScore(value, id, evtSuccess);
        }

        /// <summary>
        /// Maps a level name to its leaderboard id string for ShowLeaderboard and
        /// SetResultToLeaderboard; any other name, including null, yields null, which both of those
        /// methods ignore.
        /// </summary>
        public static string LeaderboardId(string level)
        {
            if (level == "level_desert")
                return "LEADERBOARD_LEVEL_DESERT_ID";
            if (level == "level_port")
                return "LEADERBOARD_LEVEL_PORT_ID";
            if (level == "level_rafinery")
                return "LEADERBOARD_LEVEL_RAFINERY_ID";

            return null;
        }

        /// <summary>
        /// Показать достижения.
        /// </summary>
        public void ShowAchievements()
        {
            if (!isAuthenticate)
                return;
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        /// <summary>
        /// Разблокировать достижения.
        /// </summary>
        void UnlockAchievements(string id, Action<bool> evtSuccess)
        {
            if (!isAuthenticate)
                return;
            // Progress 100 marks the achievement as fully unlocked through the Social API.
            Social.ReportProgress(id, 100d, evtSuccess);
        }
        /// <summary>
        /// Awake.
        /// </summary>
        public void Awake()
        {
            // The first instance survives scene loads; any later copy, such as one in a reloaded
            // scene, removes its own object.
            if(instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if(instance != null)
            {
                Destroy(gameObject);
                return;
            }
        }
        /// <summary>
        /// Инициализация google plagim.
        /// </summary>
        public IEnumerator Start()
        {
            PlayGamesPlatform.Activate();
            isStarted = false;
            // Autenticate and loading external scene
            Social.localUser.Authenticate((val) =>
            {
                isAuthenticate = val;
                isStarted = true;
            });
            // The menu loads after a fixed 3-second wait, not after the callback, so
            // authentication may still be pending when the menu appears.
            yield return new WaitForSeconds(3f);
            Application.LoadLevel("menu_main");
        }
        /// <summary>
        /// Разблокировать достижения 100z.
        /// </summary>
        public void Av100z()
        {
            // Example: with allHitCount 120 and isAv100z false the unlock is reported; the flag
            // becomes true only if the report succeeds.
            if(!PreferencesManager.instance.isAv100z && PreferencesManager.instance.allHitCount >= 100)
            {
                UnlockAchievements("ACHIEVEMENT_100Z_ID", (success)=>
                    {
                        PreferencesManager.instance.isAv100z = success;
                    });
            }
        }
        /// <summary>
        /// Разблокировать достижения 3t.
        /// </summary>
        public void Av3t()
        {
            // Unlike the others, this unlock has no counter threshold and is reported whenever the
            // flag is still false.
            if(!PreferencesManager.instance.isAv3t)
            {
                UnlockAchievements("ACHIEVEMENT_3T_ID", (success)=>
                    {
                        PreferencesManager.instance.isAv3t = success;
                    });
            }
        }
        /// <summary>
        /// Разблокировать достижения 100c.
        /// </summary>
        public void Av100c()
        {
            if(!PreferencesManager.instance.isAv100c && PreferencesManager.instance.coinsCount >= 100)
            {
                UnlockAchievements("ACHIEVEMENT_100C_ID", (success)=>
                    {
                        PreferencesManager.instance.isAv100c = success;
                    });
            }
        }
        /// <summary>
        /// Разблокировать достижения 500z.
        /// </summary>
        public void Av500z()
        {
            if(!PreferencesManager.instance.isAv500z && PreferencesManager.instance.allHitCount >= 500)
            {
                UnlockAchievements("ACHIEVEMENT_500Z_ID", (success)=>
                    {
                        PreferencesManager.instance.isAv500z = success;
                    });
            }
        }
        /// <summary>
        /// Разблокировать достижения 300c.
        /// </summary>
        public void Av300c()
        {
            if(!PreferencesManager.instance.isAv300c && PreferencesManager.instance.coinsCount >= 300)
            {
                UnlockAchievements("ACHIEVEMENT_300C_ID", (success)=>
                    {
                        PreferencesManager.instance.isAv300c = success;
                    });
            }
        }
    }
}
