/*
 * A generic MonoBehaviour singleton. It finds the first object of type T in the scene on first
 * access, caches it, and clears the cache when that object is destroyed.
 */
using UnityEngine;

public class TASingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;

	public static T Instance
	{
		get
		{
			if( instance == null )
			{
				// FindObjectOfType runs only while the cache is empty. It returns null when no
				// such object is loaded.
				instance = (T)FindObjectOfType( typeof( T ) );
			}
			return instance;
		}
	}

	protected virtual void Start()
	{
		// Touching Instance in Start fills the cache early.
		var test = TASingleton<T>.Instance;
	}

	protected virtual void OnDestroy()
	{
		// Only the cached object clears the cache, so destroying a second copy leaves it in place.
		if( instance == this )
		{
			instance = null;
		}
	}
}
