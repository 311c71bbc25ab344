/*
 * Toggles the shadow preference in PreferencesManager and mirrors it by showing either the on or
 * the off child object.
 */
using Calretro.Game.Preferences;
using UnityEngine;

namespace Calretro.Game.UI.MenuMain.Options
{
    /// <summary>
    /// UI Shadow.
    /// </summary>
    public class UIShadow : MonoBehaviour
    {
        GameObject viewShow, viewHide;
        /// <summary>
        /// Write-only: true shows the on child and hides off, and false does the reverse.
        /// </summary>
        bool view { set 
            { 
                viewShow.SetActive(value); 
                viewHide.SetActive(!value); 
            } 
        }
        /// <summary>
        /// Событие перключения теней.
        /// </summary>
        public void OnSwich()
        {
            // The chained assignment flips the stored preference and passes the new value to view,
            // so both always match.
            view = PreferencesManager.instance.isShadowLight = !PreferencesManager.instance.isShadowLight;
        }
        /// <summary>
        /// Awake
        /// </summary>
        public void Awake()
        {
            viewShow = transform.FindChild("on").gameObject;
            viewHide = transform.FindChild("off").gameObject;
        }
        /// <summary>
        /// Start.
        /// </summary>
        public void Start()
        {
            view = PreferencesManager.instance.isShadowLight;
        }
    }
}
