/*
 * A row and column position in a grid, with a flat index worked out from the column count.
 */
using UnityEngine;

public struct ACEIndexPath
{
    public ACEIndexPath(int row, int column, int nrOfColumns)
    {
        this.row = row;
        this.column = column;
        // Example: row 2, column 1 in a 3-column grid gives index 2*3+1 = 7.
        this.index = row * nrOfColumns + column;
    }

    /// <summary>
    /// Only index is compared, so two paths with different row and column but the same flat index
    /// count as equal; the hash matches this.
    /// </summary>
    public override bool Equals(object obj)
    {
        return (this.index == ((ACEIndexPath) obj).index);
    }

    public override int GetHashCode()
    {
        return this.index.GetHashCode();
    }

    public void Set(int row, int column, int nrOfColumns)
    {
        this.row = row;
        this.column = column;
        this.index = row * nrOfColumns + column;
    }

    public bool IsSet
    {
        get
        {
            return ((this.row != -1) && (this.column != -1));
        }
    }

    public int row { get; private set; }

    public int column { get; private set; }

    public int index { get; private set; }

    public override string ToString()
    {
        return string.Format("[IndexPath: row={0}, column={1}, index={2}]", this.row, this.column, this.index);
    }
}
