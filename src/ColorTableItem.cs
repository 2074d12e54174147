/*
 * Shows one BuyableColor: the base setup fills lock, price and sale, then this cell tints its
 * widget with BGColor and shows the expiration text.
 */
using ACE.UI;
using UnityEngine;

public class ColorTableItem : BuyableItem
{
    [SerializeField]
    private UIWidget m_ColorWidget;

    [SerializeField]
    private UILabel m_ExpirationLabel;

    public Color Color
    {
        get
        {
            return m_ColorWidget.color;
        }
        set
        {
            m_ColorWidget.color = value;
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

    protected override void SetupCell(object item)
    {
        base.SetupCell(item);

        // A direct cast, so any item that is not a BuyableColor throws here.
        BuyableColor buyableColor = (BuyableColor)item;
        Color = buyableColor.BGColor;
        ExpirationTime = buyableColor.ExpirationAsString;
    }

    protected override bool IsValidItemType(System.Type itemType)
    {
        // Exact type match, so subclasses of BuyableColor are rejected.
        return itemType.Equals(typeof(BuyableColor));
    }
}
