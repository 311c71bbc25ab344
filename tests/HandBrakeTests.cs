/*
 * Checks the hand brake enabled by handBreakAttach. After 3 s of full throttle, holding Jump sets
 * the rear-left wheel to maxBrakeTorque, leaves the front-left free, slows the car and drains a UI
 * gauge. The gauge runs out while Jump is still held, which releases the brake, and it refills
 * once Jump is let go. Without the item, the gauge is hidden and Jump has no effect.
 */
using Calretro.Example;
using Calretro.Game.UI;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    using Car = Calretro.Game.Car.Car;

    public class HandBrakeTests : EngineTest
    {
        [Fact]
        public void HandBrakeBrakesWhileTheGaugeLastsAndTheGaugeRefills()
        {
            var car = Playing.Level(prefs: p => p.handBreakAttach = 1);
            var gauge = UIHandBreakFill.instance;
            Assert.True(gauge.gameObject.activeSelf);
            Input.SetAxis("Vertical", 1f);
            EngineHost.Run(3f);
            float speed = car.CurrentSpeed;

            Input.SetButton("Jump", true);
            EngineHost.Run(0.5f);
            Assert.True(car.Braked);
            Assert.Equal(car.maxBrakeTorque, Wheel(car, "RL").brakeTorque);
            Assert.Equal(0f, Wheel(car, "FL").brakeTorque);
            Assert.True(car.CurrentSpeed < speed);
            // After 0.5 s of braking the gauge reads 0.7 to 0.8, about a quarter spent. So 1.6 s
            // more, 2.1 s in all, is enough to empty it.
            Assert.InRange(gauge.fillValue, 0.7f, 0.8f);

            EngineHost.Run(1.6f);
            // Braking ends when the gauge hits zero even though Jump is still pressed, and the
            // rear wheel's torque returns to 0.
            Assert.Equal(0f, gauge.fillValue);
            Assert.False(car.Braked);
            Assert.Equal(0f, Wheel(car, "RL").brakeTorque);

            Input.SetButton("Jump", false);
            EngineHost.Run(1f);
            // One second after release the gauge is back to 0.2 to 0.3, a refill of roughly a
            // quarter per second.
            Assert.InRange(gauge.fillValue, 0.2f, 0.3f);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void NoHandBrakeWhenNoneIsEquipped()
        {
            var car = Playing.Level();
            Assert.False(UIHandBreakFill.instance.gameObject.activeSelf);
            Input.SetAxis("Vertical", 1f);
            Input.SetButton("Jump", true);
            EngineHost.Run(1f);
            Assert.False(car.Braked);
            Assert.Equal(0f, Wheel(car, "RL").brakeTorque);
        }
    }
}
