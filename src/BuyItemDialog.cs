/*
 * Fills a purchase dialog from a Buyable item and reports the outcome to analytics. Show copies
 * the item's texts into the labels and tints the button by item kind, and only then opens the
 * dialog. OnDismissed posts two Buy events for the item kept in m_BuyableItem.
 */
using UnityEngine;

public class BuyItemDialog : ACEUIDialog
{
	[SerializeField] private UILabel			m_TitleLabel;
	[SerializeField] private UILabel			m_CaptionLabel;
	[SerializeField] private UILabel			m_DescriptionLabel;
	[SerializeField] private UILabel			m_ButtonTitleLabel;

	[SerializeField] private BuyableItem		m_BuyableItem;
	
	[SerializeField] private UISprite			m_ButtonBackgroundSprite;
	
	[SerializeField] private PropertyBinding	m_BackgroundBinding;

	public void Show(Buyable item, string buySaleSuccessCaption = null, OnDialogDismissed dismissed = null)
	{
		if (m_BackgroundBinding != null)
			m_BackgroundBinding.source.target = ACESetting<GameSettings>.Instance;

		m_BuyableItem.CellItem = item;
		// The button shows the caller's caption when one is given, otherwise the item title.
		m_ButtonTitleLabel.text = buySaleSuccessCaption ?? item.Title;
		m_TitleLabel.text = item.Title;
		m_CaptionLabel.text = item.Caption;
		m_DescriptionLabel.text = item.Description;

		var buyableColor = item as BuyableColor;
		var buyableMode = item as BuyableMode;
		// A color or mode item tints the button with its own background color, and any other item
		// gets the game's theme color.
		if(buyableColor != null)
		{
			m_ButtonBackgroundSprite.color = buyableColor.BGColor;
		}
		else if(buyableMode != null)
		{
			m_ButtonBackgroundSprite.color = buyableMode.BGColor;
		}
		else
		{
			m_ButtonBackgroundSprite.color = ACESetting<GameSettings>.Instance.ThemeColor;
		}
		
		base.Show(dismissed);
	}

	protected override void OnDismissed(ACEUIDialog dialog, int buttonIndex)
	{
		base.OnDismissed(dialog, buttonIndex);

		ACEGAWrapper.PostEvent(new DrariNia.Shop.Buy(m_BuyableItem.CellItem));
        ACEGAWrapper.PostEvent(new DrariNia.Shop.Buy(m_BuyableItem.CellItem, buttonIndex == 1));
	}
}
