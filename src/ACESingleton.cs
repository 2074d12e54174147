/*
 * Generic base for singletons that are not MonoBehaviours. The first read of Instance builds the
 * derived type with its parameterless constructor under a lock and then calls OnInstantiate once.
 * Later reads return that same object. A derived class passes itself as T. Calling
 * DummyInstantiate through Instance forces creation at a chosen moment.
 */
using System;
using UnityEngine;

/// <summary>
/// Base class for all general purpose (non inherited from MonoBehaviour) singeltons.
/// </summary>

[Serializable]
public abstract class ACESingleton<T> where T : ACESingleton<T>, new()
{
    /// <summary>
    /// Static fields of a generic class are separate for each closed type, so every T gets its own
    /// lock and instance.
    /// </summary>
    private static object m_Lock = new object();
    /// <summary>
    /// Volatile, so a thread that skips the lock on the outer null check reads the stored reference
    /// and not a cached one.
    /// </summary>
    private static volatile T m_Instance = null;

    /// <summary>
    /// Direct return of the instance without any checks!!
    /// <remarks>The downside is that the property does not check if the instance is ready, meaning it can return null!</remarks>
    /// </summary>
    public static T Instance
    {
        get
        {
            // check instance for null to skip lock if it's there
            if (m_Instance == null)
            {
                lock (m_Lock)
                {
                    // check if still null because it could have been assigned while were waiting
                    if (m_Instance == null)
                    {
                        // Instantiate singleton
                        m_Instance = new T();
                        // This runs after the reference is stored, so an override that reads
                        // Instance gets this object back instead of starting a second creation.
                        m_Instance.OnInstantiate();
                    }
                }
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~ACESingleton()
    {
    }

    /// <summary>
    /// Ensures the singleton is instantiated.
    /// </summary>
    public void DummyInstantiate()
    {
        // Does nothing, is only needed to guarantee creation of the live-cycle object(s).
    }

    /// <summary>
    /// Called when instantiation is done (at the end of the constructor!)
    /// <remark>Singleton is being created at the time when correct class methods are unusable.</remark>
    /// <remark>It is better to use this "Live-Cycle" method to do some operations after instantiation is done.</remark>
    /// </summary>
    protected virtual void OnInstantiate()
    {
    }

    /// <summary>
    /// Called when currently instantiated instance should be replaced by another, null-ed and deleted by the OS garbage collector (later on...).
    /// </summary>
    protected virtual void OnDisembody()
    {
    }
}
