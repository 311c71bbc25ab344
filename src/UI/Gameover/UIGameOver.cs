/*
 * Handles the game-over screen buttons: retry reloads the current scene, menu returns to the main
 * menu, and options opens the options panel through UIMain.
 */
using Calretro.Game.Adverts;
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Game.UI.Gameover
{
    /// <summary>
    /// UI Game over.
    /// </summary>
    public class UIGameOver : MonoBehaviour
    {
        Button retry, menu, options;
        /// <summary>
        /// Событие для перезапуска игры.
        /// </summary>
        public void OnRetry()
        {
            AdvertAdmob.instance.HideAdmob();
            // The reload runs in the callback given to OnFadeOut, after the banner ad is hidden.
            UIMain.instance.OnFadeOut(()=>
                {
                Application.LoadLevel(Application.loadedLevel);
                });
        }
        /// <summary>
        /// Событие для выхода в меню.
        /// </summary>
        public void OnMenu()
        {
            // Starting the fade-and-destroy lets the main menu's own music manager replace this
            // one when the menu scene loads.
            SoundMusicManager.instance.OnVolumeDownAndDestroy();
            UIMain.instance.OnFadeOut(()=>
                {
                    Application.LoadLevel("menu_main");
                    // The interstitial is requested in the same callback, right after LoadLevel.
                    AdvertAdmob.instance.ShowInterstitial();
                });
        }
        /// <summary>
        /// Событие для показа настроек.
        /// </summary>
        public void OnOptions()
        {
            UIMain.instance.OnOptionsShow();
        }
        /// <summary>
        /// Awake.
        /// </summary>
        public void Awake()
        {
            retry = transform.FindChild("B_Center").GetComponent<Button>();
            menu = transform.FindChild("B_Left").GetComponent<Button>();
            options = transform.FindChild("B_Right").GetComponent<Button>();
        }
    }
}
