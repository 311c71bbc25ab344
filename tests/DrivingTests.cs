/*
 * Tests car driving through the Input axes. The level's car is driven by setting Vertical and
 * Horizontal, then time is run. Checks cover speed in km/h, wheel steer and torque, body roll and
 * the stuck timer that ends with IsDie.
 */
using Calretro.Example;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    using Car = Calretro.Game.Car.Car;

    public class DrivingTests : EngineTest
    {
        [Fact]
        public void InputDrivesAndSteersUntilTheCarIsStuck()
        {
            var car = Playing.Level();
            Input.SetAxis("Vertical", 1f);
            EngineHost.Run(3f);
            Assert.True(car.transform.position.z > 5f);
            // CurrentSpeed is in km/h: the rigidbody's speed in m/s times 3.6, to within 1.
            Assert.InRange(car.CurrentSpeed, car.rigidbody.velocity.magnitude * 3.6f - 1f, car.rigidbody.velocity.magnitude * 3.6f + 1f);

            Input.SetAxis("Horizontal", 1f);
            EngineHost.Run(0.5f);
            float steer = Wheel(car, "FL").steerAngle;
            // At speed the front wheel's steer lies between the high-speed and low-speed limits,
            // while the rear wheels never steer.
            Assert.InRange(steer, car.highSpeedSteerAngel + 0.1f, car.lowSpeedSteerAngel - 0.1f);
            Assert.Equal(0f, Wheel(car, "RL").steerAngle);
            Assert.InRange(car.transform.eulerAngles.y, 1f, 90f);
            // Turning rolls the car's body child about its local z.
            Assert.NotEqual(0f, car.transform.FindChild("car").localEulerAngles.z);

            Input.SetAxis("Vertical", 0f);
            Input.SetAxis("Horizontal", 0f);
            Assert.True(EngineHost.RunUntil(() => car.rigidbody.velocity.magnitude < 3f, 5f));
            float slow = Time.time;
            Assert.True(EngineHost.RunUntil(() => car.IsDie, 4f));
            // Once the car has slowed below 3, it is declared dead 3 to 3.2 seconds later, with
            // its speed reported as 0.
            Assert.InRange(Time.time - slow, 3f, 3.2f);
            Assert.Equal(0f, car.CurrentSpeed);
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData(1f, 40f)]
        [InlineData(-1f, -20f)]
        public void SpeedIsCutAtTopAndReverseSpeed(float throttle, float limit)
        {
            var car = Playing.Level();
            Input.SetAxis("Vertical", throttle);
            Input.SetAxis("Horizontal", 1f);
            float top = 0f;
            for (int i = 0; i < 300; i++)
            {
                EngineHost.Tick();
                // top keeps the signed speed of the largest size seen over 300 ticks, so reverse
                // gives a negative value to compare with -20.
                if (Mathf.Abs(car.CurrentSpeed) > Mathf.Abs(top))
                    top = car.CurrentSpeed;
            }
            Assert.False(car.IsDie);
            Assert.InRange(top / limit, 0.95f, 1.05f);
        }

        [Fact]
        public void InvertedLayoutDrivesTheRearAndSteersTheFrontTheOtherWay()
        {
            Playing.Menu();
            Application.LoadLevel(Scenes.LEVEL_DESERT);
            EngineHost.Tick();
            var car = Car.instance;
            // With inverted control the rear wheels get full torque and the fronts none, and the
            // front wheels steer against the input.
            car.invertControl = true;
            Input.SetAxis("Vertical", 1f);
            Input.SetAxis("Horizontal", 1f);
            EngineHost.Run(1f);
            Assert.Equal(0f, Wheel(car, "FL").motorTorque);
            Assert.Equal(car.maxTorque, Wheel(car, "RR").motorTorque);
            Assert.True(Wheel(car, "FR").steerAngle < 0f);
            Assert.Equal(0f, Wheel(car, "RL").steerAngle);
        }
    }
}
