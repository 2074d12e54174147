using System;
using System.Collections.Generic;
using ACE.Extensions.CSharp;


/// <summary>
/// The UITable for selectiong game mode
/// <seealso cref="GameModeItem"/>
/// </summary>
public class GameModeTable : ACEUITable<GameModeItem> 
{

	#region Fields (1)

	/// <summary>
	/// The game modes to show in the table.
	/// </summary>
	private List<BuyableMode> m_GameModes = new List<BuyableMode>();

	#endregion Fields


	#region Methods (2)

	protected override void Start ()
	{
		base.Start ();
		ACEMonoSingleton<LocalDB>.Instance.Modes.onListChanged += OnModesChanged;
		OnModesChanged (ACEMonoSingleton<LocalDB>.Instance.Modes);

	}

	private void OnDestroy()
	{
		ACEMonoSingleton<LocalDB>.Instance.Modes.onListChanged -= OnModesChanged;
	}

	private void OnModesChanged(List<BuyableMode> modes)
	{
		//copy to support modification and never touch the orginal one
		m_GameModes = new List<BuyableMode>(modes);

		Reload ();
	}
	/// <summary>
	/// Requests the count of elements in the table
	/// <seealso cref="ACEUITable"/>
	/// </summary>
	/// <returns>The count of elements in the table</returns>
	/// <param name="table">Requesting Table</param>
	protected override int RequestsNumberOfCells (ACEUITable<GameModeItem> table)
	{
		return m_GameModes.Count;
	}

	protected override int RequestsNumberOfRows (ACEUITable<GameModeItem> table)
	{
		return m_GameModes.Count;
	}

	protected override int RequestsNumberOfColumns (ACEUITable<GameModeItem> table)
	{
		return 1;
	}

	/// <summary>
	/// Defines how a cell of the table looks like.
	/// <seealso cref="ACEUITable"/>
	/// </summary>
	/// <param name="table">Requesting Table</param>
	/// <param name="cell">Cell (A Gamemode Item)</param>
	/// <param name="cellIndex">Index of the Cell</param>
	/// <param name="isVisible">if set to <c>true</c> table item is visible.</param>
	protected override void RequestsSetupCell(ACEUITable<GameModeItem> table, GameModeItem cell, ACEIndexPath cellIndex, bool isVisible)
	{
		BuyableMode item = m_GameModes[cellIndex.index];
		cell.CellItem = item;
		
		
		if(ACESetting<GameSettings>.Instance.GameMode == null || !m_GameModes.Contains(ACESetting<GameSettings>.Instance.GameMode))
		{
			if(item.IsPurchased)
			{
				SelectCell (cellIndex);
			}
		}
		else if(ACESetting<GameSettings>.Instance.GameMode != null && item.Equals(ACESetting<GameSettings>.Instance.GameMode))
		{
			SelectCell (cellIndex);
		}
		else if(item.IsPurchased && ACESetting<GameSettings>.Instance.GameMode == null)
		{
			SelectCell(cellIndex);
		}
	}
	
	/// <summary>
	/// Called when clicked on a cell.
	/// <seealso cref="OnCellSelected"/>
	/// </summary>
	/// <param name="table">Table</param>
	/// <param name="cell">Selected Cell</param>
	/// <param name="cellIndex">Cell index.</param>
	protected override void OnCellClicked (ACEUITable<GameModeItem> table, GameModeItem cell, ACEIndexPath cellIndex)
	{

		BuyableMode mode =  m_GameModes[cellIndex.index];
		
		if(!mode.IsPurchased)
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog> ().Show (mode, dismissed : delegate(ACEUIDialog dialog, int buttonIndex) 
				{
					if(buttonIndex == 1)
					{
						//buy game mode
						StoreHandler.Buy(mode, delegate(bool success) {
							if(success)
							{
								cell.CellItem = mode;
								SelectCell(cellIndex);
							}
						});
					}
				});
		}
		else
		{
			//set game mode settings
			ACESetting<GameSettings>.Instance.GameMode = mode;
		}
		
	}
	
	/// <summary>
	/// Requests if the clicked cell can be selected
	/// <seealso cref="OnCellClicked"/>
	/// <seealso cref="OnCellSelected"/>
	/// </summary>
	/// <returns><c>true</c>, if selected cell can be selectee, <c>false</c> otherwise.</returns>
	/// <param name="table">Requesting Table</param>
	/// <param name="cellIndex">Cell index.</param>
	protected override bool RequestsCanSelectCell (ACEUITable<GameModeItem> table, ACEIndexPath cellIndex)
	{
		BuyableMode mode = m_GameModes [cellIndex.index];
		
		return mode.IsPurchased;
	}
	
	/// <summary>
	/// Calls when a table item gets selected.
	/// </summary>
	/// <param name="table">Requesting Table</param>
	/// <param name="cell">Table item.</param>
	/// <param name="cellIndex">Cell index.</param>
	protected override void OnCellSelected (ACEUITable<GameModeItem> table, GameModeItem cell, ACEIndexPath cellIndex)
	{
		BuyableMode mode = m_GameModes[cellIndex.index];
		//set game mode settings
		ACESetting<GameSettings>.Instance.GameMode = mode;
		ACEGAWrapper.PostEvent(new DrariNia.General.Button("Item:Mode:" + mode.Name));

	}
	
	/// <summary>
	/// Calls when a table item gets deselected
	/// </summary>
	/// <param name="table">Requesting Table</param>
	/// <param name="cell">Table item.</param>
	/// <param name="cellIndex">Cell index.</param>
	protected override void OnCellDeselected (ACEUITable<GameModeItem> table, GameModeItem cell, ACEIndexPath cellIndex)
	{
		
	}

	#endregion Methods
}
