/*
 * Plays the sprite child's animation when hit, unless it is already playing, so repeated hits
 * don't restart it.
 */
using UnityEngine;

namespace Calretro.Game.Enemy {
public class StaticShake : UnitBase {
    private Animation anim;

    // Use this for initialization
    public void Start () {
        anim = transform.FindChild("sprite").animation;
    }

    public override void OnHit(Calretro.Game.Car.Guns.Bullet.Type type) {
        if (!anim.isPlaying) {
            anim.Play();
        }
    }
}
}
