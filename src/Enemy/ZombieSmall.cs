/*
 * Drives a small zombie through a coroutine state machine that polls its triggers once per frame.
 * The machine starts in StCreate, which sets up idle/walk blending and then hands over to StIdle.
 * Idle and walking states check three triggers each frame, in priority order: being rammed
 * (IsHitMe), a gun hit that OnHit recorded, and nearness to the car. Each hit state spawns the
 * doll prefab that matches the cause, then StDie notifies whoCallToLive, reports hitCountValue to
 * the UI and destroys the object. OnEnable rebuilds the machine, so a re-enabled zombie restarts
 * from StCreate.
 */
using UnityEngine;
using System.Collections.Generic;
using Calretro.Game.Car;
using Calretro.Game.Car.Guns;
using Calretro.Game.UI;

namespace Calretro.Game.Enemy
{
	namespace Zombie
	{
		public class ZombieSmall : ZombieEnemy
		{
			public GameObject dieDoll;
			public GameObject exploDoll;
			public GameObject cutDoll;
			public GameObject fireDoll;
			public float dollLiveTime = 5;

			protected Transform sprite;
			protected Animation anims;
			
			private readonly static string ANIMATION_IDLE = "zom_mini_idle";
			private readonly static string ANIMATION_MOVE = "zom_mini_walk";

			protected float angleToCar
			{
				get
				{
					Vector3 carPos = Guy.transform.position;
					Vector3 zomPos = tme.position;
					Vector3 v = carPos - zomPos;
					v.y = 0;
					v = v.normalized;
					// The angle is signed by the dot product with the sprite's right axis. A car
					// on one side of the sprite gives a positive value and the other side a
					// negative one, and the value shrinks toward zero as the car lines up ahead or
					// behind.
					return Vector3.Angle(Direction, v) * Vector3.Dot(sprite.rotation * Vector3.right, v);
				}
			}

			public virtual void OnDrawGizmos()
			{
				Gizmos.color = Color.red;
				Gizmos.DrawWireSphere(transform.position, eyeRadius);
			}
			
			public override void OnHit(Vector3 direction, float force, int power, Bullet.Type type)
			{
				// OnHit only records the hit; the reaction happens the next time StIdle or
				// StGotoTheCar polls the marker. Before OnEnable has built states, hits are
				// dropped.
				if(states)
				{
					states.SetMarkerBool("gun hit", true);
					states.SetStorage("gun hit", new GunHit(direction, force, power, type));
				}
			}

			public override void Awake()
			{
				base.Awake();
				// All facing is applied to this child rather than the root, and the Animation
				// component is read from it too.
				sprite = transform.FindChild("sprite");
				sprite.localRotation = Quaternion.identity;
				anims = sprite.animation;
			}

			public void OnEnable()
			{
				states = new States(StCreate);
				currentSpeed = 0;
			}
			
			public override Quaternion MakeRandomRotation()
			{
				Quaternion q = base.MakeRandomRotation();
				// Keeps the visible sprite matching the random rotation chosen by the base class.
				sprite.localRotation = q;
				
				return q;
			}
			
			protected void ShowDieDoll(Vector3 hitDir, float hitPower = 1)
			{
				if(dieDoll == null) {
					return;
				}
				
				Vector3 zomPos = tme.position;
				zomPos.y = 0;
				hitDir.y = 0;

				// The upward bias uses the unscaled power. Example: power 10 at a 50° hit angle
				// gives a backward speed of 4 × 0.98–1.2, plus an upward 6.
				Vector3 biasY = Vector3.up * (hitPower * 0.6f);

				float hitAngle = Mathf.Abs(Vector3.Angle(-Direction, hitDir));
				if(hitAngle < 30)
				{
					hitPower *= 1f;
				}
				else if(hitAngle < 65)
				{
					hitPower *= 0.4f;
				}
				else if(hitAngle < 95)
				{
					hitPower *= 0.2f;
				}
				else
				{
					hitPower *= 0.05f;
				}

				Vector3 dir = -Direction * (hitPower * Utils.RandomRange(0.98f, 1.2f));

				// The prefab needs a child named Bone_torso with a rigidbody, because the launch
				// velocity is set on that bone.
				var go = (GameObject)Instantiate(dieDoll, zomPos, sprite.rotation);
				Transform t = go.transform.FindChild("Bone_torso");
				t.rigidbody.velocity = dir + biasY;

				Destroy(go, dollLiveTime);
				
				GameObject carGO = GameObject.FindWithTag("Player");
				if(carGO != null)
				{
					// The coroutine runs on the player's car so it keeps going after this zombie
					// is destroyed in StDie. With the default lifetime of 5, the extra argument is
					// 1.
					carGO.GetComponent<Car.Car>().StartCoroutine(CalculateCountHitCoin(t, dollLiveTime * 0.2f));
				}
			}
			
			protected void ShowExploDoll()
			{
				if(exploDoll == null) {
					return;
				}
				
				Vector3 zomPos = tme.position;
				zomPos.y = 0;
				var go = (GameObject)Instantiate(exploDoll, zomPos, sprite.rotation);
				
				Destroy(go, dollLiveTime);
				
				GameObject carGO = GameObject.FindWithTag("Player");
				if(carGO != null)
				{
					// These dolls get a smaller factor, 0.1, so the argument is 0.5 with the
					// default lifetime.
					carGO.GetComponent<Car.Car>().StartCoroutine(CalculateCountHitCoin(go.transform, dollLiveTime * 0.1f));
				}
			}
			
			protected void ShowCutDoll()
			{
				if(cutDoll == null) {
					return;
				}
				
				Vector3 zomPos = tme.position;
				zomPos.y = 0;
				var go = (GameObject)Instantiate(cutDoll, zomPos, sprite.rotation);
				
				Destroy(go, dollLiveTime);
				
				GameObject carGO = GameObject.FindWithTag("Player");
				if(carGO != null)
				{
					carGO.GetComponent<Car.Car>().StartCoroutine(CalculateCountHitCoin(go.transform, dollLiveTime * 0.1f));
				}
			}
			
			protected void ShowFireDoll()
			{
				if(fireDoll == null) {
					return;
				}
				
				Vector3 zomPos = tme.position;
				zomPos.y = 0;
				var go = (GameObject)Instantiate(fireDoll, zomPos, sprite.rotation);
				
				Destroy(go, dollLiveTime);
				
				GameObject carGO = GameObject.FindWithTag("Player");
				if(carGO != null)
				{
					carGO.GetComponent<Car.Car>().StartCoroutine(CalculateCountHitCoin(go.transform, dollLiveTime * 0.1f));
				}
			}
			
			protected void LookToCar()
			{
				Vector3 carPos = Guy.transform.position;
				carPos.y = 0;
				// Points Direction at the car's ground position, which ShowDieDoll later uses to
				// aim the doll.
				Direction = carPos - tme.position;
				sprite.LookAt(carPos);
			}

			protected virtual IEnumerator<bool> StCreate()
			{
				AnimationState idle = anims[ANIMATION_IDLE];
				AnimationState walk = anims[ANIMATION_MOVE];
				
				idle.blendMode = AnimationBlendMode.Blend;
				idle.speed = animSpeedIdle;
				idle.weight = 0.5f;
				
				walk.blendMode = AnimationBlendMode.Blend;
				walk.speed = animSpeedWalk;
				walk.weight = 0.5f;
				
				// The single yield lets the animation setup finish before StIdle takes over on the
				// next step.
				yield return true;
				states.SetState(StIdle);
			}
			
			protected virtual IEnumerator<bool> StIdle()
			{
				currentSpeed = 0;
				anims.CrossFade(ANIMATION_IDLE, 0.5f);

				while(true)
				{
					// A ram is checked before a gun hit, so a frame with both counts as a ram.
					if(IsHitMe)
					{
						states.SetState(StHitMe);
						break;
					}

					if(states.GetMarkerBoolAndClean("gun hit"))
					{
						states.SetState(StGunHit);
						break;
					}

					if(IsNearCar && ! isObstacle)
					{
						states.SetState(StGotoTheCar);
						break;
					}

					LookToCar();
					currentSpeed = 0;
					yield return true;
				}
			}

			protected virtual IEnumerator<bool> StGotoTheCar()
			{
				// One random factor scales both movement and walk animation speed, so the steps
				// match the motion. For example, 1.1 makes both 10% faster.
				float random = Utils.RandomRange(0.75f, 1.25f);
				currentSpeed = moveSpeed * random;
				anims[ANIMATION_MOVE].speed = animSpeedWalk * random;
				anims.CrossFade(ANIMATION_MOVE, 0.5f);
				// Grace period in seconds out of range before the zombie returns to idle; it is
				// reset to 2 whenever the car is near again.
				float timeNearCar = 2f;

				while(true)
				{
					if(IsHitMe)
					{
						states.SetState(StHitMe);
						break;
					}
					
					if(states.GetMarkerBoolAndClean("gun hit"))
					{
						states.SetState(StGunHit);
						break;
					}
					
					if(Guy == null || Guy.IsDie || isObstacle)
					{
						states.SetState(StIdle);
						break;
					}
					
					if(! IsNearCar)
					{
						timeNearCar -= Time.deltaTime;
						if(timeNearCar <= 0)
						{
							states.SetState(StIdle);
							break;
						}
					}
					else
					{
						timeNearCar = 2;
					}

					LookToCar();
					yield return true;
				}
			}

			protected virtual IEnumerator<bool> StHitMe()
			{
				currentSpeed = 0;
				Guy.OnZombieHit();
				// The doll is pushed along the car's forward axis, with power proportional to the
				// car's speed.
				ShowDieDoll(Guy.transform.rotation * Vector3.forward, Guy.rigidbody.velocity.magnitude * FORCE_HIT_NORMAL_VAL_CAR);
				yield return true;

				states.SetState(StDie);
			}

			protected virtual IEnumerator<bool> StGunHit()
			{
				currentSpeed = 0;

				GunHit gunHit = states.GetStorageAndClean("gun hit") as GunHit;
				// Setting Direction opposite the bullet makes -Direction equal the bullet's
				// direction. ShowDieDoll then measures an angle near 0 and keeps full power.
				Direction = -gunHit.direction;

				// A bullet type with no case spawns no doll, but the zombie still dies.
				switch(gunHit.type)
				{
				case Bullet.Type.normal:
					ShowDieDoll(gunHit.direction, gunHit.force * FORCE_HIT_NORMAL_VAL_CANNON);
					break;
				case Bullet.Type.explo:
					ShowExploDoll();
					break;
				case Bullet.Type.knife:
					ShowCutDoll();
					break;
				case Bullet.Type.fire:
					ShowFireDoll();
					break;
				}

				yield return true;
				states.SetState(StDie);
			}

			protected virtual IEnumerator<bool> StDie()
			{
				if(whoCallToLive != null)
				{
					whoCallToLive.SendMessage("OnZombieHasDeath", this, SendMessageOptions.DontRequireReceiver);
					// Clearing the reference means the death message is sent at most once.
					whoCallToLive = null;
				}

				UIMain.instance.OnHitCount(hitCountValue);
				Destroy(gameObject);
				// Keeps yielding until Unity removes the object at the end of the frame.
				while(true)
				{
					yield return true;
				}
			}
		}
	}
}
