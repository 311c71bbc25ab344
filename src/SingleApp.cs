/*
 * Two generic singleton bases: the first instance of T claims the static instance, and any later
 * copy destroys its GameObject. SingleDontDestroy also keeps the survivor across scene loads,
 * while SingleTemp does not. Subclasses that override Awake must call base.Awake to keep this
 * behaviour.
 */
using UnityEngine;

namespace Calretro.Game
{
	public class SingleDontDestroy<T> : MonoBehaviour where T : MonoBehaviour
	{
		public static T instance { get; private set; }

		public virtual void Awake()
		{
			// res is null when the object is not a T, and then it neither claims instance nor,
			// while instance is null, gets destroyed.
			T res = this as T;
			if (instance == null && res != null)
			{
				instance = res;
				DontDestroyOnLoad(gameObject);
			}
			else
			if (instance != res)
			{
				Destroy(gameObject);
			}
		}
	}

	public class SingleTemp<T> : MonoBehaviour where T : MonoBehaviour
	{
		public static T instance { get; private set; }

		public virtual void Awake()
		{
			T res = this as T;
			if (instance == null && res != null)
			{
				instance = res;
			}
			else
			if (instance != res)
			{
				Destroy(gameObject);
			}
		}
	}
}
