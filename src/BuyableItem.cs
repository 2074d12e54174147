using ACE.UI;
using ACE;
using UnityEngine;

/// <summary>
/// Provides access to UI elements for a buyable item.
/// </summary>
public class BuyableItem : ACEUITableCell
{
	[SerializeField]
	private UIWidget m_ItemLock;
	
	[SerializeField]
	private UILabel m_ItemCostLabel;

	[SerializeField]
	private UILabel m_SaleLabel;

	[SerializeField]
	private GameObject m_SaleObject;

	#region Properties

	/// <summary>
	/// Gets or sets the item object that should be managed by this table cell.
	/// </summary>
	/// <value>The item.</value>
	public new Buyable CellItem
	{
		get { return (Buyable)base.CellItem; }
		set { base.CellItem = value; }
	}

	/// <summary>
	/// Gets or sets whether the item is purchased.
	/// </summary>
	/// <value><c>true</c> if purchased; otherwise, <c>false</c>.</value>
	public bool IsPurchased
	{
		get { return CellItem.IsPurchased; }
		set { m_ItemLock.cachedGameObject.SetActive(!value); }
	}
	
	/// <summary>
	/// Gets or sets the sale percentage.
	/// </summary>
	/// <value>The sale percentage.</value>
	public int SalePercentage
	{
		get { return CellItem.SalePercent; }
		set { m_SaleLabel.text = string.Format("-{0}%", value); m_SaleObject.SetActive(value > 0 && !CellItem.IsPurchased); }
	}

	/// <summary>
	/// Gets or sets the cost.
	/// </summary>
	/// <value>The cost.</value>
	public int Price
	{
		get { return CellItem.SalePrice; }
		set { m_ItemCostLabel.text = value.ToString() + "¶"; }
	}
	#endregion
	
	protected override void SetupCell(object item)
	{
		base.SetupCell(item);

		Buyable buyableItem = item as Buyable;
		IsPurchased = buyableItem.IgnorePurchasedState ? false : buyableItem.IsPurchased;
		Price = buyableItem.SalePrice;
		SalePercentage = buyableItem.SalePercent;
    }
}
