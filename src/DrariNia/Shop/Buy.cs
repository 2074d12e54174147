/*
 * Shop analytics events that carry the sale price, 'Total' or Yes/No, a short item kind and the
 * item name.
 */
namespace DrariNia.Shop
{
	public class Buy : ACEGAEvent
	{
		public Buy(Buyable item)
		{
			SetHierarchy(item.SalePrice, "Total", GetItemType(item), item.Name);
		}

		public Buy(Buyable item, bool didBuy)
		{
			SetHierarchy(item.SalePrice, (didBuy) ? "Yes" : "No", GetItemType(item), item.Name);
		}
	    
        /// <summary>
        /// Checks run in order and the first match wins: known buyable kinds get short names, so a
        /// BuyableCoinPack gives 'CoinPack', and anything else keeps its runtime class name.
        /// </summary>
        private string GetItemType(Buyable item)
        {
            var cellItemTypeName = item.GetType().Name;
            if (item is BuyableColor)
            {
                cellItemTypeName = "Color";
            }
            else if (item is BuyableMode)
            {
                cellItemTypeName = "Mode";
            }
            else if (item is BuyableCoinPack)
            {
                cellItemTypeName = "CoinPack";
            }
            else if (item is BuyableWriteQuestion)
            {
                cellItemTypeName = "WriteQuestion";
            }
            else 
            {
                cellItemTypeName = item.GetType().Name;
            }
            return cellItemTypeName;
        }
	}
}
