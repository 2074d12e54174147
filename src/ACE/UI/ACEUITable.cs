/*
 * A table of cells made from one cell prefab. The subclass answers how many cells, rows and columns
 * there are and sets each cell up; the table creates the cells, lays them out with ACEGrid (each
 * column as wide and each row as high as the prefab's widget) and keeps the selection. A clicked
 * cell is handed to OnCellClicked and then selected when the subclass allows it.
 */
using System.Collections.Generic;
using ACE.UI;
using UnityEngine;

public abstract class ACEUITable<T> : ACEMonoBehaviour where T : ACEUITableCell
{
	[SerializeField]
	protected T m_CellPrefab;

	[SerializeField]
	protected ACEUITableSelectionMode m_SelectionMode = ACEUITableSelectionMode.Single;

	[SerializeField]
	protected int m_XMargin;

	[SerializeField]
	protected int m_YMargin;

	private ACEGrid m_Grid = new ACEGrid();
	private List<T> m_Cells = new List<T>();
	private int m_Columns = 1;

	public List<T> Cells { get { return m_Cells; } }

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Asks the subclass for the cells again, creates or removes cells to match and sets each one up.
	/// </summary>
	public void Reload()
	{
		int count = Mathf.Max(0, RequestsNumberOfCells(this));
		int rows = Mathf.Max(0, RequestsNumberOfRows(this));
		m_Columns = Mathf.Max(1, RequestsNumberOfColumns(this));

		int cellWidth = m_CellPrefab.Widget.width;
		int cellHeight = m_CellPrefab.Widget.height;
		int[] widths = new int[m_Columns];
		int[] heights = new int[rows];
		for (int i = 0; i < widths.Length; i++) widths[i] = cellWidth;
		for (int i = 0; i < heights.Length; i++) heights[i] = cellHeight;
		m_Grid.SetupGrid(widths, heights, m_XMargin, m_YMargin);

		while (m_Cells.Count < count)
		{
			T cell = (T)Instantiate(m_CellPrefab);
			cell.name = m_CellPrefab.name + (m_Cells.Count + 1);
			cell.SetParent(CachedTransform);
			cell.CachedTransform.localScale = Vector3.one;
			cell.CachedGameObject.SetActive(true);
			cell.onCellClicked += HandleCellClicked;
			m_Cells.Add(cell);
		}
		while (m_Cells.Count > count)
		{
			T cell = m_Cells[m_Cells.Count - 1];
			m_Cells.RemoveAt(m_Cells.Count - 1);
			cell.onCellClicked -= HandleCellClicked;
			Destroy(cell.CachedGameObject);
		}

		for (int i = 0; i < count; i++)
		{
			ACEGridCell gridCell = m_Grid.GetCell(i / m_Columns, i % m_Columns);
			if (gridCell == null)
				continue;

			T cell = m_Cells[i];
			gridCell.IsSelected = false;
			gridCell.IsVisible = true;
			gridCell.TableCell = cell;
			cell.CachedTransform.localPosition = new Vector3(gridCell.Rect.center.x, gridCell.Rect.center.y, 0f);
			RequestsSetupCell(this, cell, gridCell.IndexPath, gridCell.IsVisible);
		}
	}

	public void SelectCell(int row, int column)
	{
		SelectCell(new ACEIndexPath(row, column, m_Columns));
	}

	/// <summary>
	/// Selects the cell when the subclass allows it; in single selection the selected one is deselected.
	/// </summary>
	public void SelectCell(ACEIndexPath indexPath)
	{
		ACEGridCell gridCell = m_Grid.GetCell(indexPath);
		if (gridCell == null || gridCell.IsSelected || m_SelectionMode == ACEUITableSelectionMode.None || !RequestsCanSelectCell(this, indexPath))
			return;

		if (m_SelectionMode == ACEUITableSelectionMode.Single)
		{
			for (int i = 0; i < m_Cells.Count; i++)
			{
				ACEGridCell other = m_Grid.GetCell(i / m_Columns, i % m_Columns);
				if (other != null && other.IsSelected)
				{
					other.IsSelected = false;
					OnCellDeselected(this, m_Cells[i], other.IndexPath);
				}
			}
		}

		gridCell.IsSelected = true;
		OnCellSelected(this, (T)gridCell.TableCell, indexPath);
	}

	private void HandleCellClicked(ACEUITableCell cell)
	{
		ACEIndexPath indexPath = cell.IndexPath;
		OnCellClicked(this, (T)cell, indexPath);
		SelectCell(indexPath);
	}

	protected abstract int RequestsNumberOfCells(ACEUITable<T> table);
	protected abstract int RequestsNumberOfRows(ACEUITable<T> table);
	protected abstract int RequestsNumberOfColumns(ACEUITable<T> table);
	protected abstract void RequestsSetupCell(ACEUITable<T> table, T cell, ACEIndexPath cellIndex, bool isVisible);

	protected virtual void OnCellClicked(ACEUITable<T> table, T cell, ACEIndexPath cellIndex)
	{
	}

	protected virtual bool RequestsCanSelectCell(ACEUITable<T> table, ACEIndexPath cellIndex)
	{
		return true;
	}

	protected virtual void OnCellSelected(ACEUITable<T> table, T cell, ACEIndexPath cellIndex)
	{
	}

	protected virtual void OnCellDeselected(ACEUITable<T> table, T cell, ACEIndexPath cellIndex)
	{
	}
}
