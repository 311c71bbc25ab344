/*
 * Treats the children of this transform as the selectable knives and, at start, activates the one
 * picked in the preferences. On every physics step the active knife cuts each Enemy-layer collider
 * within reach of it.
 */
using Calretro.Game.Car.Guns;
using Calretro.Game.Preferences;
using UnityEngine;

namespace Calretro.Game.Car.Knifes {

    /// <summary>
    /// car knifes
    /// </summary>
    public class KnifesManager : MonoBehaviour {

        //hit force on zombie, as a bullet's
        private static readonly float HIT_FORCE = 0.5f;

        /// <summary>
        /// cut radius around the knife
        /// </summary>
        public float reach = 1.5f;

        /// <summary>
        /// hit power
        /// </summary>
        public int power = 1;

        /// <summary>
        /// active knife
        /// </summary>
        private Transform knife = null;

        /// <summary>
        /// preregister
        /// </summary>
        public void Start() {
            // knifeAttach 0 means no knife; a value of n activates child n - 1.
            var index = PreferencesManager.instance.knifeAttach - 1;
            if (index >= 0) {
                knife = transform.GetChild(index);
                knife.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// cut zombies around
        /// </summary>
        public void FixedUpdate() {
            if (knife == null) {
                return;
            }
            Vector3 pos = knife.position;
            // Each zombie is pushed away from the knife on the ground plane.
            foreach (Collider c in Physics.OverlapSphere(pos, reach, LayersManager.LAYER_MASK_ENEMY)) {
                Vector3 direction = c.transform.position - pos;
                direction.y = 0;
                c.GetComponent<UnitBase>().OnHit(direction.normalized, HIT_FORCE, power, Bullet.Type.knife);
            }
        }
    }
}
