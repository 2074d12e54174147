// Stand-in for the Soomla store plug-in (Soomla.Store): a real virtual economy. Items are
// registered from the game's store assets, balances are kept in the persistent data folder, and
// the store events are raised as the plug-in raises them. A market purchase (real money) answers
// unpaid here: started, then cancelled; only a test can make the market answer paid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
        LifetimeVG[] GetNonConsumableItems();
    }

    public abstract class PurchaseType { }
    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;
        public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem { ProductId = productId, Price = price }; }
    }
    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId;
        public int Amount;
        public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
    }

    public class MarketItem
    {
        public string ProductId;
        public double Price;
        public string MarketTitle;
        public string MarketDescription;
        public string MarketPriceAndCurrency;
    }

    public abstract class VirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId;
        protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
        /// <summary>Registers the item with the store (saveToDB keeps it for the balances).</summary>
        public void Save(bool saveToDB = true) { StoreInfo.Register(this); }
    }
    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
    }
    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }
    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }
    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
    }
    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;
        public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
    }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
        public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<string> OnUnexpectedErrorInStore = delegate { };
    }

    /// <summary>The registered items and their balances, kept in the persistent data folder.</summary>
    internal static class StoreInfo
    {
        private static readonly Dictionary<string, VirtualItem> s_Items = new Dictionary<string, VirtualItem>();
        private static Dictionary<string, int> s_Balances;

        private static string BalanceFile { get { return Path.Combine(Application.persistentDataPath, "store_balances.json"); } }

        internal static IEnumerable<VirtualItem> Items { get { return s_Items.Values; } }
        internal static void Register(VirtualItem item) { s_Items[item.ItemId] = item; }
        internal static VirtualItem Get(string itemId) { VirtualItem i; return itemId != null && s_Items.TryGetValue(itemId, out i) ? i : null; }

        private static Dictionary<string, int> Balances
        {
            get
            {
                if (s_Balances == null)
                    s_Balances = File.Exists(BalanceFile) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(BalanceFile)) : new Dictionary<string, int>();
                return s_Balances;
            }
        }
        internal static int GetBalance(string itemId) { int b; return Balances.TryGetValue(itemId, out b) ? b : 0; }
        internal static void SetBalance(string itemId, int balance)
        {
            Balances[itemId] = balance;
            File.WriteAllText(BalanceFile, JsonConvert.SerializeObject(Balances));
        }
        /// <summary>Forgets the registered items and reads the balances again (a new run of the player).</summary>
        internal static void Reset() { s_Items.Clear(); s_Balances = null; }
    }

    public static class SoomlaStore
    {
        /// <summary>What the market answers to a purchase: false (unpaid). Only tests set it otherwise.</summary>
        internal static Func<MarketItem, bool> MarketAnswersPaid = item => false;

        public static bool Initialize(IStoreAssets storeAssets)
        {
            // The categories and the assets' version are not read here.
            foreach (var item in storeAssets.GetCurrencies()) item.Save();
            foreach (var item in storeAssets.GetGoods()) item.Save();
            foreach (var item in storeAssets.GetCurrencyPacks()) item.Save();
            foreach (var item in storeAssets.GetNonConsumableItems()) item.Save();
            PlayerLoop.DispatchToMainThread(() => StoreEvents.OnSoomlaStoreInitialized());
            // As the plug-in does, initializing also fetches the market's details of the items.
            RefreshMarketItemsDetails();
            return true;
        }

        /// <summary>Details of every registered item sold on the market, from the market's catalog (market.json).</summary>
        public static void RefreshMarketItemsDetails()
        {
            var items = new List<MarketItem>();
            foreach (var pvi in StoreInfo.Items.OfType<PurchasableVirtualItem>())
            {
                var market = pvi.PurchaseType as PurchaseWithMarket;
                CatalogEntry entry;
                if (market == null || !Catalog.TryGetValue(market.MarketItem.ProductId, out entry)) continue;
                var m = market.MarketItem;
                m.MarketTitle = entry.title;
                m.MarketDescription = entry.description;
                m.Price = entry.price;
                // The price text always uses a dollar sign and two decimals, 0.99 giving "$0.99",
                // where the market gives it in the player's own currency; products missing from
                // market.json are left out of the list.
                m.MarketPriceAndCurrency = string.Format(System.Globalization.CultureInfo.InvariantCulture, "${0:0.00}", entry.price);
                items.Add(m);
            }
            PlayerLoop.DispatchToMainThread(() => StoreEvents.OnMarketItemsRefreshFinished(items));
        }

        private class CatalogEntry { public string title; public string description; public double price; }
        private static Dictionary<string, CatalogEntry> s_Catalog;
        private static Dictionary<string, CatalogEntry> Catalog
        {
            get
            {
                if (s_Catalog == null)
                    using (var reader = new StreamReader(typeof(SoomlaStore).Assembly.GetManifestResourceStream("market.json")))
                        s_Catalog = JsonConvert.DeserializeObject<Dictionary<string, CatalogEntry>>(reader.ReadToEnd());
                return s_Catalog;
            }
        }
    }

    public static class StoreInventory
    {
        /// <summary>
        /// An unknown id gives 0 here; Soomla throws VirtualItemNotFoundException.
        /// </summary>
        public static int GetItemBalance(string itemId) { return StoreInfo.GetBalance(itemId); }

        public static void GiveItem(string itemId, int amount) { ChangeBalance(itemId, amount); }
        public static void TakeItem(string itemId, int amount) { ChangeBalance(itemId, -amount); }

        private static void ChangeBalance(string itemId, int amount)
        {
            var pack = StoreInfo.Get(itemId) as VirtualCurrencyPack;
            if (pack != null) { ChangeBalance(pack.CurrencyItemId, pack.CurrencyAmount * amount); return; }
            // Balances never go below 0. Goods change with no event here, where Soomla raises
            // OnGoodBalanceChanged, and a LifetimeVG can climb past 1, which Soomla caps at 1.
            int balance = Math.Max(0, StoreInfo.GetBalance(itemId) + amount);
            StoreInfo.SetBalance(itemId, balance);
            var currency = StoreInfo.Get(itemId) as VirtualCurrency;
            if (currency != null) StoreEvents.OnCurrencyBalanceChanged(currency, balance, amount);
        }

        /// <summary>Buys with the item's purchase type: virtual items are paid in their currency, market items on the market.</summary>
        public static void BuyItem(string itemId) { BuyItem(itemId, string.Empty); }
        public static void BuyItem(string itemId, string payload)
        {
            var pvi = StoreInfo.Get(itemId) as PurchasableVirtualItem;
            // For an unknown id Soomla throws VirtualItemNotFoundException rather than raising
            // this event.
            if (pvi == null) { StoreEvents.OnUnexpectedErrorInStore("Couldn't find a purchasable item with id " + itemId); return; }
            var withItem = pvi.PurchaseType as PurchaseWithVirtualItem;
            if (withItem != null)
            {
                // Soomla throws InsufficientFundsException when the balance is short, and it
                // raises OnItemPurchaseStarted before taking the price, which this stub never
                // raises.
                if (GetItemBalance(withItem.TargetItemId) < withItem.Amount) { StoreEvents.OnUnexpectedErrorInStore("Not enough " + withItem.TargetItemId); return; }
                TakeItem(withItem.TargetItemId, withItem.Amount);
                GiveItem(itemId, 1);
                StoreEvents.OnItemPurchased(pvi, payload);
                return;
            }
            var market = (PurchaseWithMarket)pvi.PurchaseType;
            StoreEvents.OnMarketPurchaseStarted(pvi);
            PlayerLoop.DispatchToMainThread(() =>
            {
                if (!SoomlaStore.MarketAnswersPaid(market.MarketItem)) { StoreEvents.OnMarketPurchaseCancelled(pvi); return; }
                GiveItem(itemId, 1);
                StoreEvents.OnMarketPurchase(pvi, payload, new Dictionary<string, string>());
                StoreEvents.OnItemPurchased(pvi, payload);
            });
        }
    }
}
