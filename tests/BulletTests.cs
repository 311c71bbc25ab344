/*
 * Tests a gun's bullet in flight in a loaded level. Fire makes a car gun, copies its bullet
 * prefab, gives the copy the three hit-effect prefabs and shoots it from Lane along +x, optionally
 * at a target. At places objects along the same line, so a given x is that many units ahead of the
 * shot. Each test then checks, by Unity's destroyed-object equality and by effect clones found by
 * name, which way the shot ended: a hit, a stop, expiry or homing.
 */
using Calretro.Example;
using Calretro.Game.Car.Guns;
using Calretro.Game.Enemy.Zombie;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class BulletTests : EngineTest
    {
        // a clear line of the level, away from the car and its props
        static readonly Vector3 Lane = new Vector3(0, 0, -40);

        static Bullet Fire(Gun.Type type, GameObject target)
        {
            Gun gun = null;
            EngineHost.Build(() => gun = Scenes.CarGun(Scenes.Obj("Guns").transform, "gun", type, Bullet.Type.explo, 0.3f));
            var bullet = (Bullet)Object.Instantiate(gun.bullet);
            bullet.showHitZombie = EngineHost.Prefab("hit_zombie");
            bullet.showHitUnit = EngineHost.Prefab("hit_unit");
            bullet.showHitVoid = EngineHost.Prefab("hit_void");
            // Starts at Lane heading +x; a null target means there is nothing to home on.
            bullet.SetShot(Lane, Vector3.right, target, gun);
            return bullet;
        }

        static GameObject At(GameObject prefab, float x)
        {
            return (GameObject)Object.Instantiate(prefab, Lane + new Vector3(x, 0, 0), Quaternion.identity);
        }

        [Fact]
        public void HitsZombieWithinStep()
        {
            Playing.Level();
            var bullet = Fire(Gun.Type.rocket, null);
            var zombie = At(Scenes.ZombiePrefab().gameObject, 3);
            EngineHost.Tick();
            // The implicit bool of a Unity object is true while it is not destroyed, so the bullet
            // is still flying after one tick.
            Assert.True(bullet);

            EngineHost.Tick(5);
            // The zombie is three units ahead, so the rocket reaches it within five more ticks and
            // leaves the zombie hit effect.
            Assert.True(bullet == null);
            Assert.NotNull(GameObject.Find("hit_zombie(Clone)"));
            Assert.True(EngineHost.RunUntil(() => zombie == null, 0.5f));
            Assert.NotNull(GameObject.Find("exploDoll(Clone)"));
        }

        [Fact]
        public void StopsAtOtherObjects()
        {
            Playing.Level();
            var bullet = Fire(Gun.Type.machine, null);
            var rock = At(Scenes.ShakePrefab("rock"), 3);
            Assert.True(EngineHost.RunUntil(() => bullet == null, 0.5f));
            Assert.NotNull(GameObject.Find("hit_unit(Clone)"));
            // Hitting the rock leaves its sprite animation stopped.
            Assert.False(rock.transform.FindChild("sprite").animation.isPlaying);
        }

        [Fact]
        public void ExpiresAfterLife()
        {
            Playing.Level();
            var bullet = Fire(Gun.Type.machine, null);
            // live is the bullet's lifetime: it still exists 0.1 seconds before it and is gone 0.1
            // seconds after, leaving the void hit effect, which is itself gone within 2.1 seconds
            // more.
            EngineHost.Run(bullet.live - 0.1f);
            Assert.True(bullet);
            EngineHost.Run(0.2f);
            Assert.True(bullet == null);
            Assert.NotNull(GameObject.Find("hit_void(Clone)"));
            EngineHost.Run(2.1f);
            Assert.Null(GameObject.Find("hit_void(Clone)"));
        }

        [Theory]
        [InlineData(Gun.Type.fire, false)]
        [InlineData(Gun.Type.rocket, true)]
        public void OnlyHomingTurns(Gun.Type type, bool homes)
        {
            Playing.Level();
            // The target sits 5 ahead and 5 toward -z; after 0.2 seconds a homing rocket has bent
            // more than 0.5 toward -z, while a fire shot keeps its z to four decimals.
            var bullet = Fire(type, Scenes.Obj("target", null, Lane + new Vector3(5, 0, -5)));
            EngineHost.Run(0.2f);
            float off = bullet.transform.position.z - Lane.z;
            if (homes)
                Assert.True(off < -0.5f);
            else
                Assert.Equal(0f, off, 4);
        }
    }
}
