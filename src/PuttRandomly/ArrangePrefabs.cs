/*
 * Places one prop: it turns a footprint rectangle given in area-local coordinates into a world
 * position relative to the area's centre, picks a rotation, instantiates the prefab there, and can
 * randomly scale its "sprite" child.
 */
using UnityEngine;

namespace Calretro.Game.PuttRandomly
{
	internal class ArrangePrefabs
	{
		public ArrangePrefabs (PrefabPut pp, Rect r, Vector3 areaPosition, Size areaSize)
		{
			Location = r;
			// Rect coordinates run from 0 to the area size, so half the size is subtracted to
			// centre them on areaPosition: area at (10, 0, 10) sized 20×30 with rect centre (5,
			// 25) gives (5, 0, 20).
			WorldPosition = areaPosition + (new Vector3(r.center.x, 0, r.center.y) - (Vector3)areaSize * 0.5f);
			float angleRotate = pp.putRotate;
			if (pp.randomRotate)
			{
				if (pp.onlyNintyDegrees)
				{
					// Truncating to int picks a whole number of quarter turns to add to putRotate.
					angleRotate += 90f * (int)Utils.RandomRange(0f, 4f);
				}
				else
				{
					// Adds anywhere from 0 to 360 degrees on top of putRotate.
					angleRotate += Utils.RandomRange(0f, 180f) * 2f;
				}
			}
			Prefab = GameObject.Instantiate(pp.unitPrefab, WorldPosition, Quaternion.AngleAxis(angleRotate, Vector3.up)) as GameObject;
			if (pp.randomSpriteScale)
			{
				Transform sprite = Prefab.transform.FindChild("sprite");
				if (sprite)
				{
					sprite.localScale = Vector3.one * Utils.RandomRange(pp.spriteMin, pp.spriteMax);
				}
			}
		}

		public Rect Location { get; private set; }
		public GameObject Prefab { get; private set; }
		public Vector3 WorldPosition { get; private set; }
	}
}
