/*
 * Makes this object's UITable lay itself out again whenever a UITable nested below it repositions.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UITable))]
public class ACEUITableListenToChildTables : MonoBehaviour
{
    public UITable m_Table;

    void OnChildReposition()
    {
        if (m_Table)
        {
            m_Table.Reposition();
        }
    }

    void OnDestroy()
    {
        UITable[] tables = this.GetComponentsInChildren<UITable>();
        foreach (UITable t in tables)
        {
            t.onReposition -= OnChildReposition;
        }
    }

    void Awake()
    {
        m_Table = GetComponent<UITable>();
    }

    /// <summary>
    /// The table on this same object is skipped, so its own reposition does not call back into
    /// itself.
    /// </summary>
    void Start()
    {
        UITable[] tables = this.GetComponentsInChildren<UITable>();
        foreach (UITable t in tables)
        {
            if (t.gameObject != this.gameObject)
            {
                t.onReposition += OnChildReposition;
            }
        }
    }
}
