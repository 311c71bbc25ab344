/*
 * Keeps a capped population of zombies around this object once the level has been laid out. Start
 * waits until every PuttRandomly and SimplePlacer in the scene reports isArrangeDone, fills up to
 * maxZombiesPut at once, then hands over to a coroutine that tries one new zombie every
 * DEPLOY_TIME seconds. Each spawn point is a random spot in the ring between discardRay and
 * discardRay * RADIUS_ZONE, rejected if it lands over blocked layers. The zombiesPut list holds
 * the live count, and OnZombieHasDeath frees a slot for the next spawn.
 */
using Calretro.Game.Enemy.Zombie;
using Calretro.Game.SimplePlacer;
using System.Collections;
using System.Collections.Generic;
using Calretro.Game.PuttRandomly;
using UnityEngine;

namespace Calretro.Game.Car.DeployZombie
{
    public class DeplayZombie : MonoBehaviour
    {
        public ZombieEnemy[] zombies;
        public float discardRay = 5;
        public int maxZombiesPut = 10;

        private LinkedList<ZombieEnemy> zombiesPut = new LinkedList<ZombieEnemy>();

        /// <summary>
        /// Picks one prefab from zombies with Utils.RandomRange over the index bounds.
        /// </summary>
        private ZombieEnemy RandomZombie { get { return zombies[Utils.RandomRange(0, zombies.Length - 1)]; } }
        private Vector3 PositionZombie
        {
            get
            {
                // Rotating forward about the vertical axis by a random angle gives a random
                // heading on the flat plane.
                var rot = Quaternion.AngleAxis(Utils.RandomRange(-360, 360), Vector3.up);
                var pos = this.transform.position;
                pos.y = 0;

                // For example, with discardRay 5 the distance falls between 5 and 6.5 units from
                // the flattened position.
                var target = rot * (Vector3.forward * Utils.RandomRange(discardRay, discardRay * RADIUS_ZONE)) + pos;
                // Casts straight down from height 100 through the candidate spot, and a hit on a
                // no-zombie, crash or static layer rejects the spot.
                if (Physics.Raycast(new Vector3(target.x, 100, target.z), Vector3.down, 4000, LayersManager.LAYER_MASK_NO_ZOMBIE_AREA | LayersManager.LAYER_MASK_ENVIRONMENT_CRASH | LayersManager.LAYER_MASK_ENVIRONMENT_STATIC))
                {
                    // A far-below sentinel marks a rejected spot, and PutNewZombie recognises it
                    // by its y being at or below -9900.
                    return Vector3.one * -9999;
                }
                return target;
            }
        }

        static private readonly float RADIUS_ZONE = 1.3f;
        static private readonly float DEPLOY_TIME = 0.25f;

        public void OnDrawGizmos()
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(this.transform.position, discardRay);

            // The outer ring reuses cyan at 40% alpha so it reads as the outer limit of the spawn
            // zone.
            var color = Gizmos.color;
            color.a = 0.4f;
            Gizmos.color = color;
            Gizmos.DrawWireSphere(this.transform.position, discardRay * RADIUS_ZONE);
        }

        public void OnZombieHasDeath(ZombieEnemy enemy)
        {
            if (enemy != null)
            {
                // Removing the dead zombie drops the count below maxZombiesPut, so the next deploy
                // tick can replace it.
                zombiesPut.Remove(enemy);
            }
        }
        
        public IEnumerator Start()
        {
            yield return new WaitForSeconds(1);

            var allPutts = FindObjectsOfType<PuttRandomly.PuttRandomly>();
            var allSimple = FindObjectsOfType<SimplePlacer.SimplePlacer>();
            bool waitMore = false;
            do
            {
                waitMore = false;
                for (int i = 0; i < allPutts.Length; ++i)
                {
                    if (!allPutts[i].isArrangeDone)
                    {
                        waitMore = true;
                        break;
                    }
                }

                if (!waitMore)
                {
                    for (int i = 0; i < allSimple.Length; ++i)
                    {
                        if (!allSimple[i].isArrangeDone)
                        {
                            waitMore = true;
                            break;
                        }
                    }
                }
                // The two-second wait runs even on the pass that finds everything arranged, so
                // spawning starts no sooner than three seconds after Start.
                yield return new WaitForSeconds(2);
            } while (waitMore);
            
            // Rejected positions return without spawning, so this burst can leave the population
            // short, and the periodic coroutine fills the gap.
            for (int i = 0; i < maxZombiesPut; ++i)
            {
                PutNewZombie();
            }
            StartCoroutine(DeployZombies());
        }

        private IEnumerator DeployZombies()
        {
            while (this.gameObject != null)
            {
                PutNewZombie();
                yield return new WaitForSeconds(DEPLOY_TIME);
            }
        }

        private void PutNewZombie()
        {
            // The cap check comes first, so no position is computed while the population is full.
            if (zombiesPut.Count >= maxZombiesPut)
            {
                return;
            }
            var pos = PositionZombie;
            if (pos.y <= -9900)
            {
                return;
            }

            var zombie = Instantiate(RandomZombie, pos, Quaternion.identity) as ZombieEnemy;
            zombie.whoCallToLive = this.gameObject;
            zombie.MakeRandomRotation();
            zombiesPut.AddLast(zombie);
        }
    }
}
