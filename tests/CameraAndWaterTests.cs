/*
 * Tests the camera rig and the animated water mesh in the engine. The camera checks take the
 * level's car and the transform tagged MainCamera and compare positions after ticks. The shake
 * test follows one shake from a kill, through a pause made by setting Time.timeScale to zero, to
 * its end after maxTimeActive. The water test builds a grid and compares vertex heights before and
 * after half a second.
 */
using Calretro.Example;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class CameraAndWaterTests : EngineTest
    {
        [Fact]
        public void CameraFollowsCar()
        {
            var car = Playing.Level();
            var cam = GameObject.FindWithTag("MainCamera").transform;
            car.transform.position = new Vector3(5, 0, 7);
            EngineHost.Tick();
            var at = car.transform.position;
            // The camera sits 20 above and 12 behind the car on z: a car at (5, 0, 7) puts it at
            // (5, 20, -5).
            Assert.Equal(new Vector3(at.x, 20, at.z - 12), cam.position);
        }

        [Fact]
        public void ShakeTimedAndPaused()
        {
            var car = Playing.Level();
            var cam = GameObject.FindWithTag("MainCamera").transform;
            // A kill starts the camera shake; the ticks give the shake component time to appear
            // before it is looked up.
            car.OnKillSomething();
            EngineHost.Tick(3);
            var shake = Object.FindObjectOfType<Calretro.Game.MyCamera.CameraShake>();
            float y = cam.position.y;
            // With timeScale at zero the shake is frozen, so the height stays put over five ticks
            // and changes again once time runs.
            Time.timeScale = 0f;
            EngineHost.Tick(5);
            Assert.Equal(y, cam.position.y);
            Time.timeScale = 1f;
            EngineHost.Tick();
            Assert.NotEqual(y, cam.position.y);

            // After maxTimeActive the shake is over: the height holds still and x is back on the
            // car's x.
            EngineHost.Run(shake.maxTimeActive);
            y = cam.position.y;
            EngineHost.Tick(3);
            Assert.Equal(y, cam.position.y);
            Assert.Equal(car.transform.position.x, cam.position.x, 4);
        }

        [Fact]
        public void WaterKeepsBorder()
        {
            FXWave wave = null;
            EngineHost.Build(() => wave = Scenes.Water(Vector3.zero, 5, 4));
            var mesh = wave.GetComponent<MeshFilter>().mesh;
            EngineHost.Tick();
            var first = mesh.vertices;
            EngineHost.Run(0.5f);
            var later = mesh.vertices;
            for (int i = 0; i < later.Length; i++)
            {
                // The vertices are read as rows of 5 columns and 4 rows: index 7 is row 1, column
                // 2, an inner vertex.
                int row = i / 5, column = i % 5;
                if (row == 0 || row == 3 || column == 0 || column == 4)
                {
                    // Border vertices stay flat at height 0, while inner ones start off zero and
                    // keep moving.
                    Assert.Equal(0f, later[i].y);
                }
                else
                {
                    Assert.NotEqual(0f, first[i].y);
                    Assert.NotEqual(first[i].y, later[i].y);
                }
            }
        }
    }
}
