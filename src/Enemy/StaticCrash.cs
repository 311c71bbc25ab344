/*
 * Breaks a roadside obstacle into debris on its first hit, then hides it. Both hit overloads
 * disable the collider and sprite child and start a coroutine. The coroutine throws each rigidbody
 * under the crash child along the hit force, then deactivates the object after
 * showDestructionTime.
 */
using UnityEngine;
using System.Collections;
using Calretro.Game.Car.Guns;

namespace Calretro.Game.Enemy {
public class StaticCrash : UnitBase {
    private GameObject sprite;
    private Transform crashElements;

    public float showDestructionTime = 5.0f;

    public override void OnHit(Vector3 force, Bullet.Type type) {
        // A disabled collider marks the obstacle as already crashed, so later hits do nothing.
        if (collider.enabled) {
            collider.enabled = false;
            sprite.SetActive(false);
            StartCoroutine(ShowCrash(force));
        }
    }

    public override void OnHit(Vector3 direction, float force, int power, Bullet.Type type) {
        if (collider.enabled) {
            collider.enabled = false;
            sprite.SetActive(false);
            StartCoroutine(ShowCrash(direction * force));
        }
    }

    // Use this for initialization
    public void Start() {
        sprite = transform.FindChild("sprite").gameObject;
        crashElements = transform.FindChild("crash");
    }

    IEnumerator ShowCrash(Vector3 force) {
        var direction = force.normalized;
        var speed = force.magnitude;

        crashElements.gameObject.SetActive(true);
        foreach (Transform t in crashElements) {
            if (t.rigidbody) {
                // Speed varies within ±40% of the force magnitude, plus up to 2.5 upward: a force
                // of 10 gives 6 to 14 along its direction.
                t.rigidbody.velocity = direction * (speed + Mathf.Lerp(-speed * 0.4f, speed * 0.4f, Random.value)) + Vector3.up * (Random.value * 2.5f);
            }
        }

        yield return new WaitForSeconds(showDestructionTime);
        gameObject.SetActive(false);
    }
}
}
