/*
 * Binds one table cell's NGUI widget, collider, button and drag handlers to the layout and
 * selection data that a table or grid hands it. The owner places the cell with SetParent and
 * SetRect, gives it data through CellItem, which subclasses render in SetupCell, and pushes a
 * shared ACECellState through SetState. SetState compares the new selection with the one it last
 * showed and calls OnCellSelected only when a cell turns selected. Clicks reach subscribers
 * through the onCellClicked event, and SetDragEnabled hands the cell's drag handlers to a
 * different scroll view.
 */
using System;
using ACE.UI;
using UnityEngine;
using ACE.Extensions.Unity;

namespace ACE.UI
{
    /// <summary>
    /// Per-cell data kept by the owning table: where the cell sits, and whether it is shown and
    /// selected.
    /// </summary>
    public class ACECellState
    {
        public ACECellState ()
        {
        }

        public ACEIndexPath IndexPath {
            get;
            set;
        }

        public bool IsVisible {
            get;
            set;
        }

        public bool IsSelected {
            get;
            set;
        }
    }
}

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIDragScrollView))]
public class ACEUITableCell : ACEMonoBehaviour
{
    public delegate void OnCellClicked(ACEUITableCell cell);
    public event OnCellClicked onCellClicked;

    [ACEIgnore]
    [SerializeField]
    GameObject m_Selected;

    object m_CellItem;

    UIWidget m_Widget;
    BoxCollider m_BoxCollider;
    UIDragScrollView[] m_Drags;
    UIButton m_Button;
    Rect m_Rect = new Rect();
    Vector2 m_Size = Vector2.zero;
    ACECellState m_State = new ACECellState();
    // The grid hands the same state object each time, so the selection last shown is kept apart
    bool m_WasSelected;

    public UIWidget Widget
    {
        get 
        {
            if (m_Widget == null)
            {
                m_Widget = CachedGameObject.GetComponent<UIWidget>();
            }

            return m_Widget;
        }
    }

    public UIButton Button
    {
        get 
        {
            if (m_Button == null)
            {
                m_Button = CachedGameObject.GetComponent<UIButton>();
            }
            return m_Button;
        }
    }

    public BoxCollider BoxCollider
    {
        get
        {
            if (m_BoxCollider == null)
            {
                m_BoxCollider = CachedGameObject.GetComponent<BoxCollider>();
                m_BoxCollider.isTrigger = true;                
            }

            return m_BoxCollider;
        }
    }

    UIDragScrollView[] Drags
    {
        get
        {
            if (m_Drags == null)
            {
                m_Drags = CachedGameObject.GetComponentsInChildren<UIDragScrollView>(true);
            }

            return m_Drags;
        }
    }

    public Vector2 Center
    {
        get
        {
            return m_Rect.center;
        }
    }

    public Vector2 Size 
    {
        get
        {
            return m_Size;
        }
    }

    public ACEIndexPath IndexPath
    {
        get
        {
            return m_State.IndexPath;
        }
    }

    public bool IsVisible
    {
        get
        {
            return m_State.IsVisible;
        }
    }

    public bool IsSelected
    {
        get
        {
            return m_State.IsSelected;
        }
    }

    public object CellItem
    {
        get
        {
            return m_CellItem;
        }
        // Calls SetupCell on every assignment, even when the same item is set again.
        set
        {
            m_CellItem = value;
            SetupCell(m_CellItem);
        }
    }

    /// <summary>
    /// When enabled, the drag handlers scroll the nearest enclosing scroll view; when disabled, the
    /// search runs again from that scroll view's own object, and the handlers get whatever it
    /// returns, which may be null. Nothing changes when no scroll view encloses the cell.
    /// </summary>
    public void SetDragEnabled(bool dragEnabled)
    {
        UIScrollView sv = this.CachedGameObject.FindInParents<UIScrollView>();

        if (sv == null)
        {
            return;
        }

        UIScrollView targetSV = dragEnabled ? sv : sv.gameObject.FindInParents<UIScrollView>();

        foreach (UIDragScrollView drag in this.Drags)
        {
            drag.scrollView = targetSV;
        }
    }

    public void SetState(ACECellState state)
    {
        // Example: last shown false, new state selected gives didChange true and one
        // OnCellSelected; the same selected state passed again gives no call, and a deselect never
        // calls it.
        bool didChange = m_WasSelected != state.IsSelected;
        m_WasSelected = state.IsSelected;

        m_State = state;

        if (m_Selected)
        {
            m_Selected.SetActive(m_State.IsSelected);
        }

        if (didChange && this.IsSelected)
        {
            this.OnCellSelected();
        }
    }

    /// <summary>
    /// Clearing m_WasSelected means the next selected state counts as a change and fires
    /// OnCellSelected again.
    /// </summary>
    public void ResetState()
    {
        m_State = new ACECellState();
        m_WasSelected = false;
    }

    public void SetRect(Rect rect)
    {
        m_Rect = rect;
        m_Size = new Vector2(rect.width, rect.height);
    }

    public void ResetRect()
    {
        SetRect(new Rect(0f, 0f, this.Widget.width, this.Widget.height));
    }

    public void SetParent(Transform parent)
    {   
        this.CachedTransform.parent = parent;
    }

    protected virtual void SetupCell(object item)
    {

    }

    protected virtual bool IsValidItemType(Type itemType)
    {
        return true;
    }

    protected virtual void OnCellSelected()
    {
    }

    /// <summary>
    /// The collider follows the widget's size, and the pivot is centred before the starting rect is
    /// taken from the widget's width and height.
    /// </summary>
    protected override void OnAwake()
    {
        this.Widget.autoResizeBoxCollider = true;
        this.Widget.pivot = UIRect.Pivot.Center;
        NGUITools.UpdateWidgetCollider(this.BoxCollider, true);
        this.ResetRect();
    }

    /// <summary>
    /// NGUI sends OnClick to the object that holds the collider, so this fires when the cell is
    /// clicked.
    /// </summary>
    protected virtual void OnClick()
    {
        if (onCellClicked != null)
        {
            onCellClicked(this);
        }
    }
}
