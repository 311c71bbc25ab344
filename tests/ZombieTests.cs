/*
 * Level tests of small zombies: spawning by the car's deploy component, chasing, dying when rammed
 * or shot, giving up a chase, and only walking toward a car they can reach. Each test gets a car
 * from Playing.Level. It then places a zombie or waits for one, drives by setting input axes, and
 * checks the scene: live zombies, the Hits text, doll clones and the coin count in preferences.
 */
using Calretro.Example;
using Calretro.Game.Car.DeployZombie;
using Calretro.Game.Enemy.Zombie;
using Calretro.Game.Preferences;
using Calretro.Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Calretro.Game.Tests
{
    using Car = Calretro.Game.Car.Car;

    public class ZombieTests : EngineTest
    {
        static ZombieSmall[] Zombies()
        {
            // Destroyed zombies drop out of this array, so its length shows kills and respawns.
            return Object.FindObjectsOfType<ZombieSmall>();
        }

        static string Hits()
        {
            return UIMain.instance.transform.FindChild("Hits").GetComponent<Text>().text;
        }

        /// <summary>A zombie from the level's prefab, put ahead of the car.</summary>
        public static ZombieSmall Put(Car car, float ahead)
        {
            // The spot lies ahead along the car's facing. The identity rotation means the zombie
            // faces world forward whatever the car's heading.
            var at = car.transform.position + car.transform.forward * ahead;
            return (ZombieSmall)Object.Instantiate(Scenes.ZombiePrefab(), at, Quaternion.identity);
        }

        [Fact]
        public void SpawnedZombieChasesAndDiesWhenRammed()
        {
            var car = Playing.Level();
            // With one zombie allowed, Zombies()[0] is the spawned one, and a count back at 1
            // later means a new spawn after the kill.
            car.GetComponent<DeplayZombie>().maxZombiesPut = 1;
            Input.SetAxis("Vertical", 1f);
            Input.SetAxis("Horizontal", 1f);
            Assert.True(EngineHost.RunUntil(() => Zombies().Length == 1, 5f));
            var zombie = Zombies()[0];
            EngineHost.Tick(3);
            var from = zombie.transform.position;
            var toCar = car.transform.position - from;
            EngineHost.Tick(3);
            // A positive dot product means the zombie moved partly toward where the car was; for
            // example toCar (0,0,10) and a move of (1,0,2) give 20.
            Assert.True(Vector3.Dot(zombie.transform.position - from, toCar) > 0f);

            Input.SetAxis("Horizontal", 0f);
            // Steering is released and the zombie is set 5 m straight ahead so the car rams it;
            // !zombie is true once Unity has destroyed it.
            zombie.transform.position = car.transform.position + car.transform.forward * 5f;
            Assert.True(EngineHost.RunUntil(() => !zombie, 1f));
            Assert.Equal("1", Hits());
            Assert.True(car.transform.FindChild("sound").audio.isPlaying);
            Assert.NotNull(GameObject.Find("dieDoll(Clone)"));
            Assert.True(EngineHost.RunUntil(() => Zombies().Length == 1, 1f));
            EngineHost.Run(1.1f);
            Assert.True(PreferencesManager.instance.coinsCount >= 2);
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData(1, "dieDoll")]
        [InlineData(2, "fireDoll")]
        public void BulletKillShowsTheDollOfItsType(int gun, string doll)
        {
            // gAttach selects the gun: 1 must leave a dieDoll, 2 a fireDoll. The car does not
            // drive, so the gun alone kills the zombie 10 m ahead within 2 s.
            var car = Playing.Level(prefs: p => p.gAttach = gun);
            Put(car, 10f);
            Assert.True(EngineHost.RunUntil(() => GameObject.Find(doll + "(Clone)") != null, 2f));
            EngineHost.Tick(2);
            Assert.Empty(Zombies());
            Assert.Equal("1", Hits());
            EngineHost.Run(1.1f);
            Assert.True(PreferencesManager.instance.coinsCount >= 1);
        }

        [Fact]
        public void ChasingZombieThatLostTheCarPastItsGraceIdles()
        {
            var car = Playing.Level();
            var zombie = Put(car, 10f);
            // The zombie gets 0.3 s to start chasing, then the car jumps 30 m back out of its
            // reach.
            EngineHost.Run(0.3f);
            car.transform.position += Vector3.back * 30f;
            EngineHost.Run(1.8f);
            var at = zombie.transform.position;
            EngineHost.Run(0.1f);
            // At 2.1 to 2.2 s the zombie still moves, because it keeps chasing for a while after
            // losing the car.
            Assert.NotEqual(at, zombie.transform.position);

            EngineHost.Run(0.3f);
            at = zombie.transform.position;
            EngineHost.Run(0.3f);
            // By 2.5 to 2.8 s it stands still, and the car is never reached.
            Assert.Equal(at, zombie.transform.position);
            Assert.False(car.IsDie);
        }

        [Theory]
        [InlineData(10f, false, true)]
        [InlineData(20f, false, false)]
        [InlineData(10f, true, false)]
        public void ZombieWalksOnlyToACarInSightAndNotBehindAFence(float distance, bool fence, bool walks)
        {
            var car = Playing.Level();
            var zombie = Put(car, distance);
            if (fence)
                Object.Instantiate(Scenes.NoWalkPrefab("fence"), car.transform.position + car.transform.forward * (distance / 2f), Quaternion.identity);
            EngineHost.Run(1f);
            // The distance closed in 1 s: starting at 10 m and ending 8 m away gives 2, which
            // counts as walking because it exceeds 1. At 20 m, or behind the fence, it must stay
            // at 1 or below.
            float walked = distance - (zombie.transform.position - car.transform.position).magnitude;
            Assert.Equal(walks, walked > 1f);
        }
    }
}
