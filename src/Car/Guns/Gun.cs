/*
 * A car gun. While it has ammo it fires its Bullet prefab at the nearest Enemy-layer collider
 * within range, from its own position and level with the ground, one ammo a shot, waiting pause
 * times the heatsink factor between shots. Start loads maxAmmo, after the car has added the ammo
 * bonus to it; OnCompleteAmmo refills it. GunManager disables the gun when the run ends.
 */
using Calretro.Game.Preferences;
using UnityEngine;

namespace Calretro.Game.Car.Guns
{
    public class Gun : MonoBehaviour
    {
        /// <summary>
        /// Bullets of machine and fire guns fly straight; rocket bullets home on their target.
        /// </summary>
        public enum Type
        {
            machine, fire, rocket
        }

        public Type type;
        public Bullet bullet;
        public float range = 15f;
        public float pause = 0.3f;
        public int maxAmmo = 40;

        public int ammo { get; private set; }

        /// <summary>
        /// Time.time from which the next shot may fire.
        /// </summary>
        private float nextShotTime;

        public void Start()
        {
            ammo = maxAmmo;
        }

        /// <summary>
        /// Ammo back to maxAmmo.
        /// </summary>
        public void OnCompleteAmmo()
        {
            ammo = maxAmmo;
        }

        public void Update()
        {
            if (ammo <= 0 || Time.time < nextShotTime)
            {
                return;
            }

            var pos = this.transform.position;
            Collider target = null;
            float distance = float.MaxValue;
            foreach (Collider c in Physics.OverlapSphere(pos, range, LayersManager.LAYER_MASK_ENEMY))
            {
                float d = (c.transform.position - pos).magnitude;
                if (d < distance)
                {
                    distance = d;
                    target = c;
                }
            }
            if (target == null)
            {
                return;
            }

            var direction = target.transform.position - pos;
            direction.y = 0;
            var shot = Instantiate(bullet) as Bullet;
            shot.SetShot(pos, direction.normalized, target.gameObject, this);
            ammo--;
            // The heatsink halves the pause once bought: 0.3 becomes 0.15.
            nextShotTime = Time.time + pause * PreferencesManager.instance.Heatsink;
        }
    }
}
