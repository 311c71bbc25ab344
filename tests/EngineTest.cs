using UnityEngine;
using Xunit;

// The stand-in engine is one global state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calretro.Game.Tests
{
    /// <summary>Each test starts from a cleared engine and cleared PlayerPrefs, with the example's scenes registered.</summary>
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            EngineHost.Reset();
            Random.seed = 1;
            Calretro.Example.Scenes.RegisterAll();
        }

        protected static WheelCollider Wheel(Calretro.Game.Car.Car car, string name)
        {
            return car.transform.FindChild(Calretro.Game.Car.Car.WHEELS + "/" + name).GetComponent<WheelCollider>();
        }
    }
}
