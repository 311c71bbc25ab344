/*
 * The car's hit sound, on its "sound" child: PlaySoundHitMask plays the AudioSource beside it each
 * time the car rams a zombie.
 */
using UnityEngine;

namespace Calretro.Game.Car {

    /// <summary>
    /// car hit sounds
    /// </summary>
    public class SoundsHit : MonoBehaviour {

        /// <summary>
        /// play hit on zombie
        /// </summary>
        public void PlaySoundHitMask() {
            audio.Play();
        }
    }
}
