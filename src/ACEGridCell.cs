/*
 * Models one cell of a grid. It holds a rectangle and a state (visibility, selection, index path)
 * and pushes both into an optional ACEUITableCell whenever they change. Assigning a table cell or
 * changing visibility or selection copies the current rect and state into it at once. Calling
 * SetRect forwards only the rectangle. Two cells are equal when their index paths are equal, so
 * hashing follows the same index path.
 */
using ACE.Extensions;
using ACE.UI;
using UnityEngine;

public class ACEGridCell {
    private ACEUITableCell m_TableCell;

    private Rect m_Rect = new Rect();
    private ACECellState m_State = new ACECellState();
    

    #region ConstructorSetter
    public ACEGridCell(int row, int column, int nrOfColumns) {
        SetIndexPath(row, column, nrOfColumns);
    }
    #endregion ConstructorSetter

    #region Properties

    /// <summary>
    /// Rect is a struct, so callers get a copy; SetRect is the only way to change the stored one.
    /// </summary>
    public Rect Rect { get { return m_Rect; } }
    public bool IsVisible { get { return m_State.IsVisible; } set { m_State.IsVisible = value; UpdateCell(); } }
    public ACEIndexPath IndexPath { get { return m_State.IndexPath; } }
    public bool IsSelected { get { return m_State.IsSelected; } set { m_State.IsSelected = value; UpdateCell(); } }
    public ACECellState State { get { return m_State; } }

    /// <summary>
    /// The assigned TableCell.
    /// </summary>
    public ACEUITableCell TableCell { get { return m_TableCell; } set { m_TableCell = value; UpdateCell(); } }
    #endregion Properties

    #region Functions

    public void SetIndexPath(int row, int column, int nrOfColumns) {
        State.IndexPath = new ACEIndexPath(row, column, nrOfColumns);
    }

    public void SetRect(float left, float top, float width, float height) {
        // Updates the stored struct in place; Unity's object truthiness then skips forwarding when
        // no live table cell is assigned.
        m_Rect.Set(left, top, width, height);
        if(m_TableCell) {
            m_TableCell.SetRect(m_Rect);
        }
    }

    private void UpdateCell() {
        if(m_TableCell) {
            m_TableCell.SetRect(m_Rect);
            m_TableCell.SetState(m_State);
        }
    }

    /// <summary>
    /// Equality ignores rect and table cell, so two cells with the same row and column match even
    /// when they are laid out differently.
    /// </summary>
    public override bool Equals(object obj) {
        ACEGridCell other = obj as ACEGridCell;
        return other != null && this.IndexPath.Equals(other.IndexPath);
    }

    public override int GetHashCode() {
        return IndexPath.GetHashCode();
    }
    #endregion Functions
}
