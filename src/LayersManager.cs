/*
 * Layer indices, bit masks and names for the project's physics layers, plus GetLayerMask, which
 * turns a list of layer names into one combined mask. Each group lists the layers in the same
 * order, so a layer's index, mask and name are the three entries at matching positions.
 * GetLayerMask links the groups by mapping each name to its mask.
 */
namespace Calretro.Game
{
    using UnityEngine;
    
    public class LayersManager
    {
		public const int LAYER_INDEX_DEFAULT = 0;
        public const int LAYER_INDEX_ENEMY = 8;
        public const int LAYER_INDEX_PLAYER = 9;
        public const int LAYER_INDEX_ENVIRONMENT_STATIC = 10;
        public const int LAYER_INDEX_RAG = 11;
        public const int LAYER_INDEX_WHEELS = 12;
		public const int LAYER_INDEX_ENVIRONMENT_CRASH = 13;
		public const int LAYER_INDEX_ENVIRONMENT_EMIT = 14;
		public const int LAYER_INDEX_GIFT = 15;
		public const int LAYER_INDEX_NO_ZOMBIE_AREA = 16;
		public const int LAYER_INDEX_NO_WALK = 17;
		public const int LAYER_INDEX_DESTROYER = 18;
		public const int LAYER_INDEX_CHAIN = 19;

		public static readonly int LAYER_MASK_DEFAULT = 1;
		/// <summary>
		/// From here on each mask equals 1 &lt;&lt; its index: Enemy 8 gives 256 and Chain 19 gives
		/// 524288, so changing an index above means changing its mask here too.
		/// </summary>
		public static readonly int LAYER_MASK_ENEMY = 256;
		public static readonly int LAYER_MASK_PLAYER = 512;
		public static readonly int LAYER_MASK_ENVIRONMENT_STATIC = 1024;
		public static readonly int LAYER_MASK_RAG = 2048;
		public static readonly int LAYER_MASK_WHEELS = 4096;
		public static readonly int LAYER_MASK_ENVIRONMENT_CRASH = 8192;
		public static readonly int LAYER_MASK_ENVIRONMENT_EMIT = 16384;
		public static readonly int LAYER_MASK_GIFT = 32768;
		public static readonly int LAYER_MASK_NO_ZOMBIE_AREA = 65536;
		public static readonly int LAYER_MASK_NO_WALK = 131072;
		public static readonly int LAYER_MASK_DESTROYER = 262144;
		public static readonly int LAYER_MASK_CHAIN = 524288;

		/// <summary>
		/// These strings are compared by exact, case-sensitive equality in GetLayerMask, so "enemy"
		/// would not match "Enemy".
		/// </summary>
		public static readonly string LAYER_NAME_DEFAULT = "Default";
        public static readonly string LAYER_NAME_ENEMY = "Enemy";
        public static readonly string LAYER_NAME_PLAYER = "Player";
        public static readonly string LAYER_NAME_ENVIRONMENT_STATIC = "Environment_Static";
        public static readonly string LAYER_NAME_RAG = "Rag";
        public static readonly string LAYER_NAME_WHEELS = "Wheels";
		public static readonly string LAYER_NAME_ENVIRONMENT_CRASH = "Environment_Crash";
		public static readonly string LAYER_NAME_ENVIRONMENT_EMIT = "Environment_Emit";
		public static readonly string LAYER_NAME_GIFT = "Gift";
		public static readonly string LAYER_NAME_NO_ZOMBIE_AREA = "No_Zombie_Area";
		public static readonly string LAYER_NAME_NO_WALK = "No_Walk";
		public static readonly string LAYER_NAME_DESTROYER = "Destroyer";
		public static readonly string LAYER_NAME_CHAIN = "Chain";

		/// <summary>
		/// ORs together the mask of every recognised name. Duplicates add nothing because OR is
		/// idempotent, an empty array returns 0, and a null array throws on args.Length. For
		/// example {"Enemy", "Player"} gives 256 | 512 = 768.
		/// </summary>
		public static int GetLayerMask(string[] args)
		{
			int result = 0;
			for(int i = 0 ; i < args.Length ; i++)
			{
				if (args[i] == LAYER_NAME_ENEMY)
				{
					result |= LAYER_MASK_ENEMY;
				}
				else
				if (args[i] == LAYER_NAME_PLAYER)
				{
					result |= LAYER_MASK_PLAYER;
				}
				else
				if (args[i] == LAYER_NAME_ENVIRONMENT_STATIC)
				{
					result |= LAYER_MASK_ENVIRONMENT_STATIC;
				}
				else
				if (args[i] == LAYER_NAME_RAG)
				{
					result |= LAYER_MASK_RAG;
				}
				else
				if (args[i] == LAYER_NAME_WHEELS)
				{
					result |= LAYER_MASK_WHEELS;
				}
				else
				if (args[i] == LAYER_NAME_ENVIRONMENT_CRASH)
				{
					result |= LAYER_MASK_ENVIRONMENT_CRASH;
				}
				else
				if (args[i] == LAYER_NAME_ENVIRONMENT_EMIT)
				{
					result |= LAYER_MASK_ENVIRONMENT_EMIT;
				}
				else
				if (args[i] == LAYER_NAME_GIFT)
				{
					result |= LAYER_MASK_GIFT;
				}
				else
				if (args[i] == LAYER_NAME_NO_ZOMBIE_AREA)
				{
					result |= LAYER_MASK_NO_ZOMBIE_AREA;
				}
				else
				if (args[i] == LAYER_NAME_NO_WALK)
				{
					result |= LAYER_MASK_NO_WALK;
				}
				else
				if (args[i] == LAYER_NAME_DESTROYER)
				{
					result |= LAYER_MASK_DESTROYER;
				}
				else
				if (args[i] == LAYER_NAME_CHAIN)
				{
					result |= LAYER_MASK_CHAIN;
				}
				else
				if (args[i] == LAYER_NAME_DEFAULT)
				{
					// Default is tested last and adds bit 1.
					result |= LAYER_MASK_DEFAULT;
				}
				else
				{
					// An unknown name is only logged, not thrown, so the caller still gets a mask
					// built from the remaining valid names.
					Debug.LogError(string.Format("layer name [{0}] does not exist", args[i]));
				}
			}
			return result;
		}
    }
}
