/*
 * Scatters prefabs over a rectangle centred on this transform without letting their footprints
 * overlap. Start runs Arrange once and then sets isArrangeDone, which other code can poll. Arrange
 * picks a count for each PrefabPut, tries random footprints from GenerateRandomLocation, rejects
 * any that overlap footprints already in arrange, and instantiates the first free one through
 * ArrangePrefabs. Gizmos draw the area and every placed footprint.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Calretro.Game.PuttRandomly
{
	public class PuttRandomly : MonoBehaviour
	{

		public bool isArrangeDone{ get; private set; }
		public Size size;
		public PrefabPut[] prefabs;

		/// <summary>
		/// Holds placements from every prefab entry, so entries also avoid each other; each attempt
		/// scans the whole list.
		/// </summary>
		LinkedList<ArrangePrefabs> arrange = new LinkedList<ArrangePrefabs>();

		private static readonly Color COLOR_AREA = new Color(1f, 0f, 0f, 0.25f);
		private static readonly Color COLOR_ARRANGE = new Color(0f, 0f, 1f, 0.35f);
		private static readonly Vector3 OFFSET_POS = new Vector3(0f, 0.25f, 0f);

		public void OnDrawGizmos()
		{
			Gizmos.color = COLOR_AREA;
			Gizmos.DrawCube(transform.position + OFFSET_POS, (Vector3)size);

			Gizmos.color = COLOR_ARRANGE;
			var enm = arrange.GetEnumerator();
			while(enm.MoveNext())
			{
				var a = enm.Current;
				Gizmos.DrawCube(a.WorldPosition + OFFSET_POS, new Vector3(a.Location.width, 0, a.Location.height));
			}
		}

		public void Awake()
		{
			isArrangeDone = false;
		}

		public void Start()
		{
			Arrange();
			isArrangeDone = true;
		}

		public void Arrange()
		{
			Rect r;
			bool overlaps;
			PrefabPut prefabPut;
			ArrangePrefabs arrPref;
			IEnumerator<ArrangePrefabs> enm;

			int amountToPut;

			for(int i = 0, cnt = prefabs.Length; i < cnt; i++)
			{
				prefabPut = prefabs[i];
				// Copy count falls between amount and amountMax, as returned by Utils.RandomRange.
				amountToPut = Utils.RandomRange(prefabPut.amount, prefabPut.amountMax);

				for (int ii = 0; ii < amountToPut; ii++)
				{
					// After 15 overlapping attempts the copy is dropped, so a crowded area can end
					// up with fewer copies than amountToPut.
					for (int iii = 0; iii < 15; iii++ )
					{
						r = prefabPut.GenerateRandomLocation(size);
						overlaps = false;

						enm = arrange.GetEnumerator();
						while(enm.MoveNext())
						{
							arrPref = enm.Current;
							if (arrPref.Location.Overlaps(r))
							{
								overlaps = true;
								break;
							}
						}

						if (overlaps == false)
						{
							arrange.AddLast(new ArrangePrefabs(prefabPut, r, transform.position, size));
							break;
						}
					}
				}
			}
		}
	}

	[Serializable]
	public struct Size
	{
		public float width;
		public float length;

		/// <summary>
		/// Height becomes 0, which makes the gizmo cube a flat rectangle.
		/// </summary>
		public static explicit operator Vector3(Size s)
		{
			return new Vector3(s.width, 0f, s.length);
		}
	}
}
