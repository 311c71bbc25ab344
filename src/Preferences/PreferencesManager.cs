/*
 * A single persistent manager for saved progress: level unlocks, best scores, shop unlock flags,
 * equipped-item indices, a heatsink value and settings toggles, all kept in PlayerPrefs. Every
 * property reads or writes PlayerPrefs directly on each access, with no cached copy. Purchase
 * methods check or set a flag and then subtract the price through coinsCount. Awake keeps the
 * first instance alive across scene loads and destroys any later copy.
 */
using UnityEngine;
using Calretro.Game.UI.MenuMain.Start;
using Calretro.Game.UI.MenuMain.Shop;

namespace Calretro.Game.Preferences
{
	public class PreferencesManager : MonoBehaviour
	{
		public static PreferencesManager instance{ get;private set; }

		private static readonly string PREF_COINS_COUNT ="pref_coins_count";
		private static readonly string PREF_UNLOCK_LEVEL = "unlock_level_{0}";
		private static readonly string PREF_ALL_HIT_COUNT = "pref_all_hit_count";

		/// <summary>
		/// The first instance claims the static slot and survives scene changes; any later one
		/// destroys its whole GameObject.
		/// </summary>
		public void Awake()
		{
			if (instance == null)
			{
				instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else
				if(instance != this)
			{
				Destroy(gameObject);
			}
		}

		public int allHitCount
		{
			get 
			{
				return PlayerPrefs.GetInt(PREF_ALL_HIT_COUNT, 0);
			}
			set
			{
				PlayerPrefs.SetInt(PREF_ALL_HIT_COUNT, value);
			}
		}

		public int coinsCount
		{
			get 
			{
				return PlayerPrefs.GetInt(PREF_COINS_COUNT, 0);
			}
			set
			{
				PlayerPrefs.SetInt(PREF_COINS_COUNT, value);
			}
		}
		
		public bool IsCanUnlockLevel (UILevel l)
		{
			return coinsCount >= l.unlockCost;
		}
		
		public bool IsUnlockingLevel (UILevel l)
		{
			// The key is "unlock_level_" followed by the level's name; the default -1 means a
			// level never saved reads as locked, and only a stored 1 counts as unlocked.
			return PlayerPrefs.GetInt(string.Format(PREF_UNLOCK_LEVEL, l.name), -1) == 1;
		}

		/// <summary>
		/// Returns true without charging when the level is already unlocked; returns false and
		/// changes nothing when the cost check fails.
		/// </summary>
		public bool UnlockLevel(UILevel l)
		{
			if (IsUnlockingLevel(l))	return true;

			if (IsCanUnlockLevel(l))
			{
				coinsCount -= l.unlockCost;
				PlayerPrefs.SetInt(string.Format(PREF_UNLOCK_LEVEL, l.name), 1);
				return true;
			}
			return false;
		}

		public int GetBestCountInLevel (string name)
		{
			return PlayerPrefs.GetInt("best_count_" + name, 0);
		}
		
		public void SetBestCountInLevel (string name, int val)
		{
			// Overwrites without comparing, so callers must check the value against
			// GetBestCountInLevel themselves.
			PlayerPrefs.SetInt("best_count_" + name, val);
		}

		public bool IsUnlockG(UIGun g)
		{
			// The key is the runtime type name followed by the object name, so a UIGun named Gun1
			// uses "UIGunGun1"; a subclass instance gets a key of its own.
			return PlayerPrefs.GetInt(g.GetType().Name + g.name, 0) == 1;
		}

		public bool IsUnlockI(UIItem i)
		{
			return PlayerPrefs.GetInt(i.GetType().Name + i.name, 0) == 1;
		}

		public bool IsUnlockCursh(UICursh g)
		{
			return PlayerPrefs.GetInt(g.GetType().Name + g.name, 0) == 1;
		}

		public bool isUnlockHandBreak(UIHandBreak h)
		{
			return PlayerPrefs.GetInt(h.GetType().Name + h.name, 0) == 1;
		}

		public bool IsUnlockKnife(UIKnife k)
		{
			return PlayerPrefs.GetInt(k.GetType().Name + k.name, 0) == 1;
		}

		/// <summary>
		/// Unlike UnlockLevel, this performs no affordability check; the flag is written first, so
		/// a second call charges nothing.
		/// </summary>
		public void UnlocG(UIGun g)
		{
			if (!IsUnlockG(g))
			{
				PlayerPrefs.SetInt(g.GetType().Name + g.name, 1);
				coinsCount -= g.price;
			}
		}

		public void UnlockI(UIItem i)
		{
			if (!IsUnlockI(i))
			{
				PlayerPrefs.SetInt(i.GetType().Name + i.name, 1);
				coinsCount -= i.price;
			}
		}
		
		public void UnlockCursh(UICursh i)
		{
			if (!IsUnlockCursh(i))
			{
				PlayerPrefs.SetInt(i.GetType().Name + i.name, 1);
				coinsCount -= i.price;
			}
		}

		public void UnlockHandBreak(UIHandBreak i)
		{
			if (!isUnlockHandBreak(i))
			{
				PlayerPrefs.SetInt(i.GetType().Name + i.name, 1);
				coinsCount -= i.price;
			}
		}

		public void UnlockKnife(UIKnife k)
		{
			if (!IsUnlockKnife(k))
			{
				PlayerPrefs.SetInt(k.GetType().Name + k.name, 1);
				coinsCount -= k.price;
			}
		}

		public int gAttach
		{
			get
			{
				return PlayerPrefs.GetInt("g_attach", 0);
			}
			set
			{
				PlayerPrefs.SetInt("g_attach", value);
			}
		}

		public float iIncluded
		{
			get
			{
				return PlayerPrefs.GetFloat("i_included", 0);
			}
			set
			{
				// Assignment adds to the stored value instead of replacing it: with 1.5 stored,
				// iIncluded = 2 stores 3.5.
				PlayerPrefs.SetFloat("i_included", iIncluded + value);
			}
		}

		public int curshAttach
		{
			get
			{
				return PlayerPrefs.GetInt("cursh_attach", 0);
			}
			set
			{
				PlayerPrefs.SetInt("cursh_attach", value);
			}
		}

		public int handBreakAttach
		{
			get
			{
				return PlayerPrefs.GetInt("handBreak_attach", 0);
			}
			set
			{
				PlayerPrefs.SetInt("handBreak_attach", value);
			}
		}

		public int knifeAttach
		{
			get 
			{
				return PlayerPrefs.GetInt("knife_attach", 0);
			}
			set
			{
				PlayerPrefs.SetInt("knife_attach", value);
			}
		}

		public float Heatsink
		{
			get
			{
				// Defaults to 1 when never set.
				return PlayerPrefs.GetFloat("heatsink_count", 1f);
			}
		}

		public bool isUnlockHeadsink
		{
			get
			{
				// The 0.05 tolerance avoids an exact float comparison: it unlocks at 0.55 or
				// below, so the default 1 reads as locked and the 0.5 written by UnlockHeatsink
				// reads as unlocked.
				return Heatsink - 0.5f <= 0.05f;
			}
		}

		public void UnlockHeatsink(UIItemHeadsink hs)
		{
			if (!isUnlockHeadsink)
			{
				PlayerPrefs.SetFloat("heatsink_count", 0.5f);
				coinsCount -= hs.price;
			}
		}

		public bool soundsEnabled
		{
			get
			{
				// Defaults to 1, so sound is on until it is first turned off; shadow_light works
				// the same way, while the av flags default to off.
				return PlayerPrefs.GetInt("sound_enabled", 1) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("sound_enabled", value ? 1 : 0);
			}
		}

		public int curshBAttach
		{
			get
			{
				return PlayerPrefs.GetInt("curshB_attach", 0);
			}
			set
			{
				PlayerPrefs.SetInt("curshB_attach", value);
			}
		}

		public bool isAv100z
		{
			get
			{
				return PlayerPrefs.GetInt("av100z", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("av100z", value ? 1 : 0);
			}
		}

		public bool isAv3t
		{
			get 
			{
				return PlayerPrefs.GetInt("av3t", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("av3t", value ? 1 : 0);
			}
		}

		public bool isAv100c
		{
			get 
			{
				return PlayerPrefs.GetInt("av100c", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("av100c", value ? 1 : 0);
			}
		}

		public bool isAv500z
		{
			get
			{
				return PlayerPrefs.GetInt("av500z", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("av500z", value ? 1 : 0);
			}
		}

		public bool isAv300c
		{
			get 
			{
				return PlayerPrefs.GetInt("av300c", 0) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("av300c", value ? 1 : 0);
			}
		}

		public bool isShadowLight
		{
			get 
			{
				return PlayerPrefs.GetInt("shadow_light", 1) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("shadow_light", value ? 1 : 0);
			}
		}
	}
}
