using System.Collections.Generic;
using Soomla.Store;
using System;
using UnityEngine;

public class StoreHandler : ACEMonoSingleton<StoreHandler>
{
	public static event Action<BuyableItems> OnInventoryItemsChange = delegate(BuyableItems a) {};
	public static event Action<int, int, string> OnInventoryBalanceChange = delegate(int a, int b, string c) {};
	public static event Action<List<BuyableCoinPack>> OnInventoryCoinPacksChange = delegate (List<BuyableCoinPack> a) {};
	public static event Action OnMarketPurchaseStarted = delegate() {};
	public static event Action<bool> OnMarketPurchaseEnded = delegate(bool a) {};

	private int Balance;

	[SerializeField]
	private int m_DaysTilPurchasedItemExpire = 99;

	private WIStoreAssets mStoreAssets = new WIStoreAssets();

	private BuyableItems m_BuyableItems;

	private List<MarketItem> m_MarketItems;

	private bool IsRefreshingMarketItems = true;

	private Action<bool> internal_onBuyFinish;

	private string CurrentBalanceChangeReason;

	public BuyableItems BuyableItems
	{
		get { return m_BuyableItems; }
	}

	public List<MarketItem> MarketItems
	{
		get { return m_MarketItems; }
	}

	private void Start()
	{
		setupListeners();
		mStoreAssets.Initialize();
	}

	private void OnApplicationPause(bool didPause)
	{
	}

	public static void Refresh(bool forceRefresh = false, Action<bool> onRefreshFinish = null)
	{
		ACEMonoSingleton<StoreHandler>.Instance.mStoreAssets.Refresh(forceRefresh, onRefreshFinish);
	}

	/// <summary>
	/// Tells Soomla to refresh the market item details. Called when user actively opens shop, any other reason consider if you should be doing this...
	/// Expensive and generates a lot of network traffic.
	/// </summary>
	public static void RefreshMarketItems()
	{
		if (!ACEMonoSingleton<StoreHandler>.Instance.IsRefreshingMarketItems)
		{
			ACEMonoSingleton<StoreHandler>.Instance.IsRefreshingMarketItems = true;
			SoomlaStore.RefreshMarketItemsDetails();
		}
	}

	/// <summary>
	/// This method handles the business of taking currency and withdrawing buyable items.
	/// </summary>
	public static void Buy(Buyable item, Action<bool> onBuyFinish)
	{
		if (item == null || onBuyFinish == null)
		{
			Debug.LogError("StoreHandler.Buy(): item or callback was null, both needs to be specified");
			return;
		}

		// Usually coin packs
		if (!item.IsVirtualItem)
		{
			ACEMonoSingleton<StoreHandler>.Instance.internal_onBuyFinish = onBuyFinish;
			StoreInventory.BuyItem(item.Id);
		}
		else
		{
			// Everything else like a mode, that uses coins
			ACEMonoSingleton<StoreHandler>.Instance.buy(item, item.SalePrice, onBuyFinish);
		}
	}

	public static void GiveItem(Buyable item)
	{
		StoreInventory.GiveItem(item.Id, 1);
		item.IsPurchased = true;

		OnInventoryItemsChange(ACEMonoSingleton<StoreHandler>.Instance.BuyableItems);
	}

	public static void GiveCurrency(int amount)
	{
		GiveCurrency(amount, string.Empty);
	}

	/// <summary>
	/// Gives the currency.
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="reason">Reason.</param>
	public static void GiveCurrency(int amount, string reason)
	{
		if (amount <= 0)
		{
			return;
		}
		ACEMonoSingleton<StoreHandler>.Instance.CurrentBalanceChangeReason = reason;
		StoreInventory.GiveItem(ACEMonoSingleton<StoreHandler>.Instance.mStoreAssets.Currency.ItemId, amount);
	}
	
	/// <summary>
	/// Handles the purchase for everything except for IAP items listed and where Virtualitem = MarketItem, like OneCoin, sixCoins etc.
	/// Does a transaction that takes currency and gives the bought item.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="atPrice">At price.</param>
	/// <param name="onBuyFinish">Called with <c>true</c> if the purchase was successful, <c>false</c> otherwise.</param>
	private void buy(Buyable item, int atPrice, Action<bool> onBuyFinish)
	{
		bool didBuy = false;
		if (!item.IgnorePurchasedState && item.IsPurchased)
		{
			Debug.LogError("Purchase failed! Item already bought!");
		}
		else if (Balance < atPrice)
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<ConfirmationDialog>().Show(
				ACELocalizedString.GetString("dialog.notenoughcoins.title"),
				ACELocalizedString.GetString("dialog.notenoughcoins.description"),
				ACELocalizedString.GetString("global.getmorecoins"),
				new ACEUIDialog.OnDialogDismissed( (dialog, buttonIndex) => {
				if (buttonIndex != 1)
				{
					return;
				}
				ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<CoinsDialog>().Show(1);
			}));
		}
		else	// Passed sanity
		{
			StoreInventory.TakeItem(mStoreAssets.Currency.ItemId, atPrice);
			StoreInventory.GiveItem(item.Id, 1);

			item.IsPurchased = true;
			item.SetExpiration(DateTime.Now.AddDays(m_DaysTilPurchasedItemExpire));
			didBuy = true;
		}

		onBuyFinish(didBuy);
	}

	/// <summary>
	/// Internal sync method that syncs the balance and ViewItems so that they are consisten with Soomla and Playerprefs
	/// </summary>
	private void sync()
	{
		Balance = StoreInventory.GetItemBalance(mStoreAssets.Currency.ItemId);

		if (m_BuyableItems == null)
		{
			return;
		}

		foreach (BuyableMode viewItem in m_BuyableItems.BuyableModes)
		{
			viewItem.IsPurchased = StoreInventory.GetItemBalance(viewItem.Id) > 0;

			// Probably never executed, but guard in case...
			if (viewItem.Price == 0 && !viewItem.IsPurchased)
			{
				StoreInventory.GiveItem(viewItem.Id, 1);
				viewItem.IsPurchased = true;
			}
		}

		foreach (BuyableColor viewItem in m_BuyableItems.BuyableColors)
		{
			viewItem.IsPurchased = StoreInventory.GetItemBalance(viewItem.Id) > 0;
			
			// Probably never executed, but guard in case...
			if (viewItem.Price == 0 && !viewItem.IsPurchased)
			{
				StoreInventory.GiveItem(viewItem.Id, 1);
				viewItem.IsPurchased = true;
			}
		}
	}

	/// <summary>
	/// Setup and subscription of external and internal events that has something to do with the store
	/// </summary>
	private void setupListeners()
	{
		mStoreAssets.OnStoreAssetsRefreshed += (firstInit, buyableItems) => {
			m_BuyableItems = buyableItems;
			sync();
			OnInventoryItemsChange(m_BuyableItems);
			OnInventoryBalanceChange(Balance, 0, CurrentBalanceChangeReason);
		};
		
		StoreEvents.OnMarketItemsRefreshFinished += (marketItems) => 
		{
			m_MarketItems = marketItems;

			if (BuyableItems != null)
			{
				syncMarketItems(marketItems);

				OnInventoryCoinPacksChange(BuyableItems.BuyableCoinPacks);
			}

			ACEMonoSingleton<StoreHandler>.Instance.IsRefreshingMarketItems = false;
		};

		StoreEvents.OnCurrencyBalanceChanged += (VirtualCurrency virtualCurrency, int balance, int amountAdded) =>
		{
			Balance = balance;
			OnInventoryBalanceChange(balance, amountAdded, CurrentBalanceChangeReason);
			Debug.Log("OnCurrencyBalanceChanged: " + balance + ", reason: " + CurrentBalanceChangeReason);
			ACEMonoSingleton<StoreHandler>.Instance.CurrentBalanceChangeReason = string.Empty;
		};

		StoreEvents.OnItemPurchased += onPurchaseSuccess;
		StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase += onMarketPurchaseSuccess;
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseFailed;
		StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorInStore;
	}

	private void syncMarketItems(List<MarketItem> marketItems)
	{
		marketItems.ForEach(marketItem => {

			if (m_BuyableItems.BuyableSpecialOffer.Id == marketItem.ProductId)
			{
				// Check if Special offer... assign title, price and description for UI.
				string[] titleDescriptionAndPrice = getCleanedTitleDescriptionAndPrice(marketItem);

				m_BuyableItems.BuyableSpecialOffer.Title = titleDescriptionAndPrice[0];
				m_BuyableItems.BuyableSpecialOffer.Description = titleDescriptionAndPrice[1];
				m_BuyableItems.BuyableSpecialOffer.PriceAsString = titleDescriptionAndPrice[2];
			}
			else
			{
				// Coin pack item...assign title, price and description for UI.
				BuyableItems.BuyableCoinPacks.Find(coinPack => {
					
					if (coinPack.Id == marketItem.ProductId)
					{
						string[] titleparts = marketItem.MarketTitle.Split('(');
						string title =  titleparts.Length > 0 ? titleparts[0].Trim() : marketItem.MarketTitle;

						coinPack.Title = title;
						coinPack.Description = marketItem.MarketDescription;
						coinPack.PriceAsString = marketItem.MarketPriceAndCurrency;
						return true;
					}

					return false;
				});
			}
		});
	}

	/// <summary>
	/// Raised when this app can safely hand over the item to the user
	/// </summary>
	/// <param name="pvi">Pvi.</param>
	/// <param name="someToken">Some token.</param>
	private void onPurchaseSuccess(PurchasableVirtualItem pvi, string someToken)
	{
		Debug.LogWarning("onPurchaseSuccess called...PVI.Name: " + pvi.Name);
	}

	private void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
	{
		Debug.LogWarning("onMarketPurchaseStarted called...");
		OnMarketPurchaseStarted();
	}

	private void onMarketPurchaseSuccess(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> data)
	{
		if (pvi != null)
		{
			Debug.LogWarning ("onMarketPurchaseSuccess called...PVI.Name: " + pvi.Name);
		}

		if (internal_onBuyFinish != null)
		{
			internal_onBuyFinish(true);
			internal_onBuyFinish = null;

		}

		OnMarketPurchaseEnded (true);
	}

	private void onMarketPurchaseFailed(PurchasableVirtualItem pvi)
	{
		if (pvi != null)
		{
			Debug.LogWarning ("onMarketPurchaseFailed called...PVI.Name: " + pvi.Name);
		}

		if (internal_onBuyFinish != null)
		{
			internal_onBuyFinish(false);
			internal_onBuyFinish = null;
		}

		OnMarketPurchaseEnded(false);
	}

	private void onUnexpectedErrorInStore(string msg)
	{
		Debug.LogError("OnUnexpectedErrorInStore: " + msg);
		OnMarketPurchaseEnded (false);
	}

	private string[] getCleanedTitleDescriptionAndPrice(MarketItem marketItem)
	{
		string[] titleDescriptionAndPrice = new string[3];

		string[] titleparts = marketItem.MarketTitle.Split('(');
		string title =  titleparts.Length > 0 ? titleparts[0].Trim() : marketItem.MarketTitle;

		titleDescriptionAndPrice[0] = title;
		titleDescriptionAndPrice[1] = marketItem.MarketDescription;
		titleDescriptionAndPrice[2] = marketItem.MarketPriceAndCurrency;

		return titleDescriptionAndPrice;
	} 
}
