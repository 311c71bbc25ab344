/*
 * Base of everything that takes hits: the car, the roadside obstacles and the zombies. The three
 * hit handlers do nothing here, so a subclass overrides only the ones it reacts to and the other
 * calls pass silently. Subclasses that override Awake call base.Awake first.
 */
using Calretro.Game.Car.Guns;
using UnityEngine;

namespace Calretro.Game
{
	public class UnitBase : MonoBehaviour
	{
		public virtual void Awake()
		{
		}

		/// <summary>
		/// A hit with no force, such as the car crashing into the object.
		/// </summary>
		public virtual void OnHit(Bullet.Type type)
		{
		}

		/// <summary>
		/// A hit whose direction and strength are one vector.
		/// </summary>
		public virtual void OnHit(Vector3 force, Bullet.Type type)
		{
		}

		/// <summary>
		/// A hit from a bullet or a weapon, with the weapon's power.
		/// </summary>
		public virtual void OnHit(Vector3 direction, float force, int power, Bullet.Type type)
		{
		}
	}
}
