/*
 * Toggles the sound preference in PreferencesManager, shows the matching on or off child, and
 * tells the scene's CameraSound to react.
 */
using Calretro.Game.Preferences;
using UnityEngine;

namespace Calretro.Game.UI.MenuMain.Options
{
    /// <summary>
    /// UI Sound.
    /// </summary>
    public class UISound : MonoBehaviour
    {
        GameObject showOn, showOff;
        /// <summary>
        /// Reading goes straight to the preference; writing updates both child objects and the
        /// preference together.
        /// </summary>
        bool soundEnable { get 
            { 
                return PreferencesManager.instance.soundsEnabled; 
            } 
            set
            {
                showOn.SetActive(value); 
                showOff.SetActive(!value); 
                PreferencesManager.instance.soundsEnabled = value;
            }
        }
        /// <summary>
        /// Awake.
        /// </summary>
        public void Awake()
        {
            showOn = transform.FindChild("on").gameObject;
            showOff = transform.FindChild("off").gameObject;
        }
        /// <summary>
        /// Start.
        /// </summary>
        public void Start()
        {
            // Start only refreshes the view, so the stored preference is not written again.
            bool enabled = soundEnable;
            showOn.SetActive(enabled); 
            showOff.SetActive(!enabled);
        }
        /// <summary>
        /// Событие для перключения звука.
        /// </summary>
        public void TurnOnOffSound()
        {
            soundEnable = !soundEnable;
            // CameraSound is looked up on the first AudioListener found, and OnChangeEnabled is
            // called only when that object has one.
            AudioListener listener = FindObjectOfType<AudioListener>();
            CameraSound s = listener.GetComponent<CameraSound>();
            if(s != null)
                s.OnChangeEnabled();
        }
    }
}
