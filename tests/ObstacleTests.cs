/*
 * Covers how obstacles react to hits. Put instantiates a prefab and ticks once so the object's
 * start-up code has run before the component is returned. A StaticCrash breaks on the first hit
 * only and is deactivated after showDestructionTime. A StaticShake doesn't restart its shake
 * animation while it is playing. FallOutUnder turns on the particle emitter on the side above
 * matching ground and turns it off once that ground is gone.
 */
using Calretro.Example;
using Calretro.Game.Car;
using Calretro.Game.Car.Guns;
using Calretro.Game.Enemy;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class ObstacleTests : EngineTest
    {
        static T Put<T>(GameObject prefab, Vector3 at)
        {
            var go = (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);
            EngineHost.Tick();
            return go.GetComponent<T>();
        }

        [Fact]
        public void CrashBreaksOnce()
        {
            var crash = Put<StaticCrash>(Scenes.CrashPrefab("barrel"), Vector3.zero);
            var piece = crash.transform.FindChild("crash/piece 0");
            crash.OnHit(new Vector3(10, 0, 0), Bullet.Type.normal);
            // The second hit pushes the opposite way. The piece's x velocity must still be
            // positive, between 5.9 and 14.1, so only the first +10 force took effect.
            crash.OnHit(new Vector3(-10, 0, 0), Bullet.Type.laser);
            EngineHost.Tick();
            // A broken crash turns off its collider and hides its sprite.
            Assert.False(crash.GetComponent<Collider>().enabled);
            Assert.False(crash.transform.FindChild("sprite").gameObject.activeSelf);
            Assert.InRange(piece.rigidbody.velocity.x, 5.9f, 14.1f);

            EngineHost.Run(crash.showDestructionTime);
            Assert.False(crash.gameObject.activeSelf);
        }

        [Fact]
        public void ShakeNotRestarted()
        {
            var shake = Put<StaticShake>(Scenes.ShakePrefab("rock"), Vector3.zero);
            var state = shake.transform.FindChild("sprite").animation["shake"];
            shake.OnHit(Bullet.Type.normal);
            EngineHost.Run(0.3f);
            shake.OnHit(Bullet.Type.normal);
            // A second hit at 0.3 s leaves the animation time near 0.3 instead of resetting it to
            // 0.
            Assert.InRange(state.time, 0.29f, 0.35f);

            EngineHost.Run(0.3f);
            Assert.False(state.enabled);
            // Once the animation has finished, a new hit starts it again.
            shake.OnHit(Bullet.Type.normal);
            Assert.True(state.enabled);
        }

        [Fact]
        public void EmitterFollowsGround()
        {
            GameObject fall = null;
            EngineHost.Build(() =>
            {
                fall = Scenes.Obj("FallOutUnder");
                Scenes.Side(fall.transform, "side left", new Vector3(-0.9f, 0.3f, 0));
                Scenes.Side(fall.transform, "side right", new Vector3(0.9f, 0.3f, 0));
                fall.AddComponent<FallOutUnder>();
            });
            // Oil ground at x -3 lies on the left of the object, whose sides sit at -0.9 and +0.9.
            // Only the left side's oil emitter should turn on, not its sand emitter and not the
            // right side.
            var ground = Put<Transform>(Scenes.EmitPrefab("ground", "oil"), new Vector3(-3, 0, 0));
            System.Func<string, bool> on = path => fall.transform.FindChild(path).particleSystem.enableEmission;
            Assert.True(on("side left/oil"));
            Assert.False(on("side left/sand"));
            Assert.False(on("side right/oil"));

            ground.gameObject.SetActive(false);
            EngineHost.Tick();
            // Deactivating the ground for one tick is enough to turn the emitter off.
            Assert.False(on("side left/oil"));
        }
    }
}
