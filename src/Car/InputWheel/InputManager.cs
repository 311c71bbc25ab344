/*
 * The player's driving input, read from UnityEngine.Input: steer from the "Horizontal" axis,
 * throttle from "Vertical" and the hand brake from the "Jump" button. The hand brake works only
 * when one is equipped and its gauge (UIHandBreakFill) is above zero; held, it drains the gauge,
 * released, the gauge refills. The gauge moves once per frame however many wheels ask.
 */
using Calretro.Game.Preferences;
using Calretro.Game.UI;
using UnityEngine;

namespace Calretro.Game.Car.InputWheel {

    /// <summary>
    /// wheel input - singleton
    /// </summary>
    public class InputManager {

        //gauge per second held: empty after 2 s
        private static readonly float HAND_BRAKE_DRAIN = 0.5f;

        //gauge per second released: full after 4 s
        private static readonly float HAND_BRAKE_REFILL = 0.25f;

        /// <summary>
        /// instance
        /// </summary>
        private static InputManager instance = null;

        /// <summary>
        /// last frame the gauge moved
        /// </summary>
        private int gaugeFrame = -1;

        /// <summary>
        /// hand brake in this frame
        /// </summary>
        private bool handBrake = false;

        /// <summary>
        /// created on first read
        /// </summary>
        public static InputManager Instance {
            get {
                if (instance == null) {
                    instance = new InputManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// steer -1 left .. 1 right
        /// </summary>
        public float Steer {
            get { return Input.GetAxis("Horizontal"); }
        }

        /// <summary>
        /// throttle -1 back .. 1 forward
        /// </summary>
        public float Throttle {
            get { return Input.GetAxis("Vertical"); }
        }

        /// <summary>
        /// hand brake, while one is equipped and its gauge lasts
        /// </summary>
        public bool HandBrake {
            get {
                if (PreferencesManager.instance.handBreakAttach == 0) {
                    return false;
                }
                if (gaugeFrame != Time.frameCount) {
                    gaugeFrame = Time.frameCount;
                    UIHandBreakFill gauge = UIHandBreakFill.instance;
                    bool held = Input.GetButton("Jump");
                    handBrake = held && gauge.fillValue > 0;
                    gauge.fillValue = Mathf.Clamp01(gauge.fillValue + (held ? -HAND_BRAKE_DRAIN : HAND_BRAKE_REFILL) * Time.deltaTime);
                }
                return handBrake;
            }
        }
    }
}
