/*
 * Shakes the camera tagged MainCamera for maxTimeActive seconds each time this component is
 * enabled. It does this by adding a small sine offset to the camera's position in every
 * LateUpdate. Two phase angles advance at different rates so the x and y movement do not move in
 * step.
 */
using UnityEngine;

namespace Calretro.Game.MyCamera {
    /// <summary>
    /// Camera Shake script used to simulate camera shakes.
    /// </summary>
    public class CameraShake : MonoBehaviour {
        //current time
        private float currentTimeActive;

        //camera main
        private Transform mainCamera;

        //for angels
        private float xDegres;

        private float yDegres;

        //constants
        public float shakeScale = 1.0f;

        public float maxTimeActive = 0.3f;

        /// <summary>
        /// when is enable
        /// </summary>
        public void OnEnable() {
            // Enabling the component again restarts the countdown and finds the camera again.
            currentTimeActive = maxTimeActive;
            mainCamera = GameObject.FindWithTag("MainCamera").transform;
        }

        /// <summary>
        /// when is late update
        /// </summary>
        public void LateUpdate() {
            // Paused time stops the shake without using up its remaining time.
            if (Time.timeScale == 0) {
                return;
            }
            if (currentTimeActive <= 0) {
                return;
            }
            currentTimeActive -= Time.deltaTime;

            // At 60 fps with shakeScale 1, the x phase moves about 41.7 degrees per frame and the
            // y phase about 66.7 degrees per frame.
            xDegres += 2500 * Time.deltaTime * shakeScale;
            yDegres += 4000 * Time.deltaTime * shakeScale;

            // The offset is at most 0.15 on each axis and is added to the camera's current
            // position in that frame.
            mainCamera.position += new Vector3(Mathf.Sin(Mathf.Deg2Rad * xDegres), Mathf.Sin(Mathf.Deg2Rad * yDegres)) * 0.15f;
        }
    }
}
