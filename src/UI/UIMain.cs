/*
 * The level's screen, one per level scene. Awake finds its children by name: the gun panel "Gun",
 * the hit counter text "Hits", the fade "Fade", the options panel "Options" and the game-over panel
 * "GameOver". It counts the run's hits as zombies die, shows or hides the gun and game-over panels,
 * passes fade and options requests to its children, and at the end of the run saves the hits:
 * all hits, the best of the level, the leaderboard and the achievements.
 */
using System;
using Calretro.Game.Preferences;
using Calretro.Game.SocialCenter;
using Calretro.Game.UI.MenuMain.Options;
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Game.UI
{
    /// <summary>
    /// UI уровня.
    /// </summary>
    public class UIMain : SingleTemp<UIMain>
    {
        GameObject gun, gameOver;
        Text txtHits;
        UIFade fade;
        UIOptions options;
        /// <summary>
        /// Hits of this run, shown in the Hits text.
        /// </summary>
        int hitCount = 0;
        #region Public
        /// <summary>
        /// Показать или скрыть панель оружия.
        /// </summary>
        public bool GuiUIActive
        {
            set
            {
                gun.SetActive(value);
            }
        }
        /// <summary>
        /// Показать панель оружия.
        /// </summary>
        public void GunUIShow()
        {
            GuiUIActive = true;
        }
        /// <summary>
        /// Скрыть панель оружия.
        /// </summary>
        public void GunUIHide()
        {
            GuiUIActive = false;
        }
        /// <summary>
        /// Событие попадания: добавить к счёту.
        /// </summary>
        public void OnHitCount(int count)
        {
            hitCount += count;
            txtHits.text = hitCount.ToString();
        }
        /// <summary>
        /// Показать или скрыть экран окончания игры.
        /// </summary>
        public void OnGameOverView(bool show)
        {
            gameOver.SetActive(show);
        }
        /// <summary>
        /// Сохранить счёт.
        /// </summary>
        public void OnHitCountSave()
        {
            PreferencesManager.instance.allHitCount += hitCount;

            // The best of the level is kept under the loaded scene's name, and the leaderboard
            // always gets that best, even when this run did not beat it.
            string level = Application.loadedLevelName;
            int best = PreferencesManager.instance.GetBestCountInLevel(level);
            if(hitCount > best)
            {
                best = hitCount;
                PreferencesManager.instance.SetBestCountInLevel(level, best);
            }
            SocialCenterManager.instance.SetResultToLeaderboard(SocialCenterManager.LeaderboardId(level), best, (success)=>{});

            SocialCenterManager.instance.Av100z();
            SocialCenterManager.instance.Av500z();
            SocialCenterManager.instance.Av100c();
            SocialCenterManager.instance.Av300c();
        }
        /// <summary>
        /// Затемнить экран.
        /// </summary>
        public void OnFadeOut(Action evt)
        {
            fade.OnOut(evt);
        }
        /// <summary>
        /// Показать опции.
        /// </summary>
        public void OnOptionsShow()
        {
            options.OnShow();
        }
        #endregion
        #region Unity
        /// <summary>
        /// Awake.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            gun = transform.FindChild("Gun").gameObject;
            txtHits = transform.FindChild("Hits").GetComponent<Text>();
            fade = transform.FindChild("Fade").GetComponent<UIFade>();
            options = transform.FindChild("Options").GetComponent<UIOptions>();
            // GameOver is inactive in the scene and is found here all the same, since FindChild
            // also sees inactive children.
            gameOver = transform.FindChild("GameOver").gameObject;
            txtHits.text = hitCount.ToString();
        }
        #endregion
    }
}
