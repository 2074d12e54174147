/*
 * Lets a top-bar item be moved under another transform while it remembers the parent it started
 * under. After each move, every child widget is told its parent changed so NGUI can recompute the
 * widget's panel.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class ACEUITopBarItem : ACEMonoBehaviour
{
    UIWidget[] m_Widgets;
    UIWidget m_Widget;

    public Transform RealParent
    {
        get;
        private set;
    }

    UIWidget[] Widgets
    {
        get
        {
            if (m_Widgets == null)
            {
                // Only children active when first read are collected, and the list is never
                // refreshed.
                m_Widgets = this.CachedGameObject.GetComponentsInChildren<UIWidget>();
            }
            return m_Widgets;
        }
    }

    public UIWidget Widget
    {
        get
        {
            if (m_Widget == null)
            {
                m_Widget = this.CachedGameObject.GetComponent<UIWidget>();
            }
            return m_Widget;
        }
    }

    public void SetParent(Transform newParent)
    {
        // Only the first parent is recorded, so later moves keep RealParent pointing at where the
        // item began.
        if (RealParent == null)
        {
            this.RealParent = this.transform.parent;
        }

        this.transform.parent = newParent;

        foreach (var widget in this.Widgets)
        {
            widget.ParentHasChanged();
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        this.RealParent = this.transform.parent;
    }
}
