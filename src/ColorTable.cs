/*
 * Lists the colors from LocalDB as one horizontal row of buyable cells and keeps the table's own
 * copy of that list, reloading whenever the list changes. Picking a purchased color stores it as
 * GameSettings.GameColor. Clicking an unpurchased color opens a buy dialog instead, and a
 * successful purchase selects that color.
 */
using ACE.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ColorTable : ACEUITable<ColorTableItem>
{
    private List<BuyableColor> m_Colors = new List<BuyableColor>();

    #region ACEUITable
    protected override void Start()
    {
        base.Start();
        // Subscribes before the first manual fill, so a list change after Start still reaches the
        // table.
        ACEMonoSingleton<LocalDB>.Instance.Colors.onListChanged += OnColorsChanged;
        OnColorsChanged(ACEMonoSingleton<LocalDB>.Instance.Colors);
    }

    private void OnDestroy()
    {
        // Detaches from the singleton's event so it no longer calls into this destroyed table.
        ACEMonoSingleton<LocalDB>.Instance.Colors.onListChanged -= OnColorsChanged;
    }

    private void OnColorsChanged(List<BuyableColor> colors)
    {
        // Copies the list so the cell count and indexing use this snapshot until the next change.
        m_Colors = new List<BuyableColor>(colors);
        Reload();
    }

    #region Delegates

    protected override int RequestsNumberOfCells(ACEUITable<ColorTableItem> table)
    {
        return m_Colors.Count;
    }

    protected override int RequestsNumberOfRows(ACEUITable<ColorTableItem> table)
    {
        return 1;
    }

    /// <summary>
    /// Cells equal columns and rows stay 1, so five colors make a 1×5 strip.
    /// </summary>
    protected override int RequestsNumberOfColumns(ACEUITable<ColorTableItem> table)
    {
        return m_Colors.Count;
    }

    protected override void RequestsSetupCell(ACEUITable<ColorTableItem> table, ColorTableItem cell, ACEIndexPath cellIndex, bool isVisible)
    {
        BuyableColor color = m_Colors[cellIndex.index];
        cell.CellItem = color;

        // When the saved color is not in the list, each cell is asked to be selected.
        if (!m_Colors.Contains(ACESetting<GameSettings>.Instance.GameColor))
        {
            SelectCell(cellIndex);
        }

        // Selects the cell matching the saved color, or any purchased color when none is saved.
        if ((ACESetting<GameSettings>.Instance.GameColor != null && color.Equals(ACESetting<GameSettings>.Instance.GameColor)) ||
            (color.IsPurchased && ACESetting<GameSettings>.Instance.GameColor == null))
        {
            SelectCell(cellIndex.row, cellIndex.column);
        }
	}

    protected override void OnCellClicked(ACEUITable<ColorTableItem> table, ColorTableItem cell, ACEIndexPath cellIndex)
    {
        BuyableColor color = m_Colors[cellIndex.index];
        if (!color.IsPurchased)
        {
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog>().Show(color, null, 
				(dialog, buttonIndex) =>
				{
                    // Only button index 1 starts the purchase; any other button closes the dialog
                    // without buying.
                    if (buttonIndex == 1)
                    {
                        StoreHandler.Buy(color, (success) =>
                        {
                            if (success)
                            {
                                cell.CellItem = color;
                                SelectCell(cellIndex);
                            }
                        });
                    }
				});
        }
    }

    protected override bool RequestsCanSelectCell(ACEUITable<ColorTableItem> table, ACEIndexPath cellIndex)
    {
        BuyableColor color = m_Colors[cellIndex.index];
        // Blocks selection of colors not yet bought.
        return color.IsPurchased;
    }

    protected override void OnCellSelected(ACEUITable<ColorTableItem> table, ColorTableItem cell, ACEIndexPath cellIndex)
    {
        BuyableColor color = m_Colors[cellIndex.index];
		ACESetting<GameSettings>.Instance.GameColor = color;
		ACEGAWrapper.PostEvent(new DrariNia.General.Button("Item:Color:" + color.Name));
    }
    #endregion
    #endregion
}
