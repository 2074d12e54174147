/*
 * Table cell for one coin pack: SetupCell casts the row item to BuyableCoinPack and copies its
 * title, description, price text, icon and background color into the widgets.
 */
using UnityEngine;

public class CoinPackTableItem : ACEUITableCell
{
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_DescriptionLabel;
	[SerializeField] private UILabel m_CostLabel;
	[SerializeField] private UISprite m_BackgroundSprite;
	[SerializeField] private UISprite m_IconSprite;
	
	protected override void SetupCell(object item)
	{
		base.SetupCell(item);
		
		BuyableCoinPack coinPack = (BuyableCoinPack)item;

		m_TitleLabel.text = coinPack.Title;
		m_DescriptionLabel.text = coinPack.Description;
		m_CostLabel.text = coinPack.PriceAsString;
		m_IconSprite.spriteName = coinPack.IconName;
		
		m_BackgroundSprite.color = coinPack.BGColor;
	}
}
