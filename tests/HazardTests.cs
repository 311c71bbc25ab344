/*
 * Exercises the bomb-throwing area and the laser. Near starts a level, shortens the area's timings
 * and puts the area 6 up and 3 ahead of the car so its cycle runs fast. All collects spawned
 * clones by name. The area tests follow that cycle: a marker, then bombs dropped 2 above the area,
 * more bombs and a second marker, a bomb that kills the car, a dead car that freezes the area, and
 * a far car being chased. The laser tests use a stub Target that counts hits, and a real car.
 */
using System.Linq;
using Calretro.Example;
using Calretro.Game.Car;
using Calretro.Game.Car.Guns;
using Calretro.Game.Enemy.Zombie.Big;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    using Area = Calretro.Game.KillTimeArea.KillTimeArea;
    using Car = Calretro.Game.Car.Car;

    public class HazardTests : EngineTest
    {
        /// <summary>
        /// Counts OnHit calls and ignores force and bullet type, so the laser test can count hits
        /// per firing.
        /// </summary>
        class Target : UnitBase
        {
            public int hits;

            public override void OnHit(Vector3 force, Bullet.Type type)
            {
                hits++;
            }
        }

        static Transform[] All(string name)
        {
            // Instantiated copies carry the "(Clone)" suffix, so matching name + "(Clone)" skips
            // prefab or scene originals of the same name.
            return Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").ToArray();
        }

        static Area Near(out Car car)
        {
            car = Playing.Level();
            var area = Object.FindObjectOfType<Area>();
            area.timeToThrow = 0.2f;
            area.delayThrowTime = 0.1f;
            area.dumpTime = 0.2f;
            area.transform.position = car.transform.position + new Vector3(0, 6, 3);
            return area;
        }

        [Fact]
        public void AreaMarksBombsAndChases()
        {
            Car car;
            var area = Near(out car);
            EngineHost.Run(0.15f);
            // No marker at 0.15 s, then exactly one by about 0.45 s, still with no bomb at that
            // point.
            Assert.Empty(All("marker"));
            Assert.True(EngineHost.RunUntil(() => All("marker").Length == 1, 0.3f));
            Assert.Empty(All("bomb"));

            Assert.True(EngineHost.RunUntil(() => All("bomb").Length == 1, 0.6f));
            // The first bomb spawns 2 units above the area's height, compared to 3 decimal places.
            Assert.Equal(area.transform.position.y + 2, All("bomb")[0].position.y, 3);
            Assert.True(EngineHost.RunUntil(() => All("bomb").Length == 3, 0.6f));
            Assert.True(EngineHost.RunUntil(() => All("marker").Length == 2, 1f));
        }

        [Fact]
        public void BombOnTheCarEndsTheRunAsACrash()
        {
            Car car;
            var area = Near(out car);
            area.transform.position = car.transform.position + new Vector3(0, 6, 0);
            // The area is moved straight above the car with no forward offset and its bombUnit
            // area set to zero. The car must die, with the bomb clone recorded as the hit object
            // on its destroy collider.
            area.bombUnit.area = Vector2.zero;
            Assert.True(EngineHost.RunUntil(() => car.IsDie, 3f));
            Assert.Equal("bomb(Clone)", car.transform.FindChild("Collider To Destroy").GetComponent<ColliderHit>().CurrentHitObject.name);
            EngineHost.Tick(2);
            Assert.NotNull(GameObject.Find("wreck(Clone)"));
        }

        [Fact]
        public void DeadCarStopsTheArea()
        {
            Car car;
            var area = Near(out car);
            EngineHost.Tick(2);
            car.OnTriggerKill();
            EngineHost.Tick(2);
            // After the kill the area must neither mark nor move for 0.5 s, so its position is
            // compared for exact equality.
            var at = area.transform.position;
            EngineHost.Run(0.5f);
            Assert.Empty(All("marker"));
            Assert.Equal(at, area.transform.position);
        }

        [Fact]
        public void FarCarIsChased()
        {
            Car car;
            var area = Near(out car);
            area.timeToThrow = 0.5f;
            EngineHost.Tick(2);
            // Moved 16 ahead of the car, the area should close the gap to between 5 and 11 within
            // 0.6 s. With timeToThrow at 0.5, no marker appears in that time.
            area.transform.position = car.transform.position + new Vector3(0, 6, 16);
            EngineHost.Run(0.6f);
            Assert.Empty(All("marker"));
            Assert.InRange(area.transform.position.z - car.transform.position.z, 5f, 11f);
        }

        [Fact]
        public void LaserHitsOncePerFiring()
        {
            LaserManager laser = null;
            Target target = null;
            EngineHost.Build(() =>
            {
                laser = Scenes.Laser(Vector3.zero, Vector3.forward);
                // A 3 by 1 by 1 box on the crash layer, 5 along +z and squarely in the laser's
                // path from the origin.
                var go = Scenes.Obj("target", null, new Vector3(0, 0, 5), LayersManager.LAYER_INDEX_ENVIRONMENT_CRASH);
                Scenes.Box(go, Vector3.zero, new Vector3(3, 1, 1), false);
                target = go.AddComponent<Target>();
            });

            laser.showLaser = true;
            EngineHost.Tick(10);
            // Ten ticks of a shown laser count as one hit, not one per tick.
            Assert.Equal(1, target.hits);
            laser.showLaser = false;
            EngineHost.Tick(3);
            // Hiding the laser for 3 ticks and showing it again re-arms it for exactly one more
            // hit.
            laser.showLaser = true;
            EngineHost.Tick(10);
            Assert.Equal(2, target.hits);
        }

        [Fact]
        public void LaserKillsCar()
        {
            var car = Playing.Level();
            LaserManager laser = null;
            // The laser sits 6 to the right of the car and 1.3 up, pointing left across it.
            EngineHost.Build(() => laser = Scenes.Laser(car.transform.position + new Vector3(6, 1.3f, 0), Vector3.left));
            laser.showLaser = true;
            Assert.True(EngineHost.RunUntil(() => car.IsDie, 0.5f));
            EngineHost.Tick(2);
            Assert.NotNull(GameObject.Find("wreck(Clone)"));
        }
    }
}
