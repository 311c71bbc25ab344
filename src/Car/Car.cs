/*
 * Runs the player car. It builds four wheels, and on every physics step it works out a speed
 * reading and a visual tilt. A state machine's move state checks each frame for a crash, for being
 * stuck and for kill signals. Start finds colliders, sound, mesh, knifes and guns by child name,
 * so those children must exist. Each ending state turns off colliders and physics, shows the
 * game-over view after one second, then hands over to a final state. That final state detaches the
 * crushing weapon, saves the hit count and holds the speed at zero. Other objects report to the
 * car through its public On methods.
 */
using Calretro.Game.Car.CrushBullet;
using Calretro.Game.Car.Guns;
using Calretro.Game.Preferences;
using Calretro.Game.SocialCenter;
using Calretro.Game.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calretro.Game.Car {

    /// <summary>
    /// main car manager - singleton
    /// </summary>
    public class Car : UnitBase {

        //for parsing
        public static readonly string WHEELS = "WheelColliders";

        public static readonly string WHEELS_TRANSFORM = "WheelTransform";

        public static readonly string WHEELS_FL = "FL";

        public static readonly string WHEELS_FR = "FR";

        public static readonly string WHEELS_RL = "RL";

        public static readonly string WHEELS_RR = "RR";

        //instance
        public static Car instance { get; private set; }

        //speedo meter
        public float CurrentSpeed { get; private set; }

        //detect brakes
        public bool Braked { get; set; }

        //wheel input
        public InputWheel.InputManager InputManager { get; private set; }

        //states
        public bool IsDie {
            get { return states != new States.StateMethod(StMove); }
        }

        /// <summary>
        /// can use guns
        /// </summary>
        public bool IsGunActive {
            get {
                // True only when a gun manager was found and GunsManager selected a gun from the
                // preferences.
                return guns != null && guns.currentGun != null;
            }
        }

        /// <summary>
        /// for steering at speed
        /// </summary>
        public float lowestSteerAtSpeed = 50f, lowSpeedSteerAngel = 10f, highSpeedSteerAngel = 1f, decellarationSpeed = 30f;

        /// <summary>
        /// inspector constants
        /// </summary>
        public float maxTorque = 50f, topSpeed = 150f, maxReverseSpeed = 50f, maxBrakeTorque = 100f, destroyPrefShowTime = 5f;

        /// <summary>
        /// center of mass for car
        /// </summary>
        public Vector3 centerOfMass;

        /// <summary>
        /// ignore and show in destroy state
        /// </summary>
        public GameObject destroyShowPrefab;

        /// <summary>
        /// exchange input controll back wheels and front wheel
        /// </summary>
        public bool invertControl = false;

        /// <summary>
        /// detect is stak car
        /// </summary>
        private bool isStack {
            // Each read has a side effect: while speed is below 3 it adds the frame time, and any
            // faster read resets the count. It must therefore be read once per frame. At 60 fps it
            // becomes true after about 181 slow reads in a row, that is, more than 3 seconds.
            get {
                if (rigidbody.velocity.magnitude < 3f) {
                    stackTime += Time.deltaTime;
                    if (stackTime > 3f) {
                        return true;
                    }
                } else {
                    stackTime = 0;
                }
                return false;
            }
        }

        /// <summary>
        /// wheels
        /// </summary>
        private Wheel wheelFL, wheelFR, wheelRL, wheelRR;

        /// <summary>
        /// collider destroy
        /// </summary>
        private ColliderHit colliDestroy = null;

        /// <summary>
        /// collider friction
        /// </summary>
        private ColliderHit colliFriction = null;

        /// <summary>
        /// states
        /// </summary>
        private States states;

        /// <summary>
        /// all wheels are active
        /// </summary>
        private bool wheelsActive = false;

        /// <summary>
        /// guns
        /// </summary>
        private GunManager guns = null;

        /// <summary>
        /// Hit on zombie, play hit sound wrapper
        /// </summary>
        private SoundsHit soundHits = null;

        /// <summary>
        /// detect is stack and go to game over state
        /// </summary>
        private float stackTime = 0;

        /// <summary>
        /// MODEL mesh
        /// </summary>
        private Transform carMesh;

        /// <summary>
        /// angle for tilt effect
        /// </summary>
        private float currentAngleTilt = 0;

        /// <summary>
        /// max tilt for car
        /// </summary>
        public float maxTiltCar = 7.5f;

        /// <summary>
        /// curshing bullet
        /// </summary>
        private CurshingBullet curshingBullet = null;

        /// <summary>
        /// my knifes
        /// </summary>
        private Knifes.KnifesManager knifes;

        #region Unity Event Calls

        /// <summary>
        /// generate instabce
        /// </summary>
        public override void Awake() {
            // The base class sets up first; a second Car destroys itself so that instance keeps
            // pointing at the first one.
            base.Awake();
            if (instance == null) {
                instance = this;
            } else if (instance != this) {
                GameObject.Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// come from zombie
        /// </summary>
        public void OnCompleteAmmunition() {
            // Forwarded only when a gun is selected; with no gun chosen in the preferences this
            // does nothing.
            if (guns.currentGun != null) {
                guns.currentGun.OnCompleteAmmo();
            }
        }

        /// <summary>
        /// yes hit on zombie
        /// </summary>
        public void OnZombieHit() {
            // Relies on Start having found the child named "sound".
            soundHits.PlaySoundHitMask();
        }

        /// <summary>
        /// trigger kill
        /// </summary>
        public void OnTriggerKill() {
            // Sets a marker that StMove reads and clears, which moves the car into StKillTirgger.
            states.SetMarkerBool("trigger kill", true);
        }

        /// <summary>
        /// somwething kill
        /// </summary>
        public void OnKillSomething() {
            // Sets a marker that StMove reads and clears, which moves the car into
            // StKillMeSomething.
            states.SetMarkerBool("kill something", true);
        }

        /// <summary>
        /// curshing bullet
        /// </summary>
        public void OnCurshingBullet(CurshingBullet cb) {
            // Kept so that StDestroyDefinitively can disconnect the weapon when the run ends.
            curshingBullet = cb;
        }

        /// <summary>
        /// register values
        /// </summary>
        public void Start() {
            // The centre of mass is given in the body's local space.
            rigidbody.centerOfMass = centerOfMass;

            //the car axles and wheel options
            if (!invertControl) {
                // In the normal layout, the front wheels steer and drive and the rear wheels only
                // roll.
                wheelFL = new Wheel(this, Car.WHEELS_FL, Wheel.WheelType.SteerAndMotor, false, false);
                wheelFR = new Wheel(this, Car.WHEELS_FR, Wheel.WheelType.SteerAndMotor, false, false);
                wheelRL = new Wheel(this, Car.WHEELS_RL, Wheel.WheelType.JustAWheel, true, false);
                wheelRR = new Wheel(this, Car.WHEELS_RR, Wheel.WheelType.JustAWheel, true, false);
            } else {
                // In the inverted layout, the front wheels only steer and the rear wheels drive.
                wheelFL = new Wheel(this, Car.WHEELS_FL, Wheel.WheelType.Steer, true, true);
                wheelFR = new Wheel(this, Car.WHEELS_FR, Wheel.WheelType.Steer, true, true);
                wheelRL = new Wheel(this, Car.WHEELS_RL, Wheel.WheelType.Motor, false, false);
                wheelRR = new Wheel(this, Car.WHEELS_RR, Wheel.WheelType.Motor, false, false);
            }

            //set input
            InputManager = InputWheel.InputManager.Instance;

            //current state
            Braked = false;
            // Speed starts at zero; from here FixedUpdate recomputes it on every physics step.
            CurrentSpeed = 0;

            //dead collider
            colliDestroy = transform.FindChild("Collider To Destroy").GetComponent<ColliderHit>();

            //collider friction
            colliFriction = transform.FindChild("Collider Friction").GetComponent<ColliderHit>();

            //states
            states = new States(StMove);

            //wheels
            wheelsActive = true;

            //car hit sounds
            soundHits = transform.FindChild("sound").GetComponent<SoundsHit>();

            //car mesh
            carMesh = transform.FindChild("car");

            //knifes
            knifes = transform.FindChild("knifes").GetComponent<Knifes.KnifesManager>();

            //some guns
            GunsManager();
        }

        /// <summary>
        /// update physical
        /// </summary>
        public void FixedUpdate() {
            // Wheel physics stops once TurnOffMe clears wheelsActive.
            if (wheelsActive) {
                wheelFL.FixedUpdate();
                wheelFR.FixedUpdate();
                wheelRL.FixedUpdate();
                wheelRR.FixedUpdate();
            }

            //calculare speed

            //for front and backwards
            float speed_left = 0;
            float speed_right = 0;
            //get rounded rpm
            float rpm_left = wheelFL.WheelColli.radius * wheelFL.WheelColli.rpm;
            // Speed is read from the front wheel colliders only, whichever axle drives, and it
            // goes negative when the wheels spin backwards.
            float rpm_right = wheelFR.WheelColli.radius * wheelFR.WheelColli.rpm;

            // Radius times rpm times 2π gives metres per minute; times 60 gives metres per hour,
            // and dividing by 1000 gives km/h. Example: radius 0.4 and 300 rpm give
            // 2·3.142857·120·60 = 45257, then 45.26, which rounds to 45.
            speed_left = (2 * 3.142857f * rpm_left * 60);
            speed_right = (2 * 3.142857f * rpm_right * 60);

            speed_left = speed_left / 1000;
            speed_right = speed_right / 1000;

            speed_left = Mathf.Round(speed_left);
            speed_right = Mathf.Round(speed_right);

            // The two rounded front-wheel speeds are averaged, so 45 and 44 give 44.5.
            CurrentSpeed = ((speed_left + speed_right) / 2);

            //tilt car
            TiltCar();
        }

        /// <summary>
        /// yes update
        /// </summary>
        public void Update() {
            // StMove and the ending states are driven from here, so their checks use frame time
            // rather than physics time.
            states.Update();
        }
        #endregion Unity Event Calls

        #region private functions

        /// <summary>
        /// guns init
        /// </summary>
        private void GunsManager() {
            guns = transform.FindChild("Guns").GetComponent<GunManager>();
            // gAttach 0 means no gun; a value of n selects gun index n - 1.
            int gunAttach = PreferencesManager.instance.gAttach;
            if (gunAttach > 0) {
                guns.activeGun = gunAttach - 1;
                int maxAmmo = guns.currentGun.maxAmmo;
                // The ammo bonus is a fraction of the base value: maxAmmo 40 with iIncluded 0.25
                // becomes 40 + 10 = 50.
                maxAmmo += Mathf.RoundToInt(maxAmmo * PreferencesManager.instance.iIncluded);
                guns.currentGun.maxAmmo = maxAmmo;
                UIMain.instance.GunUIShow();
            } else {
                // With no gun selected, the gun UI is switched off.
                UIMain.instance.GuiUIActive = false;
            }
        }

        /// <summary>
        /// game over veiw
        /// </summary>
        private IEnumerator ShowGameOver() {
            // The game-over view waits one second after the ending state starts.
            yield return new WaitForSeconds(1f);
            UIMain.instance.OnGameOverView(true);
            UIMain.instance.GunUIHide();
        }

        #endregion private functions

        #region private functions

        /// <summary>
        /// rollback components
        /// </summary>
        private void TurnOffMe(bool hideCar = true) {
            // Each of these children is looked up by name every call, so the names must match the
            // hierarchy.
            transform.FindChild("FallOutUnder").GetComponent<FallOutUnder>().OnStop();
            // With hideCar false, as in the stuck ending, the body and wheel visuals stay visible
            // and the gun is parked with StackGun instead of being hidden.
            if (hideCar) {
                transform.FindChild("car").gameObject.SetActive(false);
            }
            transform.FindChild("Collider Friction").gameObject.SetActive(false);
            transform.FindChild("ColliderTop").gameObject.SetActive(false);
            transform.FindChild("ColliderBottom").gameObject.SetActive(false);
            transform.FindChild("Collider To Destroy").gameObject.SetActive(false);
            transform.FindChild("WheelColliders").gameObject.SetActive(false);
            if (hideCar) {
                transform.FindChild("WheelTransform").gameObject.SetActive(false);
            }
            if (guns) {
                if (hideCar) {
                    guns.HideGun();
                } else {
                    guns.StackGun();
                }
            }
            // Stops wheel updates in both FixedUpdate and StMove, then makes the body kinematic
            // and puts it to sleep so the wreck stays still.
            wheelsActive = false;
            rigidbody.isKinematic = true;
            rigidbody.Sleep();
        }

        /// <summary>
        /// tilt car
        /// </summary>
        private void TiltCar() {
            // Averages the four steer angles and scales them so that 12 degrees maps to 1.
            // Example: both fronts at 12 and both rears at 0 give 24 / 48 = 0.5, which becomes a
            // tilt of 0.5 × 7.5 = 3.75 degrees.
            float t = (wheelFL.WheelColli.steerAngle + wheelFR.WheelColli.steerAngle + wheelRL.WheelColli.steerAngle + wheelRR.WheelColli.steerAngle) / (4f * 12f);
            // Eases toward the target at a rate of six per second, so the tilt follows steering
            // changes gradually.
            currentAngleTilt = Mathf.Lerp(currentAngleTilt, t, Time.deltaTime * 6f);
            carMesh.localRotation = Quaternion.AngleAxis(currentAngleTilt * maxTiltCar, Vector3.forward);
            // The knifes copy the body's roll so they stay lined up with the tilted mesh.
            knifes.transform.localRotation = carMesh.localRotation;
        }

        #endregion private functions

        #region States function

        /// <summary>
        /// move state
        /// </summary>
        private IEnumerator<bool> StMove() {
            // The preference is read once when the move state begins; if it is false, Av3t is
            // called once, after 3 seconds spent in this state.
            bool isAv = PreferencesManager.instance.isAv3t;
            var liveTime = Time.time;
            while (true) {
                //is destroy from zombie
                if (colliDestroy.IsHit) {
                    // Checks run in a fixed priority order: a hit from a layer-10 object, then
                    // being stuck, then a trigger kill, then another kill. Each reading flag
                    // clears itself when read.
                    states.SetState(StDestroy);
                    break;
                }

                //is stack
                if (isStack) {
                    states.SetState(StStack);
                    break;
                }

                //is trigger kill
                if (states.GetMarkerBoolAndClean("trigger kill")) {
                    states.SetState(StKillTirgger);
                    break;
                }

                //is trigger kill
                if (states.GetMarkerBoolAndClean("kill something")) {
                    states.SetState(StKillMeSomething);
                    break;
                }

                //is friction
                if (colliDestroy.IsHitCrash) {
                    // A crash contact does not end the run; the object hit is pushed along the
                    // car's full velocity.
                    UnitBase ub = colliDestroy.CurrentHitCrashObject.GetComponent<UnitBase>();
                    if (ub) {
                        ub.OnHit(rigidbody.velocity, Bullet.Type.normal);
                    }
                }

                //is friction
                if (colliFriction.IsHitCrash) {
                    // A friction contact pushes the object away from the car's centre with 40% of
                    // the car's speed, so 20 units/s becomes a push of length 8.
                    UnitBase ub = colliFriction.CurrentHitCrashObject.GetComponent<UnitBase>();
                    if (ub != null) {
                        ub.OnHit((ub.transform.position - transform.position).normalized * (rigidbody.velocity.magnitude * 0.4f), Bullet.Type.normal);
                    }
                }

                //update input
                if (wheelsActive) {
                    // Wheel input is read only while the move state runs.
                    wheelFL.Update();
                    wheelFR.Update();
                    wheelRL.Update();
                    wheelRR.Update();
                }

                if (!isAv && (Time.time - liveTime >= 3)) {
                    SocialCenterManager.instance.Av3t();
                    isAv = true;
                }
                // Yields once per frame; the loop ends only through one of the breaks above after
                // a new state is set.
                yield return true;
            }
        }

        /// <summary>
        /// state where all die
        /// </summary>
        private IEnumerator<bool> StDestroy() {
            // CurrentHitObject is the layer-10 object that set IsHit; it takes a hit before the
            // car shuts down.
            UnitBase ub = colliDestroy.CurrentHitObject.GetComponent<UnitBase>();
            if (ub) {
                ub.OnHit(Bullet.Type.normal);
            }
            TurnOffMe();
            if (destroyShowPrefab) {
                Instantiate(destroyShowPrefab, transform.position, transform.rotation);
            }
            StartCoroutine(ShowGameOver());
            // Each ending state runs for exactly one frame before handing over to the final state.
            yield return true;
            states.SetState(StDestroyDefinitively);
        }

        /// <summary>
        /// me kilkll! trigger kill
        /// </summary>
        private IEnumerator<bool> StKillTirgger() {
            TurnOffMe();
            StartCoroutine(ShowGameOver());
            yield return true;
            states.SetState(StDestroyDefinitively);
        }

        /// <summary>
        /// me kilkll! trigger kill
        /// </summary>
        private IEnumerator<bool> StKillMeSomething() {
            TurnOffMe();
            if (destroyShowPrefab) {
                Instantiate(destroyShowPrefab, transform.position, transform.rotation);
            }
            StartCoroutine(ShowGameOver());
            yield return true;
            states.SetState(StDestroyDefinitively);
        }

        /// <summary>
        /// in stack state
        /// </summary>
        private IEnumerator<bool> StStack() {
            TurnOffMe(false);
            StartCoroutine(ShowGameOver());
            yield return true;
            states.SetState(StDestroyDefinitively);
        }

        /// <summary>
        /// destroy me definitively
        /// </summary>
        private IEnumerator<bool> StDestroyDefinitively() {
            // The chained weapon is cut loose once and the reference cleared, so the disconnect
            // cannot run twice.
            if (curshingBullet != null) {
                curshingBullet.OnDisconnect();
                curshingBullet = null;
            }
            // Runs once, when the final state begins.
            UIMain.instance.OnHitCountSave();
            // FixedUpdate keeps recomputing CurrentSpeed from the wheel colliders, so this loop
            // overwrites it with zero every frame.
            while (true) {
                CurrentSpeed = 0;
                yield return true;
            }
        }

        #endregion States function
    }
}
