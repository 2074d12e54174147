/*
 * Lays out a table of cells from per-column widths and per-row heights, and gives each cell its
 * rectangle. SetupGrid walks the rows top to bottom and the columns left to right, building
 * positions from padding, sizes and margins. It then stores the rectangle that encloses them.
 * Cells are created once and kept across later SetupGrid calls while the row and column counts
 * stay the same. GetCell looks cells up by row and column.
 */
using UnityEngine;

public class ACEGrid
{
	int m_Rows; //m_Grid.GetLength(0)
	int m_Columns; //m_Grid.GetLength(1)

	ACEGridCell[,] m_Grid = new ACEGridCell[0, 0];

	Rect m_EnclosingRect = new Rect();
	Vector2 m_Size = new Vector2();
	
	public Rect EnclosingRect { 
		get {
			return m_EnclosingRect;
		}
		// The height of the enclosing rect is negative because rows are stacked downward, so Size
		// keeps absolute values for callers that need positive extents.
		private set {
			m_EnclosingRect = value;
			m_Size = new Vector2(Mathf.Abs(value.width), Mathf.Abs(value.height));
		}
	}

	public Vector2 Center { 
		get {
			return m_EnclosingRect.center;
		}
	}

	public Vector2 Size { 
		get {
			return m_Size;
		}
	}
		
	public ACEGrid() {
	}

	public ACEGrid(int[] widths, int[] heights) {
		SetupGrid(widths, heights, 0, 0, 0, 0, 0, 0);
	}
	
	public ACEGrid(int[] widths, int[] heights, int xMargin, int yMargin) {
		SetupGrid(widths, heights, xMargin, yMargin, 0, 0, 0, 0);
	}

	public void SetupGrid(int[] widths, int[] heights, int xMargin = 0, int yMargin = 0, int paddingLeft = 0, int paddingRight = 0, int paddingTop = 0, int paddingBottom = 0) {
		// Only a change in the counts replaces the array; otherwise the existing cells are reused
		// and just get new rectangles.
		if(m_Rows != heights.Length || m_Columns != widths.Length) {
			m_Grid = new ACEGridCell[heights.Length, widths.Length];
			m_Rows = heights.Length;
			m_Columns = widths.Length;
		}

		ACEGridCell cell = null;
		float x = 0;
		// y runs downward into negative values, starting below the top padding.
		float y = -paddingTop;
		float width = 0;
		float height = 0;

		for(int row = 0; row < heights.Length; row ++) {
			height = heights[row];
			x = paddingLeft;
			// Stepping down before placing the row makes y the lower edge of the row's cells.
			y -= height;
			for(int column = 0; column < widths.Length; column ++) {
				cell = m_Grid[row, column];
				if(cell == null) {
					cell = new ACEGridCell(row, column, widths.Length);
				}
				width = widths[column];
				cell.SetRect(x, y, width, height);
				m_Grid[row, column] = cell;
				x += width + xMargin;
			}
			y -= yMargin;
		}

		// The width drops the trailing xMargin and adds right padding. With widths [30,40],
		// xMargin 5 and paddingLeft 2, the cells start at x=2 and x=37, x ends at 82, and the
		// width is 82-5+paddingRight.
		EnclosingRect = new Rect(0, 0, x - xMargin + paddingRight, y + yMargin - paddingBottom);
	}

	public ACEGridCell GetCell(ACEIndexPath indexPath) {
		return GetCell(indexPath.row, indexPath.column);
	}
	
	public ACEGridCell GetCell(int row, int column) {
		// An index at or past the stored row or column count returns null instead of reaching the
		// array.
		if(row >= m_Rows || column >= m_Columns) {
			return null;
		}
		return m_Grid[row, column];
	}
}
