/*
 * Records trigger contacts. An object on layer 10 marks a hit and an object on layer 13 marks a
 * crash, and each flag remembers the last object that set it. The flags clear themselves when
 * read, so each contact reaches one reader once. OnTriggerStay sets them again on every physics
 * step the contact lasts.
 */
using UnityEngine;

namespace Calretro.Game.Car {

    /// <summary>
    /// detect hit in collider
    /// </summary>
    public class ColliderHit : MonoBehaviour {

        /// <summary>
        /// for core first
        /// </summary>
        private bool _isHit;

        /// <summary>
        /// reset after reading
        /// </summary>
        public bool IsHit {
            // A second read in the same frame returns false; CurrentHitObject is not cleared and
            // keeps the last object that hit.
            get {
                var r = _isHit;
                _isHit = false;
                return r;
            }
            set {
                _isHit = value;
            }
        }

        /// <summary>
        /// get obj
        /// </summary>
        public GameObject CurrentHitObject { get; private set; }

        /// <summary>
        /// for core first
        /// </summary>
        private bool _isHitCrash;

        /// <summary>
        /// reset after reading
        /// </summary>
        public bool IsHitCrash {
            // Works the same way as IsHit; Car reads this flag once per frame for each of its two
            // colliders.
            get {
                var r = _isHitCrash;
                _isHitCrash = false;
                return r;
            }
            set {
                _isHitCrash = value;
            }
        }

        /// <summary>
        /// get obj crash
        /// </summary>
        public GameObject CurrentHitCrashObject { get; private set; }

        /// <summary>
        /// watcher collisions
        /// </summary>
        public void OnTriggerStay(Collider other) {
            GameObject hitObject = other.gameObject;
            // An object on both layer checks would set both flags, but a single object has only
            // one layer, so at most one branch runs per contact.
            if (hitObject.layer == LayersManager.LAYER_INDEX_ENVIRONMENT_STATIC) {
                IsHit = true;
                CurrentHitObject = hitObject;
            }
            if (hitObject.layer == LayersManager.LAYER_INDEX_ENVIRONMENT_CRASH) {
                IsHitCrash = true;
                CurrentHitCrashObject = hitObject;
            }
        }

        /// <summary>
        /// when all component be create
        /// </summary>
        private void Awake() {
            // Both flags start cleared, so no contact is reported before the first trigger event.
            IsHit = false;
            IsHitCrash = false;
        }
    }
}
