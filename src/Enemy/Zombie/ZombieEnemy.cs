/*
 * Base of the zombies that DeplayZombie spawns. Every Update steps the subclass's state machine,
 * when one is set, and then walks the root at currentSpeed along the flat, unit-length Direction.
 * It answers the questions the states ask: IsHitMe (the car touched it, cleared when read),
 * IsNearCar (the living car within eyeRadius on the ground) and isObstacle (a No_Walk object
 * between it and the car). CalculateCountHitCoin, run on the car, pays the coins for a kill by how
 * far the doll flew.
 */
using UnityEngine;
using System.Collections;
using Calretro.Game.Car.Guns;
using Calretro.Game.Preferences;

namespace Calretro.Game.Enemy.Zombie
{
	public class ZombieEnemy : UnitBase
	{
		/// <summary>
		/// Scales the car's speed into the power a rammed zombie's doll flies with.
		/// </summary>
		public const float FORCE_HIT_NORMAL_VAL_CAR = 0.5f;

		/// <summary>
		/// Scales a bullet's force into the power the doll flies with: a bullet's 0.5 gives 3.
		/// </summary>
		public const float FORCE_HIT_NORMAL_VAL_CANNON = 6f;

		/// <summary>
		/// The spawner, told by OnZombieHasDeath when this zombie dies.
		/// </summary>
		public GameObject whoCallToLive;

		public float eyeRadius = 10f;
		public float moveSpeed = 3f;
		public float animSpeedIdle = 1f;
		public float animSpeedWalk = 1f;

		/// <summary>
		/// What one kill adds to the hit count.
		/// </summary>
		public int hitCountValue = 1;

		protected States states;
		protected Transform tme;
		protected float currentSpeed;

		private Vector3 direction = Vector3.forward;
		private bool isHitMe;

		/// <summary>
		/// Heading on the ground plane; a set value is flattened and normalised.
		/// </summary>
		protected Vector3 Direction
		{
			get
			{
				return direction;
			}
			set
			{
				value.y = 0;
				direction = value.normalized;
			}
		}

		/// <summary>
		/// The player's car.
		/// </summary>
		protected Car.Car Guy
		{
			get
			{
				return Car.Car.instance;
			}
		}

		/// <summary>
		/// The car touched this zombie; reading clears it, so each contact is seen once.
		/// </summary>
		protected bool IsHitMe
		{
			get
			{
				var r = isHitMe;
				isHitMe = false;
				return r;
			}
		}

		protected bool IsNearCar
		{
			get
			{
				if(Guy == null || Guy.IsDie)
				{
					return false;
				}
				Vector3 v = Guy.transform.position - tme.position;
				v.y = 0;
				return v.magnitude <= eyeRadius;
			}
		}

		protected bool isObstacle
		{
			get
			{
				Vector3 v = Guy.transform.position - tme.position;
				return Physics.Raycast(tme.position, v, v.magnitude, LayersManager.LAYER_MASK_NO_WALK);
			}
		}

		public override void Awake()
		{
			base.Awake();
			tme = transform;
		}

		public void Update()
		{
			if(states)
			{
				states.Update();
			}
			tme.position += Direction * (currentSpeed * Time.deltaTime);
		}

		public void OnTriggerEnter(Collider other)
		{
			if(other.gameObject.layer == LayersManager.LAYER_INDEX_PLAYER)
			{
				isHitMe = true;
			}
		}

		/// <summary>
		/// Picks a random heading, makes it the Direction and returns it as a rotation.
		/// </summary>
		public virtual Quaternion MakeRandomRotation()
		{
			Quaternion q = Quaternion.AngleAxis(Utils.RandomRange(0f, 360f), Vector3.up);
			Direction = q * Vector3.forward;
			return q;
		}

		/// <summary>
		/// After time seconds, adds this kill's coins: 1, plus 1 for each whole unit the doll moved
		/// on the ground plane meanwhile.
		/// </summary>
		protected IEnumerator CalculateCountHitCoin(Transform doll, float time)
		{
			Vector3 start = doll.position;
			yield return new WaitForSeconds(time);
			Vector3 moved = doll.position - start;
			moved.y = 0;
			PreferencesManager.instance.coinsCount += 1 + Mathf.FloorToInt(moved.magnitude);
		}
	}

	/// <summary>
	/// A hit recorded by OnHit until the zombie's state machine handles it.
	/// </summary>
	public class GunHit
	{
		public readonly Vector3 direction;
		public readonly float force;
		public readonly int power;
		public readonly Bullet.Type type;

		public GunHit(Vector3 direction, float force, int power, Bullet.Type type)
		{
			this.direction = direction;
			this.force = force;
			this.power = power;
			this.type = type;
		}
	}
}
