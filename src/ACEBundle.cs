using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ACEBundle is a dictionary that can hold objects with keys.
/// We use it to manage controllers and send data between controllers on navigation.
/// DO NOT USE THIS AS A NORMAL DICTIONARY; since it doesn't delegate everything from it's source (e.g. no Remove/Clear- methods)!
/// </summary>
public class ACEBundle : IEnumerable
{
    Dictionary<string, object> m_Bundle = new Dictionary<string,object>();

    /// <summary>
    /// Add an object with a key.
    /// </summary>
    /// <param name="key">Key to access the value later (from caller & receiver).</param>
    /// <param name="value">The value</param>
    public void Add(string key, object value)
    {
        if (value == null)
        {
            Debug.LogError(typeof(ACEBundle).Name + ": Value is null!");
            return;
        }

        if (!m_Bundle.ContainsKey(key))
        {
            m_Bundle.Add(key, value);
        }
        else
        {
            Debug.LogError(typeof(ACEBundle).Name + ": Already contains key '" + key + "' (with value: " + value + ")");
        }
    }

    /// <summary>
    /// Check if dictionary contains a key.
    /// </summary>
    /// <param name="key">The key/identifier of the value</param>
    /// <returns>True if key existed</returns>
    public bool ContainsKey(string key)
    {
        return m_Bundle.ContainsKey(key);
    }

    /// <summary>
    /// Check if dictionary contains value with a specific type under key identifier.
    /// </summary>
    /// <param name="key">The key/identifier of the object</param>
    /// <typeparam name="T">The expected type of the value</typeparam>
    /// <returns>True if key existed & their value was of the correct type, otherwise false</returns>
    public bool ContainsKey<T>(string key)
    {
        if (m_Bundle.ContainsKey(key))
        {
            if (m_Bundle[key].GetType() == typeof(T))
            {
                return true;
            }
            Debug.LogWarning("Tried to check for value with key '" + key + "', but expected type '" + typeof(T).Name + "' when it was '" + m_Bundle[key].GetType().Name + "'!");
        }
        return false;
    }

    /// <summary>
    /// Enumerate the key/value pairs of the bundle.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return m_Bundle.GetEnumerator();
    }

    /// <summary>
    /// Get an object with a specific type from the bundle.
    /// </summary>
    /// <typeparam name="T">The type of the value from the bundle.</typeparam>
    /// <param name="key">The key to find the value in the bundle.</param>
    /// <returns>If item is found and has the specified type, otherwise null</returns>
    public T get<T>(string key)
    {
        object value = null;
        if (m_Bundle.TryGetValue(key, out value))
        {
            if (value.GetType() == typeof(T) || value.GetType().IsSubclassOf(typeof(T)))
            {
                return (T)value;
            }
            else
            {
                Debug.LogError(typeof(ACEBundle).Name + ": The value for key '" + key + "' is not of type '" + typeof(T).Name + "'!");
                return default(T);
            }
        }
        Debug.LogWarning(typeof(ACEBundle).Name + ": No value found for key '" + key + "'!");
        return default(T);
    }
}
