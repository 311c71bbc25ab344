/*
 * At start, turns hard shadows on for this object's light when the shadow preference is set, and
 * turns them off otherwise.
 */
using Calretro.Game.Preferences;
using UnityEngine;

namespace Calretro.Game.MyCamera {
	public class LightShadow : MonoBehaviour {

		/// <summary>
		/// preregister
		/// </summary>
		public void Start() {
			GetComponent<Light>().shadows = PreferencesManager.instance.isShadowLight ? LightShadows.Hard : LightShadows.None;
		}
	}
}
