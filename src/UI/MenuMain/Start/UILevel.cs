/*
 * A level button in the start panel, named after the scene it loads. Its "lock" child is shown
 * while the level is still locked. A click unlocks the level for unlockCost coins through
 * PreferencesManager, or finds it already unlocked; then the music fades away and the menu fades
 * out before the level loads. When the coins do not cover the cost, the click does nothing.
 */
using Calretro.Game.Preferences;
using UnityEngine;

namespace Calretro.Game.UI.MenuMain.Start
{
    /// <summary>
    /// Кнопка уровня.
    /// </summary>
    public class UILevel : MonoBehaviour
    {
        /// <summary>
        /// Цена открытия уровня.
        /// </summary>
        public int unlockCost;
        GameObject lockShow;
        #region Public
        /// <summary>
        /// Событие нажатия: открыть и запустить уровень.
        /// </summary>
        public void OnClick()
        {
            if(PreferencesManager.instance.UnlockLevel(this))
            {
                lockShow.SetActive(false);
                // As UIGameOver.OnMenu does, the music fades away so that the next scene's manager
                // takes over.
                SoundMusicManager.instance.OnVolumeDownAndDestroy();
                MenuTransitions.instance.FadeOut(()=>
                    {
                        Application.LoadLevel(name);
                    });
            }
        }
        #endregion
        #region Unity
        /// <summary>
        /// Awake.
        /// </summary>
        public void Awake()
        {
            lockShow = transform.FindChild("lock").gameObject;
        }
        /// <summary>
        /// Start.
        /// </summary>
        public void Start()
        {
            lockShow.SetActive(!PreferencesManager.instance.IsUnlockingLevel(this));
        }
        #endregion
    }
}
