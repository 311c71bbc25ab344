/*
 * Runs a weapon body dragged behind the car on a chain of joints. On every physics step it finds
 * enemies and environment inside a sphere around its collider and hits them with force taken from
 * its own speed. Awake walks the joints from this body to record the chain links and the last
 * joint, and sets a break length of 1.5 times the starting chain length. LateUpdate cuts the chain
 * once it stretches past that length; the car also calls OnDisconnect when the run ends. ShowFx
 * then plays the break effects and later hides the whole chain.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;
using System;

namespace Calretro.Game.Car.CrushBullet {
    public class CurshingBullet : MonoBehaviour {

        //radious
        private static readonly float COLLISION_HIT_RADIUS = 1.8f;

        //multiper hit force on zombie
        private static readonly float HIT_FORCE_MULTIPLER = 0.015f;

        //ration broken
        private static readonly float BROKEN_CHAIN_RATIO = 1.5f;


        /// <summary>
        /// after disconnect show fx
        /// </summary>
        public float showFxTime = 2.0f;

        /// <summary>
        /// for draw
        /// </summary>
        private float colliRadius = 0;

        /// <summary>
        /// for draw
        /// </summary>
        private Vector3 colliPosition;

        /// <summary>
        /// rigid bady
        /// </summary>
        private Rigidbody body;

        /// <summary>
        /// hit power
        /// </summary>
        public int power = 1;

        /// <summary>
        /// distance joints
        /// </summary>
        private float firstDistanceChain = 0.0f;

        /// <summary>
        /// distance info posiion is not a good solution
        /// </summary>
        private LinkedList<Transform> distanceChain = new LinkedList<Transform>();

        /// <summary>
        /// last joints
        /// </summary>
        private Joint lastJoint = null;

        /// <summary>
        /// for draw in inspector
        /// </summary>
        public void OnDrawGizmos() {
            // For drawing, a capsule uses half its height as the radius, as Awake does for hits; a
            // sphere uses its own radius.
            SphereCollider colisph = GetComponent<Collider>() as SphereCollider;
            if (colisph != null) {
                colliRadius = colisph.radius;
                colliPosition = colisph.center;
            } else {
                CapsuleCollider colicap = GetComponent<Collider>() as CapsuleCollider;
                if (colicap != null) {
                    colliRadius = colicap.height * 0.5f;
                    colliPosition = colicap.center;
                }
            }
            Gizmos.color = Color.red;
            // The drawn radius is scaled by 1.8, the same factor that FixedUpdate uses for its hit
            // sphere.
            Gizmos.DrawWireSphere(transform.position + colliPosition, (colliRadius * COLLISION_HIT_RADIUS));
        }

        /// <summary>
        /// get collider data
        /// </summary>
        public void Awake() {
            SphereCollider colisph = GetComponent<Collider>() as SphereCollider;
            if (colisph != null) {
                colliRadius = colisph.radius;
                colliPosition = colisph.center;
            } else {
                CapsuleCollider colicap = GetComponent<Collider>() as CapsuleCollider;
                if (colicap != null) {
                    // For hits, a capsule uses half its height as the radius: height 2 gives
                    // radius 1 and a hit sphere of radius 1.8.
                    colliRadius = colicap.height * 0.5f;
                    colliPosition = colicap.center;
                }
            }
            // Cached once here; FixedUpdate and LateUpdate read and write it every step.
            body = rigidbody;

            //register joints
            distanceChain.AddLast(this.transform);
            // The walk starts with this body's own Joint and follows each connectedBody to that
            // body's Joint, adding each link to the list. lastJoint ends as the last joint that
            // had a connected body. After the walk, the chain length times 1.5 becomes the break
            // length: links of 1, 1 and 1 give 3, so the chain breaks past 4.5.
            Joint currentJoint = this.GetComponent<Joint>();
            while (currentJoint != null) {
                if (currentJoint.connectedBody != null) {
                    distanceChain.AddLast(currentJoint.connectedBody.transform);
                    lastJoint = currentJoint;
                    currentJoint = currentJoint.connectedBody.GetComponent<Joint>();
                } else {
                    // The walk stops at a joint with no connected body, or earlier at a body that
                    // has no Joint.
                    break;
                }
            }

            //distance
            firstDistanceChain = chainDistance * BROKEN_CHAIN_RATIO;
        }

        /// <summary>
        /// preregister
        /// </summary>
        public void Start() {
            var car = GameObject.FindWithTag("Player");
            // With no object tagged Player, the weapon works but is never disconnected by the car.
            if (car != null)
                car.GetComponent<Car>().OnCurshingBullet(this);
        }

        /// <summary>
        /// hit objects around
        /// </summary>
        public void FixedUpdate() {
            //zombie update before move car
            Vector3 thisPosition = body.position;
            // The hit strength is the body's own speed; the direction is flattened to a unit
            // vector and then given a fixed upward lift of 0.15.
            Vector3 velocityForCore = body.velocity;
            float hitForce = velocityForCore.magnitude;
            velocityForCore = velocityForCore.normalized;
            velocityForCore.y = 0.15f;

            //impulse
            Collider[] objs = Physics.OverlapSphere(thisPosition + colliPosition, colliRadius * COLLISION_HIT_RADIUS, LayersManager.LAYER_MASK_ENEMY | LayersManager.LAYER_MASK_ENVIRONMENT_CRASH | LayersManager.LAYER_MASK_ENVIRONMENT_STATIC);

            // Colliders on layers 8 and 13 must carry a UnitBase, because only the other layers
            // check for null.
            if (objs != null && objs.Length > 0) {
                int currentLayer = 0;
                for (int i = 0, count = objs.Length; i < count; i++) {
                    currentLayer = objs[i].gameObject.layer;
                    if (currentLayer == LayersManager.LAYER_INDEX_ENEMY) {
                        // Layer 8 gets the direction, a force of speed × 0.015 and the weapon's
                        // power: at 20 units/s the force is 0.3.
                        objs[i].GetComponent<UnitBase>().OnHit(velocityForCore, hitForce * HIT_FORCE_MULTIPLER, power, Guns.Bullet.Type.normal);
                    } else
                    if (currentLayer == LayersManager.LAYER_INDEX_ENVIRONMENT_CRASH) {
                        // Layer 13 gets a vector of the direction times half the speed: at 20
                        // units/s its horizontal length is 10.
                        objs[i].GetComponent<UnitBase>().OnHit(velocityForCore * (hitForce * 0.5f), Guns.Bullet.Type.normal);
                    } else {
                        UnitBase ub = objs[i].GetComponent<UnitBase>();
                        if (ub != null) {
                            ub.OnHit(Guns.Bullet.Type.normal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// calculate distance chains
        /// </summary>
        public void LateUpdate() {
            // Reapplies the velocity that ShowFx captured, one frame after the joints were freed.
            if (lastSpeed != null) {
                body.velocity = lastSpeed.Value;
                lastSpeed = null;
            }
            // There is no chain to measure before Awake finds one, or after the break or
            // OnDisconnect clears it.
            if (lastJoint == null) {
                return;
            }
            float distance = chainDistance;
            // Past the break length, the last joint lets go, once, and the break effects start.
            if (distance > firstDistanceChain) {
                lastJoint.connectedBody = null;
                lastJoint = null;
                StartCoroutine(ShowFx());
                return;
            }
        }

        /// <summary>
        /// last speed
        /// </summary>
        private Vector3? lastSpeed = null;

        /// <summary>
        /// return current distance chain
        /// </summary>
        private float chainDistance {
            get {
                float c = 0.0f;
                // Sums the distances between neighbouring links; the first pass measures the first
                // link against itself and adds nothing.
                var currentTransform = distanceChain.First.Value;
                foreach (var t in distanceChain) {
                    c += Vector3.Distance(currentTransform.position, t.position);
                    currentTransform = t;
                }
                return c;
            }
        }

        /// <summary>
        /// event disconnect
        /// </summary>
        public void OnDisconnect() {
            // Clearing lastJoint stops LateUpdate from measuring the chain afterwards.
            lastJoint = null;
            StartCoroutine(ShowFx());
        }

        /// <summary>
        /// show fx
        /// </summary>
        private IEnumerator ShowFx() {
            // ShowFx runs up to its first yield as soon as it starts, so the velocity is captured
            // before any joint lets go.
            lastSpeed = rigidbody.velocity;

            // Every link shows its "fx_broken" child, hides its "chain" child and frees its joint,
            // if those exist.
            foreach (var t in distanceChain) {
                var fx = t.FindChild("fx_broken");
                if (fx != null) {
                    fx.gameObject.SetActive(true);
                }
                var chain = t.FindChild("chain");
                if (chain != null) {
                    chain.gameObject.SetActive(false);
                }
                var joint = t.GetComponent<Joint>();
                if (joint != null) {
                    joint.connectedBody = null;
                }
            }
            // This body's own Joint is removed, so nothing holds the weapon any more.
            Destroy(this.GetComponent<Joint>());

            // After showFxTime seconds every other link is deactivated first, then this object
            // itself.
            yield return new WaitForSeconds(showFxTime);
            foreach (var t in distanceChain) {
                if (t != this.transform) {
                    t.gameObject.SetActive(false);
                }
            }
            this.gameObject.SetActive(false);
        }

    }
}
