/*
 * Sets the global audio volume to full or to silent from the sound preference, once at start and
 * again whenever OnChangeEnabled is called.
 */
using Calretro.Game.Preferences;
using UnityEngine;

public class CameraSound : MonoBehaviour {

    /// <summary>
    /// when change enable for sounds
    /// </summary>
    public void OnChangeEnabled() {
        AudioListener.volume = PreferencesManager.instance.soundsEnabled ? 1 : 0;
    }

    public void Start() {
        AudioListener.volume = PreferencesManager.instance.soundsEnabled ? 1 : 0;
    }
}
