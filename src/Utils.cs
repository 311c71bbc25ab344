/*
 * Random helpers on UnityEngine.Random. The int overload includes max, so RandomRange(0, n - 1)
 * picks any index of an n-element array; the float overload includes both ends as Unity's does.
 */
using UnityEngine;

namespace Calretro.Game
{
	public static class Utils
	{
		/// <summary>
		/// Whole number from min to max, both included: RandomRange(0, 4) gives 0, 1, 2, 3 or 4.
		/// </summary>
		public static int RandomRange(int min, int max)
		{
			return Random.Range(min, max + 1);
		}

		/// <summary>
		/// Number from min to max.
		/// </summary>
		public static float RandomRange(float min, float max)
		{
			return Random.Range(min, max);
		}
	}
}
