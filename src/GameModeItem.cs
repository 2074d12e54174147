/*
 * Displays one BuyableMode as a table cell. SetupCell casts the item and pushes its title,
 * background color and expiration text into the serialized widgets through the property setters.
 * OnInfoClicked shows an info dialog for a purchased mode, or a buy dialog for an unpurchased one;
 * a successful purchase rebuilds the cell and calls OnClick.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents an Item in the GameModeTable
/// <seealso cref="GameModeTable"/>
/// </summary>
public class GameModeItem : BuyableItem
{
	#region Attributes (3)

	[SerializeField] private UILabel m_TitelLabel;
	[SerializeField] private UISprite m_ColorSprite;
	[SerializeField] private UILabel m_ExpirationLabel;

	#endregion Attributes


	#region Properties (4)

	/// <summary>
	/// Casts the base cell item, so a stored item of any other type throws InvalidCastException.
	/// </summary>
	public new BuyableMode CellItem
	{
		get
		{
			return (BuyableMode)base.CellItem;
		}
		set
		{
			base.CellItem = value;
		}
	}

	/// <summary>
	/// Reading returns the mode's title, but writing only sets the label, so the two can differ.
	/// </summary>
	public string Titel
	{
		get
		{
			return CellItem.Title;
		}
		set
		{
			m_TitelLabel.text = value;
		}
	}

	public Color Color
	{
		get
		{
			return CellItem.BGColor;
		}
		set
		{
			m_ColorSprite.color = value;
		}
	}

	public string ExpirationTime
	{
		get
		{
			return m_ExpirationLabel.text;
		}
		set
		{
			m_ExpirationLabel.text = value;
		}
	}

	#endregion Properties

	//-----------------------------INTERFACE-------------------------------
	public void OnInfoClicked()
	{
		if(CellItem.IsPurchased)
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull> ().Show (CellItem.Title, CellItem.Caption, CellItem.Description, delegate(ACEUIDialog dialog, int buttonIndex) {});
		}else{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog> ().Show (CellItem, buySaleSuccessCaption : null, dismissed : delegate(ACEUIDialog dialog, int buttonIndex) 
				{
					// Only button index 1 starts a purchase; any other index just closes the
					// dialog.
					if(buttonIndex == 1)
					{
						//buy game mode
						StoreHandler.Buy(CellItem, delegate(bool success) {
							if(success)
							{
								// Rebuilds the cell from the now-purchased mode before OnClick
								// runs.
								SetupCell(CellItem);
								OnClick();
							}
						});
					}
				});
		}
		// Posted in both branches as soon as the dialog is shown, before any purchase result
		// arrives.
		ACEGAWrapper.PostEvent(new DrariNia.General.Button("Item:Mode:Info:" + CellItem.Name));
	}
	protected override void SetupCell(object item)
	{
		base.SetupCell (item);
		BuyableMode itemGameMode = (BuyableMode)item;
		Titel = itemGameMode.Title;
		Color = itemGameMode.BGColor;
		ExpirationTime = itemGameMode.ExpirationAsString;
	}


	#region Overrides (1)

	/// <summary>
	/// Checks if a type is a valid type for this cell.
	/// </summary>
	/// <returns><c>true</c>, if valid item type was used, <c>false</c> otherwise.</returns>
	/// <param name="itemType">Item type.</param>
	protected override bool IsValidItemType (System.Type itemType)
	{
		// Requires an exact type match, so subclasses of BuyableMode are rejected.
		return itemType.Equals(typeof(BuyableMode));
	}

	#endregion Overrides Methods

}
