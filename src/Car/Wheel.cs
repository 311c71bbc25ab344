/*
 * One wheel of the car: its WheelCollider under the car's WheelColliders child and its visual
 * under WheelTransform, both found by the wheel's name. Update turns the player's input into steer
 * angle, motor torque and brakes, reading the car's tuning fields; FixedUpdate turns and spins the
 * visual after the collider. The hand brake acts on the wheels built with handBrake true.
 */
using UnityEngine;

namespace Calretro.Game.Car {

    /// <summary>
    /// car wheel
    /// </summary>
    public class Wheel {

        /// <summary>
        /// what the wheel does
        /// </summary>
        public enum WheelType {
            SteerAndMotor, JustAWheel, Steer, Motor
        }

        /// <summary>
        /// physical wheel
        /// </summary>
        public WheelCollider WheelColli { get; private set; }

        /// <summary>
        /// owner
        /// </summary>
        private Car car;

        /// <summary>
        /// visual wheel
        /// </summary>
        private Transform wheelTransform;

        /// <summary>
        /// wheel type
        /// </summary>
        private WheelType type;

        /// <summary>
        /// brakes with the hand brake
        /// </summary>
        private bool handBrake;

        /// <summary>
        /// steers the other way
        /// </summary>
        private bool invertSteer;

        /// <summary>
        /// visual spin angle
        /// </summary>
        private float spin = 0;

        /// <summary>
        /// find collider and visual
        /// </summary>
        public Wheel(Car car, string name, WheelType type, bool handBrake, bool invertSteer) {
            this.car = car;
            this.type = type;
            this.handBrake = handBrake;
            this.invertSteer = invertSteer;
            WheelColli = car.transform.FindChild(Car.WHEELS).FindChild(name).GetComponent<WheelCollider>();
            wheelTransform = car.transform.FindChild(Car.WHEELS_TRANSFORM).FindChild(name);
        }

        /// <summary>
        /// input
        /// </summary>
        public void Update() {
            InputWheel.InputManager input = car.InputManager;

            //steer
            if (type == WheelType.SteerAndMotor || type == WheelType.Steer) {
                // The angle narrows from lowSpeedSteerAngel at rest to highSpeedSteerAngel at
                // lowestSteerAtSpeed and above: 10 to 1 over 0..50, so 25 km/h gives 5.5.
                float angle = Mathf.Lerp(car.lowSpeedSteerAngel, car.highSpeedSteerAngel, Mathf.Abs(car.CurrentSpeed) / car.lowestSteerAtSpeed);
                WheelColli.steerAngle = angle * input.Steer * (invertSteer ? -1f : 1f);
            }

            //motor
            if (type == WheelType.SteerAndMotor || type == WheelType.Motor) {
                float throttle = input.Throttle;
                // No torque past topSpeed forward or maxReverseSpeed backward; no throttle brakes.
                bool cut = (throttle > 0 && car.CurrentSpeed >= car.topSpeed) || (throttle < 0 && car.CurrentSpeed <= -car.maxReverseSpeed);
                WheelColli.motorTorque = cut ? 0 : car.maxTorque * throttle;
                WheelColli.brakeTorque = throttle == 0 ? car.decellarationSpeed : 0;
            }

            //hand brake
            if (handBrake) {
                car.Braked = input.HandBrake;
                WheelColli.brakeTorque = car.Braked ? car.maxBrakeTorque : 0;
            }
        }

        /// <summary>
        /// visual after collider
        /// </summary>
        public void FixedUpdate() {
            // rpm turns a minute are 6 degrees a second each.
            spin = (spin + WheelColli.rpm * 6f * Time.deltaTime) % 360f;
            wheelTransform.localRotation = Quaternion.Euler(spin, WheelColli.steerAngle, 0);
        }
    }
}
