/*
 * Instantiates each prefab in pref at a different child transform chosen at random. Awake collects
 * the children as candidate points, and Start places one copy per prefab, removes each used point
 * so none is reused, then sets isArrangeDone. There must be at least as many children as prefabs,
 * since an empty point list yields a null point.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Calretro.Game.SimplePlacer
{
	public class SimplePlacer : MonoBehaviour
	{
		public GameObject[] pref;

		public float firstRotation;
		public bool randomRotation;
		public bool randomNinetyDegree;

		private static readonly Color POINT_COLOR = new Color(1f, 0f, 1f, 0.55f);
		private static readonly float POINT_RADIUS = 0.5f;

		public bool isArrangeDone { get; private set; }
		private LinkedList<Transform> unitPoints = new LinkedList<Transform>();
		private LinkedList<LocationUnit> units = new LinkedList<LocationUnit>();

		private float RandomRotation
		{
			get
			{
				float rot = firstRotation;
				if (randomRotation)
				{
					if(randomNinetyDegree)
					{
						// Quarter-turn mode adds whole 90-degree steps on top of firstRotation.
						rot += 90f * Utils.RandomRange(0, 4);
					}
					else
					{
						// Free mode replaces firstRotation entirely with an angle between -180 and
						// 180.
						rot = Mathf.Lerp(-180f, 180f, Utils.RandomRange(0f, 1f));
					}
				}
				return rot;
			}

		}

		public void OnDrawGizmos()
		{
			Gizmos.color = POINT_COLOR;
			for(int i = 0, c = transform.childCount;i<c;i++)
			{
				Gizmos.DrawSphere(transform.GetChild(i).position, POINT_RADIUS);
			}
		}

		public void Awake()
		{
			isArrangeDone = false;
			foreach(Transform tr in transform)
			{
				unitPoints.AddLast(tr);
			}
		}

		public void Start()
		{
			for(int i = 0; i < pref.Length; i++)
			{
				units.AddLast(RandomUnit(pref[i]));
			}
			isArrangeDone = true;
		}

		/// <summary>
		/// Walks the list to position i and removes that point; an i past the end returns the last
		/// point, and an empty list returns null.
		/// </summary>
		Transform GetUnitPoint(int i)
		{
			int curr = 0;
			Transform resTr = null;

			foreach(Transform tr in unitPoints)
			{
				resTr = tr;
				if (i == curr)
				{
					break;
				}
				curr++;
			}

			unitPoints.Remove(resTr);

			return resTr;
		}
		
		LocationUnit RandomUnit(GameObject p)
		{
			Transform tr = GetUnitPoint(Utils.RandomRange(0, unitPoints.Count - 1));
			return new LocationUnit(GameObject.Instantiate(p, tr.position, Quaternion.AngleAxis(RandomRotation, Vector3.up)) as GameObject, tr);
		}
	}
}
