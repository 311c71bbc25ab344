/*
 * Placement settings for one prefab, edited in the inspector: how many copies to place, the
 * footprint size, rotation options and sprite scaling. GenerateRandomLocation produces a random
 * candidate footprint for PuttRandomly to test.
 */
using UnityEngine;
using System;

namespace Calretro.Game.PuttRandomly
{
	[Serializable]
	public struct PrefabPut
	{
		public static readonly Color COLOR_SIZE_MIN = new Color(0f, 0f, 1f, 0.15f);
		public static readonly Color COLOR_SIZE_MAX = new Color(0f, 0.5f, 1f, 0.05f);

		public GameObject unitPrefab;
		public int amount;
		public int amountMax;
		public Size sizeMin;
		public float putRotate;
		public bool randomRotate;
		public bool onlyNintyDegrees;
		public bool randomSpriteScale;
		public float spriteMin;
		public float spriteMax;

		public Rect GenerateRandomLocation(Size zone)
		{
			// The footprint is sizeMin.width by sizeMin.length, and setting center moves it;
			// because the centre can fall anywhere from 0 to the zone size, up to half the
			// footprint can hang past the zone edge.
			return new Rect(0, 0, sizeMin.width, sizeMin.length)
			{
				center = new Vector2(Utils.RandomRange(0f, zone.width), Utils.RandomRange(0f, zone.length))
			};
		}
	}
}
