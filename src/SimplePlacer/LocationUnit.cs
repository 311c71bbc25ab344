/*
 * Pairs a prefab instance created by SimplePlacer with the child point transform it was placed at.
 */
using UnityEngine;

namespace Calretro.Game.SimplePlacer
{
	internal class LocationUnit
	{
		public LocationUnit(GameObject g, Transform l)
		{
			Unit = g;
			Position = l;
		}

		public GameObject Unit { get; private set; }
		public Transform Position { get; private set; }
	}
}
