/*
 * Treats the children of this transform as the guns. Setting activeGun shows that gun and hides
 * the others, and currentGun is the one shown, or null before any is set. When the run ends the
 * car calls HideGun if the car is hidden, or StackGun if it stays in view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calretro.Game.Car.Guns
{
    public class GunManager : MonoBehaviour
    {
        private List<Gun> guns = new List<Gun>();

        /// <summary>
        /// The active gun, or null when none is.
        /// </summary>
        public Gun currentGun { get; private set; }

        /// <summary>
        /// Index of the child gun to show; the others are turned off.
        /// </summary>
        public int activeGun
        {
            set
            {
                for (int i = 0; i < guns.Count; i++)
                {
                    guns[i].gameObject.SetActive(i == value);
                }
                currentGun = guns[value];
            }
        }

        public void Awake()
        {
            // Kept in hierarchy order, which activeGun counts in.
            foreach (Transform t in transform)
            {
                guns.Add(t.GetComponent<Gun>());
            }
        }

        /// <summary>
        /// The car is hidden: the guns are hidden with it.
        /// </summary>
        public void HideGun()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The car stays in view: the guns stay and stop firing.
        /// </summary>
        public void StackGun()
        {
            foreach (Gun g in guns)
            {
                g.enabled = false;
            }
        }
    }
}
