/*
 * Keeps its game object on one layer, stored as both an index and a name. The Layer and LayerName
 * setters validate the input, update both fields together and apply the layer at once. During
 * play, LateUpdate puts the stored index back each frame if something else changed the layer. In
 * the editor, it re-resolves the index from the name, so the name decides.
 */
using UnityEngine;

/// <summary>
/// Forces a specific layer onto a game object
/// </summary>
[ExecuteInEditMode]
public class ACEForceLayer : ACEMonoBehaviour
{
    /// <summary>
    /// This index is kept in step with m_LayerName. During play, the index is what gets enforced,
    /// not the name.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private int m_Layer;

    [SerializeField]
    private string m_LayerName = "Default";

    public int Layer
    {
        get
        {
            return (m_Layer);
        }

        set
        {
            if (value < 0)
            {
                Debug.LogError("Invalid layerMask '" + value + "'!", CachedGameObject);
                return;
            }

            m_Layer = value;
            m_LayerName = LayerMask.LayerToName(value);

            CachedGameObject.layer = m_Layer;
        }
    }

    public string LayerName
    {
        get
        {
            return (m_LayerName);
        }

        set
        {
            // NameToLayer returns -1 for an unknown name, so such names are refused and both
            // fields stay unchanged.
            int newLayer = LayerMask.NameToLayer(value);
            if (newLayer < 0)
            {
                Debug.LogError("Invalid layerMask '" + value + "'!", CachedGameObject);
                return;
            }

            m_Layer = newLayer;
            m_LayerName = value;

            CachedGameObject.layer = m_Layer;
        }
    }    

    private void Start()
    {
        if (string.IsNullOrEmpty(m_LayerName))
        {
            Debug.LogError("Invalid layer (" + m_LayerName + ")! Disabling...", CachedGameObject);
            enabled = false;
            return;
        }
        
        CachedGameObject.layer = LayerMask.NameToLayer(m_LayerName);
    }

    private void LateUpdate()
    {
        if (Application.isPlaying)
        {
            if (CachedGameObject.layer != m_Layer)
            {
                CachedGameObject.layer = m_Layer;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(m_LayerName))
            {
                return;
            }
            
            // An unknown name resolves to -1, so the stored index and the object's layer are left
            // as they were.
            int index = LayerMask.NameToLayer(m_LayerName);
            if (index >= 0)
            {
                m_Layer = index;
                CachedGameObject.layer = index;
            }
        }
    }
}
