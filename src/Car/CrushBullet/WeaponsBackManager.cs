/*
 * Treats the children of this transform as the selectable rear weapons and, at start, activates
 * the one picked in the preferences.
 */
using Calretro.Game.Preferences;
using System.Collections.Generic;
using UnityEngine;

namespace Calretro.Game.Car.CrushBullet {
	public class WeaponsBackManager : MonoBehaviour {

		//hide all weapons
		private List<GameObject> weapons = new List<GameObject>();

		/// <summary>
		/// regensert
		/// </summary>
		public void Awake() {
			// The list keeps the children's hierarchy order, which the preference index counts in.
			foreach (Transform t in this.transform) {
				weapons.Add(t.gameObject);
			}
		}

		/// <summary>
		/// preregister
		/// </summary>
		public void Start() {
			// curshAttach 0 means no weapon; a value of n activates child n - 1, so it must not
			// exceed the number of children.
			var index = PreferencesManager.instance.curshAttach - 1;
			if (index >= 0) {
				weapons[index].SetActive(true);
			}
		}
	}
}
