/*
 * Copies each public instance property value from another object into this one, using reflection.
 * When the short type names differ, it logs an error and copies nothing.
 */
using UnityEngine;
using System.Reflection;

/// <summary>
/// Base object for all data types 
/// </summary>

public class ACEObject 
{
    public void SetData(ACEObject data)
    {
        // Only the short type name is compared, and the loop below pairs the two property arrays
        // index by index.
        if(GetType().Name != data.GetType().Name)
        {
            Debug.LogError(string.Format("Can't set data for object ({0}), not of same type as passed data ({1})!", GetType().Name, data.GetType().Name));
            return;
        }

        PropertyInfo[] properties = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
        PropertyInfo[] dataProperties = data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

        for(int i = 0; i < dataProperties.Length; i++)
        {
            // Computed properties have no setter and are skipped
            if(properties[i].CanWrite)
                properties[i].SetValue(this, dataProperties[i].GetValue(data, null), null);
        }
    }
}
