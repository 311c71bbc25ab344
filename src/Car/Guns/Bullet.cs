/*
 * Moves a fired projectile on the ground plane and resolves what it hits. SetShot must run first,
 * since it sets the start position, heading, owning gun, optional target and expiry time. Each
 * FixedUpdate checks for expiry, then casts two parallel rays offset sideways by radius to give
 * the bullet width. A hit closer than 1.4 steps destroys the bullet and spawns the matching
 * effect. Otherwise it advances and, for guns other than machine and fire, turns toward the
 * target.
 */
using Calretro.Game.Enemy;
using UnityEngine;

namespace Calretro.Game.Car.Guns
{
    public class Bullet : MonoBehaviour
    {
        static private readonly float HIT_LIVE_TIME = 2;
        /// <summary>
        /// Yaw of plus and minus 90 degrees turns the heading sideways to place the two edge rays.
        /// </summary>
        static private readonly Quaternion RAY_LEFT = Quaternion.Euler(0, 90, 0);
        static private readonly Quaternion RAY_RIGHT = Quaternion.Euler(0, -90, 0);
        public enum Type
        {
            normal, explo, fire, laser, knife
        }

        public GameObject showHitZombie;
        public GameObject showHitUnit;
        public GameObject showHitVoid;
        public float speed = 20;
        public float live = 2.5f;
        public float radius = 63e-3f;
        public int power = 1;
        public Type type;

        private Vector3 direction;
        private float time;
        private RaycastHit hitInfo;

        private GameObject targetUnit;
        private Gun gun;

        public void FixedUpdate()
        {

            // Past its lifetime the bullet leaves the showHitVoid effect where it stopped and
            // destroys itself.
            if (Time.time > time)
            {
                if (showHitVoid)
                {
                    var obj = Instantiate(showHitVoid, this.transform.position, Quaternion.identity);
                    if (obj)
                    {
                        Destroy(obj, HIT_LIVE_TIME);
                    }
                }
                Destroy(this.gameObject);
                return;
            }

            var pos = this.transform.position;
            // Rays are cast at a fixed height of 0.85 so hits do not depend on the bullet's own y.
            pos.y = 0.85f;
            
            var step = direction * (speed * Time.deltaTime);

            // With radius 0.063 the two rays run 0.126 units apart, one on each side of the centre
            // line.
            var posBullet = (RAY_LEFT * direction).normalized * radius + pos;
            var posBullet2 = (RAY_RIGHT * direction).normalized * radius + pos;
            // Both rays are cast, and hitInfo holds the nearer of their hits.
            RaycastHit hitInfo2;
            bool isHit = Physics.Raycast(posBullet, direction, out hitInfo, 99999f, LayersManager.LAYER_MASK_ENEMY | LayersManager.LAYER_MASK_ENVIRONMENT_CRASH | LayersManager.LAYER_MASK_ENVIRONMENT_STATIC);
            if (Physics.Raycast(posBullet2, direction, out hitInfo2, 99999f, LayersManager.LAYER_MASK_ENEMY | LayersManager.LAYER_MASK_ENVIRONMENT_CRASH | LayersManager.LAYER_MASK_ENVIRONMENT_STATIC) && (!isHit || hitInfo2.distance < hitInfo.distance))
            {
                hitInfo = hitInfo2;
                isHit = true;
            }
            if (isHit)
            {
                var collPos = hitInfo.point;
                // Distance is measured on the flat plane, since both points drop to y 0.
                collPos.y = 0;
                pos.y = 0;
                // The 1.4 margin catches targets slightly beyond one step, for example speed 20
                // with a 0.02 fixed step gives a step of 0.4 and a threshold of 0.56.
                var reach = step.magnitude * 1.4f;
                var distance = (collPos - pos).magnitude;
                if (distance < reach)
                {
                    // Colliders on layer 8 get the zombie effect and take damage through
                    // UnitBase.OnHit, and every other hit only shows the showHitUnit effect.
                    if (hitInfo.collider.gameObject.layer == LayersManager.LAYER_INDEX_ENEMY)
                    {
                        if (showHitZombie)
                        {
                            var obj = Instantiate(showHitZombie, hitInfo.point, Quaternion.identity);
                            if (obj)
                            {
                                Destroy(obj, HIT_LIVE_TIME);
                            }
                        }
                        hitInfo.transform.GetComponent<UnitBase>().OnHit(direction, 0.5f, power, type);
                    }
                    else
                    {
                        if (showHitUnit)
                        {
                            var obj = Instantiate(showHitUnit, hitInfo.point, Quaternion.identity);
                            if (obj)
                            {
                                Destroy(obj, HIT_LIVE_TIME);
                            }
                        }
                    }
                    Destroy(this.gameObject);
                    return;
                }
            }

            this.transform.Translate(step);

            // The heading is re-aimed after the move, so the new direction takes effect on the
            // next fixed step.
            if (gun.type != Gun.Type.machine && gun.type != Gun.Type.fire && targetUnit != null)
            {
                direction = targetUnit.transform.position - this.transform.position;
                // Flattening before normalising keeps a homing bullet level and at full speed
                // whatever the target's height.
                direction.y = 0;
                direction = direction.normalized;
            }

        }

        public void SetShot(Vector3 p, Vector3 d, GameObject tu, Gun g)
        {
            targetUnit = tu;
            gun = g;
            this.transform.position = p;
            direction = d;
            // Expiry is an absolute time, compared against Time.time in FixedUpdate.
            time = Time.time + live;
            // Only the sprite child is turned to face the shot direction, set once at firing.
            this.transform.FindChild("sprite").localRotation = Quaternion.FromToRotation(Vector3.back, d);
        }
    }
}
