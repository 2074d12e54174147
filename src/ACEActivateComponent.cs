/*
 * Inspector switch that enables or disables every MonoBehaviour of the type named in m_ClassName
 * under the app's root object. The change is applied at the moment the property is set.
 */
using UnityEngine;
using System;

/// <summary>
/// Turns on and off the desired component in all objects
/// </summary>

public class ACEActivateComponent : ACEMonoBehaviour
{
    [SerializeField]
    private string m_ClassName = string.Empty;

    private bool m_Active;
    #region Expose in inspector

    [ACEExposeProperty]
    public bool SetAllActive
    {
        get
        {
            return m_Active;
        }
        set
        {
            m_Active = value;

            // m_ClassName must be a name that Type.GetType can resolve.
            Type className = Type.GetType(m_ClassName);
            // This overload leaves out components on inactive objects, so those are not changed.
            Component[] components = ACEApp.Instance.CachedGameObject.GetComponentsInChildren(className);

            foreach (var component in components)
            {
                // Matching components that are not MonoBehaviours are left as they are.
                if (!(component is MonoBehaviour))
                {
                    continue;
                }

                (component as MonoBehaviour).enabled = m_Active;
            }
        }
    }

    #endregion
}
