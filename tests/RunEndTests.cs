/*
 * Covers how a run ends. A rock placed on the car kills it within 0.5 s, leaves a wreck and shakes
 * the rock; game over then appears between 0.9 and 1.1 s later and hides the gun panel and guns. A
 * car left without input is dead within 3.5 s and keeps its gun shown but silent. The theory
 * checks both kill calls hide the car body, with a wreck only when OnKillSomething comes without
 * an earlier OnTriggerKill. A rock already touching the destroy collider still gives a wreck, and
 * barrel contact breaks the barrel without killing the car.
 */
using Calretro.Example;
using Calretro.Game.Car;
using Calretro.Game.UI;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    using Car = Calretro.Game.Car.Car;

    public class RunEndTests : EngineTest
    {
        static GameObject Put(GameObject prefab, Car car)
        {
            // Places the prefab exactly at the car's position so contact happens on the next
            // physics step.
            return (GameObject)Object.Instantiate(prefab, car.transform.position, Quaternion.identity);
        }

        static bool Wreck()
        {
            return GameObject.Find("wreck(Clone)") != null;
        }

        [Fact]
        public void CrashEndsRunGameOverAfter1s()
        {
            var car = Playing.Level(prefs: p => p.gAttach = 1);
            var gun = UIMain.instance.transform.FindChild("Gun").gameObject;
            var gameOver = UIMain.instance.transform.FindChild("GameOver").gameObject;
            Assert.True(gun.activeSelf);

            var rock = Put(Scenes.ShakePrefab("rock"), car);
            Assert.True(EngineHost.RunUntil(() => car.IsDie, 0.5f));
            EngineHost.Tick();
            Assert.True(rock.transform.FindChild("sprite").animation.isPlaying);
            Assert.True(Wreck());

            // Game over must still be hidden 0.9 s after the death and shown by 1.1 s.
            EngineHost.Run(0.9f);
            Assert.False(gameOver.activeSelf);
            EngineHost.Run(0.2f);
            Assert.True(gameOver.activeSelf);
            Assert.False(gun.activeSelf);
            Assert.False(car.transform.FindChild("Guns").gameObject.activeSelf);
        }

        [Fact]
        public void StuckRunKeepsTheGunShownAndSilent()
        {
            var car = Playing.Level(prefs: p => p.gAttach = 1);
            Assert.True(EngineHost.RunUntil(() => car.IsDie, 3.5f));
            var gun = GunTests.Machine(car);
            // Ammo is read after death, so any shot at the zombie 8 ahead would lower it.
            int ammo = gun.ammo;
            ZombieTests.Put(car, 8f);
            EngineHost.Run(1f);
            Assert.True(gun.gameObject.activeInHierarchy);
            Assert.Equal(ammo, gun.ammo);
        }

        [Theory]
        [InlineData(false, true, true)]
        [InlineData(true, true, false)]
        public void KillsEndRunInOrder(bool trigger, bool something, bool wreck)
        {
            var car = Playing.Level();
            if (trigger)
                car.OnTriggerKill();
            if (something)
                car.OnKillSomething();
            EngineHost.Tick(3);
            Assert.True(car.IsDie);
            Assert.False(car.transform.FindChild("car").gameObject.activeSelf);
            Assert.Equal(wreck, Wreck());
        }

        [Fact]
        public void ObstacleBeforeTriggerKill()
        {
            var car = Playing.Level();
            var rock = Put(Scenes.ShakePrefab("rock"), car);
            var destroy = car.transform.FindChild("Collider To Destroy").GetComponent<ColliderHit>();
            // Reporting the rock to the destroy collider before the trigger kill makes it the
            // current hit, so the rock shakes and a wreck is spawned.
            destroy.OnTriggerStay(rock.GetComponent<Collider>());
            car.OnTriggerKill();
            EngineHost.Tick(3);
            Assert.True(rock.transform.FindChild("sprite").animation.isPlaying);
            Assert.True(Wreck());
        }

        [Theory]
        [InlineData(0f)]
        [InlineData(1.6f)]
        public void CrashContactPushesProp(float side)
        {
            var car = Playing.Level();
            // With side 0 the friction collider is off and the barrel sits on the car. With 1.6 it
            // is on and the barrel is shifted 1.6 to the right.
            car.transform.FindChild("Collider Friction").gameObject.SetActive(side > 0);
            var barrel = Put(Scenes.CrashPrefab("barrel"), car);
            barrel.transform.position += Vector3.right * side;
            EngineHost.Tick(3);
            Assert.True(barrel.transform.FindChild("crash").gameObject.activeSelf);
            Assert.False(car.IsDie);
        }
    }
}
