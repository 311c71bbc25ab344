/*
 * Covers the machine gun mounted on the car: its ammo pool, firing at zombies ahead, the pause
 * between shots, target choice and the case with no gun equipped. Levels start through
 * Playing.Level with a prefs callback, where gAttach = 1 mounts the gun and iIncluded or the
 * heatsink_count preference tune it. Zombies are placed at a distance ahead of the car through
 * ZombieTests.Put.
 */
using Calretro.Example;
using Calretro.Game.Car.Guns;
using Calretro.Game.UI;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    using Car = Calretro.Game.Car.Car;

    public class GunTests : EngineTest
    {
        /// <summary>
        /// Found by its child path under the car; RunEndTests reuses this helper.
        /// </summary>
        public static Gun Machine(Car car)
        {
            return car.transform.FindChild("Guns/machine").GetComponent<Gun>();
        }

        [Fact]
        public void GunFiresAtAZombieWithBonusAmmoAndRefills()
        {
            // With iIncluded at 0.25 the test expects 50 as both maxAmmo and starting ammo, and no
            // shot within 0.3 s while nothing is in range.
            var car = Playing.Level(prefs: p => { p.gAttach = 1; p.iIncluded = 0.25f; });
            var gun = Machine(car);
            Assert.True(UIMain.instance.transform.FindChild("Gun").gameObject.activeSelf);
            Assert.False(car.transform.FindChild("Guns/rocket").gameObject.activeSelf);
            Assert.Equal(50, gun.maxAmmo);
            EngineHost.Run(0.3f);
            Assert.Equal(50, gun.ammo);

            var zombie = ZombieTests.Put(car, 12f);
            Assert.True(EngineHost.RunUntil(() => gun.ammo == 49, 0.2f));
            Assert.NotNull(GameObject.Find("bullet_machine(Clone)"));
            // Once the zombie is gone the ammo must hold for 0.5 s, so the gun only spends rounds
            // while it has a target.
            Assert.True(EngineHost.RunUntil(() => !zombie, 1.5f));
            int left = gun.ammo;
            EngineHost.Run(0.5f);
            Assert.Equal(left, gun.ammo);

            // The refill call sets ammo straight back to maxAmmo.
            car.OnCompleteAmmunition();
            Assert.Equal(50, gun.ammo);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void HeatsinkShortensThePause()
        {
            // Expected gap between two shots with heatsink_count at 0.5. The window of -0.01 to
            // +0.04 s allows for frame-step granularity.
            const float pause = 0.15f;
            PlayerPrefs.SetFloat("heatsink_count", 0.5f);
            var car = Playing.Level(prefs: p => p.gAttach = 1);
            var gun = Machine(car);
            ZombieTests.Put(car, 14f);
            // Timing runs from the shot that leaves 39 to the one that leaves 38, so it measures
            // one gap between consecutive shots and not the delay from level start.
            Assert.True(EngineHost.RunUntil(() => gun.ammo == 39, 0.2f));
            float first = Time.time;
            Assert.True(EngineHost.RunUntil(() => gun.ammo == 38, 0.5f));
            Assert.InRange(Time.time - first, pause - 0.01f, pause + 0.04f);
        }

        [Fact]
        public void FiresAtTheNearestZombieFirst()
        {
            var car = Playing.Level(prefs: p => p.gAttach = 1);
            // Far zombie: 12 ahead and 6 right. Near: 6 ahead and 4 left. farLeft: 13 ahead. The
            // near one must die while both others still exist.
            var far = ZombieTests.Put(car, 12f);
            far.transform.position += Vector3.right * 6f;
            var near = ZombieTests.Put(car, 6f);
            near.transform.position -= Vector3.right * 4f;
            var farLeft = ZombieTests.Put(car, 13f);
            Assert.True(EngineHost.RunUntil(() => !near, 1f));
            Assert.True(far && farLeft);
        }

        [Fact]
        public void NoGunEquippedHidesThePanelAndNeverFires()
        {
            var car = Playing.Level();
            ZombieTests.Put(car, 10f);
            EngineHost.Run(1f);
            // With no gun mounted, the UI panel stays hidden and no bullet clone appears even with
            // a zombie 10 ahead for a full second.
            Assert.False(car.IsGunActive);
            Assert.False(UIMain.instance.transform.FindChild("Gun").gameObject.activeSelf);
            Assert.Null(GameObject.Find("bullet_machine(Clone)"));
        }
    }
}
