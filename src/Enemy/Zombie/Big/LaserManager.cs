/*
 * Fires two laser beams while showLaser is true and damages what they touch. A small state machine
 * run each Update moves from idle to start (clear hits, play sound) to on, then to end (stop
 * sound) and back to idle. Each beam runs from a laser child toward its point child. A raycast
 * finds the first collider, the line renderer is drawn to it, and the object is hit at most once
 * per firing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Calretro.Game.Enemy.Zombie.Big {

public class LaserManager : MonoBehaviour {
    private Transform leftPointA;
    private Transform leftPointB;

    private Transform rightPointA;
    private Transform rightPointB;

    private LineRenderer lineLeft;
    private LineRenderer lineRight;

    private States state;
    private AudioSource laserSound;

    /// <summary>
    /// Objects already hit during the current firing; emptied in StStart.
    /// </summary>
    private LinkedList<GameObject> hitList = new LinkedList<GameObject>();

    public float laserForce = 2.0f;
    public Calretro.Game.Car.Guns.Bullet.Type laserType = Calretro.Game.Car.Guns.Bullet.Type.laser;

    // properties
    public bool showLaser { get; set; }

    /// <summary>
    /// Looks the children up itself instead of using the fields set in Awake, then draws each beam
    /// direction as a 2-unit ray from its point child.
    /// </summary>
    public void OnDrawGizmos() {
        leftPointA = transform.FindChild("laserL");
        leftPointB = leftPointA.FindChild("point");

        rightPointA = transform.FindChild("laserR");
        rightPointB = rightPointA.FindChild("point");

        Gizmos.color = Color.white;
        Gizmos.DrawRay(leftPointB.position, (leftPointB.position - leftPointA.position).normalized * 2);
        Gizmos.DrawRay(rightPointB.position, (rightPointB.position - rightPointA.position).normalized * 2);
    }

    // called first
    public void Awake() {
        leftPointA = transform.FindChild("laserL");
        leftPointB = leftPointA.FindChild("point");
        lineLeft = leftPointB.GetComponent<LineRenderer>();

        rightPointA = transform.FindChild("laserR");
        rightPointB = rightPointA.FindChild("point");
        lineRight = rightPointB.GetComponent<LineRenderer>();

        lineLeft.enabled = false;
        lineRight.enabled = false;

        laserSound = GetComponent<AudioSource>();
    }

    // Use this for initialization
    public void Start() {
        state = new States(StIdle);
    }

    // Update is called once per frame
    public void Update() {
        state.Update();
    }

    /// <summary>
    /// Returns the first collider along the ray and writes its hit point; on a miss it returns null
    /// and leaves hitPosition unchanged.
    /// </summary>
    private GameObject LaserHit(Vector3 position, Vector3 direction, ref Vector3 hitPosition) {
        RaycastHit laserHit;

        if (Physics.Raycast(position, direction, out laserHit)) {
            hitPosition = laserHit.point;
            return laserHit.collider.gameObject;
        }

        return null;
    }

    private void HitUnit(GameObject gObject, Vector3 direction, float force) {
        // Only layers 9 and 13 react; anything else ends the beam without effect.
        if (gObject.layer == LayersManager.LAYER_INDEX_PLAYER || gObject.layer == LayersManager.LAYER_INDEX_ENVIRONMENT_CRASH) {
            var node = hitList.Find(gObject);
            
            // An object already in hitList is skipped, so a beam resting on a target for many
            // frames hits it once per firing.
            if (node == null || node.Value == null) {
                hitList.AddFirst(gObject);

                if (gObject.layer == LayersManager.LAYER_INDEX_ENVIRONMENT_CRASH) {
                    var u = gObject.GetComponent<UnitBase>();
                    u.OnHit(direction.normalized * force, laserType);
                } else if (gObject.layer == LayersManager.LAYER_INDEX_PLAYER) {
                    // Layer 9 objects are expected to have a Car on their parent.
                    var car = gObject.transform.parent.GetComponent<Car.Car>();

                    car.OnKillSomething();
                }
            }
        }
    }

    // states

    private IEnumerator<bool> StIdle() {
        while (true) {
            if (showLaser) {
                state.SetState(StStart);
                break;
            }

            yield return true;
        }
    }

    private IEnumerator<bool> StStart() {
        hitList.Clear();
        laserSound.Play();

        yield return true;
        state.SetState(StOn);
    }

    private IEnumerator<bool> StOn() {
        GameObject hitLeft = null;
        GameObject hitRight = null;
        Vector3 hitLeftPosition = Vector3.zero;
        Vector3 hitRightPosition = Vector3.zero;

        lineLeft.enabled = true;
        lineRight.enabled = true;

        while (true) {
            if (!showLaser) {
                state.SetState(StEnd);
                break;
            }

            // The direction is recomputed every frame from the A and B children, so the beams
            // follow any movement of those children. A beam that hits nothing keeps its previous
            // line positions.
            var leftDirection = (leftPointB.position - leftPointA.position).normalized;
            var rightDirection = (rightPointB.position - rightPointA.position).normalized;

            hitLeft = LaserHit(leftPointA.position, leftDirection, ref hitLeftPosition);
            hitRight = LaserHit(rightPointA.position, rightDirection, ref hitRightPosition);

            if (hitLeft != null) {
                lineLeft.SetPosition(0, leftPointA.position);
                lineLeft.SetPosition(1, hitLeftPosition);
                HitUnit(hitLeft, leftDirection, laserForce);
            }

            if (hitRight != null) {
                lineRight.SetPosition(0, rightPointA.position);
                lineRight.SetPosition(1, hitRightPosition);
                HitUnit(hitRight, rightDirection, laserForce);
            }

            yield return true;
        }

        // Reached after showLaser turns false and StEnd has been set.
        lineLeft.enabled = false;
        lineRight.enabled = false;
    }

    private IEnumerator<bool> StEnd() {
        // Stops the sound, then returns to idle on the following frame.
        laserSound.Stop();

        yield return true;
        state.SetState(StIdle);
    }
}
}
