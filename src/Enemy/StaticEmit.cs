/*
 * Stores an emit name and a disable offset time, two seconds by default.
 */
using UnityEngine;

namespace Calretro.Game.Enemy {
public class StaticEmit : MonoBehaviour {

    public string emitName;
    public float disableOffsetTime = 2.0f;
}
}
