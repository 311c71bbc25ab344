/*
 * Covers the weapon towed on a chain behind the car, enabled with curshAttach = 1 as child
 * WeaponsBack/1. Arm stores the car and that rig in fields, so each test calls it before using
 * them. When the run ends, each link and the weapon show a broken effect and hide their chain, the
 * first link's joint loses its body, and 2.1 s later the pieces are hidden while the car object
 * stays active. The weapon also hits nearby props and zombies, and the theory expects a break at
 * 2.5 units back but not at 1.
 */
using Calretro.Example;
using Calretro.Game.Enemy.Zombie;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    using Car = Calretro.Game.Car.Car;

    public class RearWeaponTests : EngineTest
    {
        Car car;
        Transform rig;

        void Arm()
        {
            car = Playing.Level(prefs: p => p.curshAttach = 1);
            rig = car.transform.FindChild("WeaponsBack/1");
        }

        [Fact]
        public void WeaponCutWhenRunEnds()
        {
            Arm();
            Assert.True(rig.gameObject.activeSelf);

            car.OnTriggerKill();
            EngineHost.Tick(6);
            // The chain is checked as two links and the weapon itself, each with its own fx_broken
            // and chain children.
            var links = new[] { rig.FindChild("link 1"), rig.FindChild("link 2"), rig.FindChild("weapon") };
            foreach (var link in links)
            {
                Assert.True(link.FindChild("fx_broken").gameObject.activeSelf);
                Assert.False(link.FindChild("chain").gameObject.activeSelf);
            }
            // A null connectedBody on the first link's joint shows the chain was detached from the
            // car.
            Assert.Null(links[0].GetComponent<Joint>().connectedBody);

            EngineHost.Run(2.1f);
            foreach (var link in links)
                Assert.False(link.gameObject.activeSelf);
            Assert.True(car.gameObject.activeSelf);
        }

        [Fact]
        public void NoWeaponUnlessEquipped()
        {
            Assert.False(Playing.Level().transform.FindChild("WeaponsBack/1").gameObject.activeSelf);
        }

        [Fact]
        public void WeaponHitsAround()
        {
            Arm();
            var at = rig.FindChild("weapon").position;
            // A zombie, barrel and rock are placed 1 unit right, left and behind the weapon. Six
            // ticks later the zombie must be destroyed with a dieDoll spawned, the barrel's
            // collider off and the rock's sprite animating.
            var zombie = (ZombieSmall)Object.Instantiate(Scenes.ZombiePrefab(), at + Vector3.right, Quaternion.identity);
            var barrel = (GameObject)Object.Instantiate(Scenes.CrashPrefab("barrel"), at + Vector3.left, Quaternion.identity);
            var rock = (GameObject)Object.Instantiate(Scenes.ShakePrefab("rock"), at + Vector3.back, Quaternion.identity);

            EngineHost.Tick(6);
            Assert.True(zombie == null);
            Assert.NotNull(GameObject.Find("dieDoll(Clone)"));
            Assert.False(barrel.GetComponent<Collider>().enabled);
            Assert.True(rock.transform.FindChild("sprite").animation.isPlaying);
        }

        [Theory]
        [InlineData(1f, false)]
        [InlineData(2.5f, true)]
        public void ChainBreaksPastOneAndHalf(float back, bool breaks)
        {
            Arm();
            var weapon = rig.FindChild("weapon");
            // Made kinematic so physics can't pull the weapon back before the two ticks have
            // passed.
            weapon.rigidbody.isKinematic = true;
            weapon.position += Vector3.back * back;

            EngineHost.Tick(2);
            Assert.Equal(breaks, rig.FindChild("link 1").GetComponent<Joint>().connectedBody == null);
            Assert.Equal(breaks, weapon.FindChild("fx_broken").gameObject.activeSelf);
        }
    }
}
