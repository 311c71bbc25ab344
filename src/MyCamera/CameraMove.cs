/*
 * Moves the camera so it follows the car tagged Player across the ground plane, keeping its own
 * height and its starting horizontal offset from the world origin.
 */
using UnityEngine;

namespace Calretro.Game.MyCamera {
    public class CameraMove : MonoBehaviour {
        //car
        private Transform car;

        //for sky mode
        private Vector3 firstPosition;

        /// <summary>
        /// preregister
        /// </summary>
        public void Start() {
            car = GameObject.FindWithTag("Player").transform;
            firstPosition = transform.position;
            firstPosition.y = 0;
        }

        /// <summary>
        /// update camera data
        /// </summary>
        public void Update() {
            Vector3 tPos = transform.position;
            tPos.x = car.position.x;
            tPos.z = car.position.z;
            // Example: a camera starting at (2, 20, -10) with the car at (5, 0, 7) is placed at
            // (7, 20, -3).
            this.transform.position = tPos + firstPosition;
        }
    }
}
