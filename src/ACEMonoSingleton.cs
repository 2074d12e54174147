/*
 * Generic base for MonoBehaviour singletons. The first read of Instance finds the object of type T
 * in the scene; when there is none, it creates a GameObject named by GetObjectName with T on it.
 * Later reads return that same object until it is destroyed. A derived class passes itself as T.
 */
using UnityEngine;

public abstract class ACEMonoSingleton<T> : ACEMonoBehaviour where T : ACEMonoSingleton<T>
{
	private static T m_Instance;

	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = (T)FindObjectOfType(typeof(T));

				if (m_Instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					m_Instance = go.AddComponent<T>();
					go.name = m_Instance.GetObjectName();
				}
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// Name of the GameObject that is created when no instance is in the scene.
	/// </summary>
	protected virtual string GetObjectName()
	{
		return "_" + typeof(T).Name;
	}
}
