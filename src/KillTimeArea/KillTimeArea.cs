/*
 * An airborne hazard that chases the Player-tagged car and bombs it, run as a chain of
 * coroutine-style states held in state and advanced once per frame from Update. It starts in
 * StMoveToCar, closes in until the car is within half of areaRay, then follows slowly in
 * StWaitForTrhorws for timeToThrow seconds. It falls back to chasing if the car dies or gets more
 * than 1.5 × areaRay away. Otherwise StDelay shows a marker, StThrowBombs starts one ThrowBomb
 * coroutine per bomb, waits until throwCount reaches zero, and the cycle restarts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Calretro.Game.KillTimeArea
{
	public class KillTimeArea : MonoBehaviour 
	{
		/// <summary>
		/// Horizontal offset from the hazard to the car, with y zeroed so the hazard never climbs
		/// or sinks; its length serves as the distance, and it is also used directly as a velocity,
		/// so the approach speed grows with the distance.
		/// </summary>
		private Vector3 carDirection
		{
			get 
			{ 
				var offset = carTransform.position - tme.position;
				offset.y = 0;
				return offset;
			}
		}
		/// <summary>
		/// width is the height above the hazard where bombs appear, area is the x/z size of the
		/// drop rectangle, and count is the number of bombs per volley.
		/// </summary>
		[Serializable]
		public class BombArea
		{
			public float width;
			public Vector2 area;
			public GameObject bomb;
			public int count;
		}
		public GameObject showUnitDown;
		public BombArea bombUnit;

		public float areaRay = 10;
		public float timeToThrow = 2;
		public float showTime = 5;
		public float dumpTime = 2;
		public float delayThrowTime = 1f;

		private Transform tme;
		private Transform carTransform;
		private Car.Car car;
		private States state;

		/// <summary>
		/// Number of ThrowBomb coroutines still pending; StThrowBombs stays put until this drops to
		/// zero.
		/// </summary>
		private int throwCount;

		public void OnDrawGizmos()
		{
			var pos = transform.position;
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(pos, areaRay);
			if (bombUnit != null)
			{
				var height = new Vector3(pos.x, pos.y + bombUnit.width, pos.z);
				Gizmos.color = Color.blue;
				Gizmos.DrawLine(pos, height);
				Gizmos.DrawSphere(height, 0.2f);
				Gizmos.DrawWireCube(height, new Vector3(bombUnit.area.x, 0, bombUnit.area.y));
			}
		}

		public void Start()
		{
			tme = transform;
			carTransform = GameObject.FindWithTag("Player").transform;
			car = carTransform.GetComponent<Car.Car>();
			state = new States(StMoveToCar);
		}

		public void Update()
		{
			state.Update();
		}

		IEnumerator ThrowBomb()
		{
			// Each bomb waits a random time within ±50% of dumpTime, so a volley is spread out:
			// dumpTime 2 gives 1 to 3 seconds.
			float time = Utils.RandomRange(dumpTime - dumpTime * 0.5f, dumpTime + dumpTime * 0.5f);
			yield return new WaitForSeconds(time);
			// Half-extents of the drop area: area (4, 6) gives x offsets in -2..2 and z offsets in
			// -3..3, matching the wire cube drawn in OnDrawGizmos.
			Vector3 area = (Vector3)bombUnit.area * 0.5f;
			var height = new Vector3(tme.position.x, tme.position.y + bombUnit.width, tme.position.z);
			var randomPos = new Vector3(Utils.RandomRange(-area.x, area.x), 0, Utils.RandomRange(-area.y, area.y));
			Instantiate(bombUnit.bomb, height + randomPos, Quaternion.identity);
			// Decremented only after the bomb exists, so the volley counts as finished once every
			// bomb has been dropped.
			throwCount--;
		}

		IEnumerator<bool> StMoveToCar()
		{
			Vector3 direction = Vector3.zero;
			while (true)
			{
				// While the car is dead, direction keeps its last value, so the hazard keeps
				// drifting the same way.
				if (car.IsDie == false)
				{
					direction = carDirection;
					// Entry at half of areaRay and exit at 1.5 × areaRay leave a gap between the
					// two, so the state does not flip every frame: with areaRay 10 it starts
					// waiting under 5 and resumes chasing past 15.
					if (direction.magnitude < areaRay * 0.5f)
					{
						state.SetState(StWaitForTrhorws);
						break;
					}
				}
				tme.Translate(direction * Time.deltaTime);
				yield return true;
			}
		}

		IEnumerator<bool> StWaitForTrhorws()
		{
			// Deadline fixed once on entry, so leaving and coming back restarts the full
			// timeToThrow.
			float time = Time.time + timeToThrow;
			while (true)
			{
				if (car.IsDie)
				{
					state.SetState(StMoveToCar);
					break;
				}
				var direction = carDirection;
				if (direction.magnitude > areaRay * 1.5f)
				{
					state.SetState(StMoveToCar);
					break;
				}
				if (Time.time > time)
				{
					state.SetState(StDelay);
					break;
				}
				tme.Translate(direction * Time.deltaTime * 0.35f);
				yield return true;
			}
		}

		IEnumerator<bool> StDelay()
		{
			var pointer = Instantiate(showUnitDown, tme.position, Quaternion.identity);
			Destroy(pointer, showTime);
			float time = Time.time + delayThrowTime;
			// do-while yields at least one frame even when delayThrowTime is zero.
			do
			{
				yield return true;
			}while(Time.time < time);
			state.SetState(StThrowBombs);
		}

		IEnumerator<bool> StThrowBombs()
		{
			if (bombUnit != null)
			{
				// Set before any coroutine starts, so the wait loop below cannot see zero early;
				// with count 0 or no bombUnit the loop ends after one frame.
				throwCount = bombUnit.count;
				for(int i = 0 ; i < bombUnit.count ; i++)
				{
					StartCoroutine(ThrowBomb());
				}
			}
			do
			{
				yield return true;
			}while (throwCount > 0);
			state.SetState(StMoveToCar);
		}
	}
}
