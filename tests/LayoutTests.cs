/*
 * Checks random and fixed prop placement. PropsApartInArea loads the desert level and expects
 * PuttRandomly components to finish arranging on the second tick after load, not the first.
 * Barrels and sand patches must then sit inside a 70 by 70 square around the origin without
 * overlapping. CrowdedAreaDrops builds a tight area and expects a single StaticCrash, and
 * PlacerPointsOnce checks that the SimplePlacer puts one prop on each given point.
 */
using System.Linq;
using Calretro.Example;
using Calretro.Game.Enemy;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    using Placer = Calretro.Game.SimplePlacer.SimplePlacer;
    using Putt = Calretro.Game.PuttRandomly.PuttRandomly;

    public class LayoutTests : EngineTest
    {
        static Transform[] Clones(string name)
        {
            return Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").ToArray();
        }

        [Fact]
        public void PropsApartInArea()
        {
            Playing.Menu();
            Application.LoadLevel(Scenes.LEVEL_DESERT);
            EngineHost.Tick();
            Assert.All(Object.FindObjectsOfType<Putt>(), p => Assert.False(p.isArrangeDone));
            EngineHost.Tick();
            Assert.All(Object.FindObjectsOfType<Putt>(), p => Assert.True(p.isArrangeDone));
            Assert.True(Object.FindObjectOfType<Placer>().isArrangeDone);

            // The desert level is expected to spawn between 6 and 9 barrels.
            Assert.InRange(Clones("barrel").Length, 6, 9);
            // Builds a square footprint of side s centred on the clone's x and z. A barrel at (3,
            // 0, -4) with s = 2 gives Rect(2, -5, 2, 2), so Rect.center.y holds the world z.
            System.Func<Transform, float, Rect> foot = (t, s) => new Rect(t.position.x - s / 2, t.position.z - s / 2, s, s);
            // Barrels use a 2-unit footprint and sand patches 6 units, and both sets are checked
            // together so a barrel may not overlap a patch either.
            var near = Clones("barrel").Select(t => foot(t, 2)).Concat(Clones("ground_sand").Select(t => foot(t, 6))).ToArray();
            for (int i = 0; i < near.Length; i++)
            {
                Assert.InRange(near[i].center.x, -35f, 35f);
                Assert.InRange(near[i].center.y, -35f, 35f);
                for (int k = i + 1; k < near.Length; k++)
                    Assert.False(near[i].Overlaps(near[k]));
            }
        }

        [Fact]
        public void CrowdedAreaDrops()
        {
            // After one tick the crowded area must contain exactly one StaticCrash.
            EngineHost.Build(() => Scenes.Putt("tight", Vector3.zero, 2, 2, Scenes.Put(Scenes.CrashPrefab("barrel"), 4, 4, 2, 2)));
            EngineHost.Tick();
            Assert.Single(Object.FindObjectsOfType<StaticCrash>());
        }

        [Fact]
        public void PlacerPointsOnce()
        {
            var points = new[] { new Vector3(-5, 0, 0), new Vector3(5, 0, 0), new Vector3(0, 0, 7) };
            EngineHost.Build(() => Scenes.Placer("placer", Vector3.zero, points,
                Scenes.CrashPrefab("a"), Scenes.CrashPrefab("b"), Scenes.CrashPrefab("c")));
            EngineHost.Tick();
            var placed = new[] { "a", "b", "c" }.Select(n => Clones(n).Single().position).ToArray();
            // Both sides are sorted by x + z (-5, 5 and 7 for these points), so which prefab got
            // which point doesn't matter. Single also checks each prefab was placed exactly once.
            Assert.Equal(points.OrderBy(p => p.x + p.z), placed.OrderBy(p => p.x + p.z));
        }
    }
}
