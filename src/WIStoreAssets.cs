/*
 * Builds the in-app store catalog from one coin currency, five fixed coin packs, a special offer,
 * and modes, colors and a write-question price fetched from the server. Initialize loads the fixed
 * data, hooks the storage and store-initialized events, then starts SoomlaStore with only the
 * currency registered. When the store reports it is ready and server data was retrieved before (by
 * download or by loading from storage), the class checks the server's store version and either
 * downloads afresh or registers the cached items. Every registration appends items, saves them,
 * and raises OnStoreAssetsRefreshed with the current catalog.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;

#endregion

public class WIStoreAssets : IStorable, IStoreAssets
{
    /// <summary>
    /// Set by the store-initialized event; downloads completing before it is true are discarded and
    /// reported as failed.
    /// </summary>
    private bool mIsSoomlaInitialized;
    /// <summary>
    /// True after a successful download or after OnLoad restores it; it gates both OnSave and the
    /// startup path that reuses cached data.
    /// </summary>
    private bool mHasRetrievedData;

    /// <summary>
    /// Starts at -1, so before anything is loaded or downloaded any other version reported by the
    /// server counts as new.
    /// </summary>
    private int mVersion = -1;

    /// <summary>
    /// The single currency that every mode, color and write question is priced in, and that every
    /// coin pack grants.
    /// </summary>
    public VirtualCurrency Currency = new VirtualCurrency(
        "Coins", //name
        "Is used to purchase items", //description
        "se.ace.simpletruths.currency" //item id
        );

    private BuyableSpecialOffer mBuyableSpecialOffer;

    /// <summary>
    /// These lists back the IStoreAssets getters that SoomlaStore reads; they only grow through the
    /// Add methods and empty only through Clear.
    /// </summary>
    private List<VirtualCurrency> mVirtualCurrencies = new List<VirtualCurrency>();
    private List<VirtualGood> mVirtualGoods = new List<VirtualGood>();
    private List<VirtualCurrencyPack> mVirtualCurrencyPacks = new List<VirtualCurrencyPack>();
    private List<VirtualCategory> mVirtualCategories = new List<VirtualCategory>();
    private List<LifetimeVG> mNonConsumableItems = new List<LifetimeVG>();
    /// <summary>
    /// Every item passed to AddCurrency, AddGoods, AddCurrencyPack or AddNonConsumableItem is also
    /// kept here, so saveTemporaryVirtualAssets can save them all in one pass.
    /// </summary>
    private List<VirtualItem> mTemporaryVirtualItems = new List<VirtualItem>();

    private List<BuyableCoinPack> mMarketCoinPacks = new List<BuyableCoinPack>();
    private List<BuyableMode> mBuyableModes = new List<BuyableMode>();
    private List<BuyableColor> mBuyableColors = new List<BuyableColor>();
    /// <summary>
    /// Only Price changes after construction, taken from the downloaded settings; the text fields
    /// stay as given here unless OnLoad replaces the whole object.
    /// </summary>
    private BuyableWriteQuestion mBuyableWriteQuestion = new BuyableWriteQuestion(
                                                             "se.ace.simpletruths.write_question", // ID
                                                             1, // Price
                                                             "!!some name", // Analysis name - mostly for analytic services
                                                             "!! some title!!!", // Title
                                                             "!!caption here!!!", // Praise Caption
                                                             "!!some bigger description here!!!" // Description
    );

    /// <summary>
    /// Both events start with an empty handler, so invoking them with no subscribers does not
    /// throw.
    /// </summary>
    public event Action<bool, BuyableItems> OnStoreAssetsRefreshed = delegate(bool a, BuyableItems b) { };

    public event Action<List<BuyableCoinPack>> OnMarketItemsRefreshed = delegate(List<BuyableCoinPack> a) { };

    public WIStoreAssets()
    {
    }

    /// <summary>
    /// Listeners are registered before SoomlaStore.Initialize runs, so the store-initialized
    /// handler is already attached when the store reports ready.
    /// </summary>
    public void Initialize()
    {
        initializeData();
        initializeListeners();

        initializeSoomlaWithOnlyCurrency();
    }

    /// <summary>
    /// With forceRefresh the version check is skipped. Otherwise the callback gets true when the
    /// version is unchanged or a download succeeds, and false when a download fails or the version
    /// call fails with a different version.
    /// </summary>
    public void Refresh(bool forceRefresh, Action<bool> onRefreshFinish = null)
    {
        checkAndDownloadIfNew(forceRefresh, true, onRefreshFinish);
    }

    private void initializeData()
    {
        // Clearing first keeps the pack list at exactly five entries if Initialize runs more than
        // once.
        mMarketCoinPacks.Clear();
        mMarketCoinPacks.Add(new BuyableCoinPack("se.ace.simpletruths.coin_pack_1", 100, "ffca08",
                                                 "ic_storeitem_1", "coinpack1",
                                                 ACELocalizedString.GetString("coinpack1.title"),
                                                 ACELocalizedString.GetString("coinpack1.description"), "caption"));
        mMarketCoinPacks.Add(new BuyableCoinPack("se.ace.simpletruths.coin_pack_2", 300, "ff9408",
                                                 "ic_storeitem_2", "coinpack2",
                                                 ACELocalizedString.GetString("coinpack2.title"),
                                                 ACELocalizedString.GetString("coinpack2.description"), "caption"));
        mMarketCoinPacks.Add(new BuyableCoinPack("se.ace.simpletruths.coin_pack_3", 1000, "ff661b",
                                                 "ic_storeitem_3", "coinpack3",
                                                 ACELocalizedString.GetString("coinpack3.title"),
                                                 ACELocalizedString.GetString("coinpack3.description"), "caption"));
        mMarketCoinPacks.Add(new BuyableCoinPack("se.ace.simpletruths.coin_pack_4", 3210, "ff411b",
                                                 "ic_storeitem_4", "coinpack4",
                                                 ACELocalizedString.GetString("coinpack4.title"),
                                                 ACELocalizedString.GetString("coinpack4.description"), "caption"));
        mMarketCoinPacks.Add(new BuyableCoinPack("se.ace.simpletruths.coin_pack_5", 9999, "fe2a21",
                                                 "ic_storeitem_5", "coinpack5",
                                                 ACELocalizedString.GetString("coinpack5.title"),
                                                 ACELocalizedString.GetString("coinpack5.description"), "caption"));

        mBuyableSpecialOffer = new BuyableSpecialOffer_1(
            "se.ace.simpletruths.special_offer_1", // ID
            ACELocalizedString.GetString("specialoffer1.name"), // Analysis name - mostly for analytic services
            ACELocalizedString.GetString("specialoffer1.title"), // Title
            ACELocalizedString.GetString("specialoffer1.caption"), // Praise Caption
            ACELocalizedString.GetString("specialoffer1.description") // Description
        );
    }

    private void initializeListeners()
    {
        ACEStorage.RegisterSavingListener(OnSave);
        ACEStorage.RegisterLoadedListener(OnLoad);

        // Nothing is fetched or registered beyond the currency until this fires; this handler then
        // starts the cached-data path.
        StoreEvents.OnSoomlaStoreInitialized += delegate
                                                {
                                                    mIsSoomlaInitialized = true;
                                                    loadAssetsFromDiscIfAvailable();
                                                };
    }

    private void loadAssetsFromDiscIfAvailable()
    {
        // With no retrieved data nothing happens here; assets arrive only when Refresh leads to a
        // download.
        if (mHasRetrievedData)
        {
            // The version check runs with isRefresh false, so an unchanged version yields false.
            // The callback returns early only when a new download succeeded, since that download
            // already registered items and raised the event; otherwise the cached modes and colors
            // are registered.
            checkAndDownloadIfNew(false, false, delegate(bool didDownloadNew)
                                                {
                                                    if (didDownloadNew) return;

                                                    setAndSaveVirtualAssets();

                                                    OnStoreAssetsRefreshed(false, new BuyableItems(mMarketCoinPacks,
                                                                                                   mBuyableModes,
                                                                                                   mBuyableColors,
                                                                                                   mBuyableWriteQuestion,
                                                                                                   mBuyableSpecialOffer));
                                                });
        }
    }

    /// <summary>
    /// Only the currency is registered before the store initializes; goods and packs are added
    /// later, once data is available.
    /// </summary>
    private void initializeSoomlaWithOnlyCurrency()
    {
        AddCurrency(Currency);

        // Call the Initialize here on the storeAssets, because doing it on init() will cause an infinite loop of
        // setting virtual stuff and Soomla failing initialization / SD card read / write issues
        SoomlaStore.Initialize(this);
    }

    private void checkAndDownloadIfNew(bool forceDownload, bool isRefresh, Action<bool> onCheckFinish = null)
    {
        // A forced download skips the version request entirely.
        if (forceDownload)
        {
            downloadAndSaveAllVirtualAssets(onCheckFinish);
        }
        else
        {
            Server.getStoreVersion((success, version) =>
                                   {
                                       // A successful call with a different version downloads. The
                                       // equal-version branch does not check success, so any call
                                       // reporting the cached version counts as unchanged and
                                       // passes isRefresh to the callback.
                                       if (success && (version != mVersion))
                                       {
                                           // New version is avaible, download and save it
                                           downloadAndSaveAllVirtualAssets(onCheckFinish);
                                       }
                                       else if (version == mVersion)
                                       {
                                           // Last downloaded version is the same, don't download new from server
                                           if (onCheckFinish != null) onCheckFinish(isRefresh);
                                       }
                                       else if (!success && (onCheckFinish != null))
                                           onCheckFinish(false);
                                   });
        }
    }

    private void downloadAndSaveAllVirtualAssets(Action<bool> onDownloadFinish = null)
    {
        // The request is keyed by the current language code, and all fields are replaced only
        // after the store is initialized and the call succeeded.
        Server.getAllData(ACEMonoSingleton<ACELocalizationManager>.Instance.CurrentLanguage.LanguageCode,
                          (success, data) =>
                          {
                              // On failure nothing is changed, including mVersion, so the next
                              // check will attempt the download again.
                              if ((!success) || (!mIsSoomlaInitialized))
                              {
                                  if (onDownloadFinish != null) onDownloadFinish(false);
                                  return;
                              }

                              mHasRetrievedData = true;

                              mBuyableModes = data.BuyableModes;
                              mBuyableColors = data.BuyableColors;
                              mVersion = data.StoreVersion;
                              mBuyableWriteQuestion.Price = data.MiscSettings.CostWriteQuestion;

                              // Shares the downloaded settings with LocalDB as well as using the
                              // write-question cost here.
                              ACEMonoSingleton<LocalDB>.Instance.MiscSettings = data.MiscSettings;

                              // Items are registered only after the modes and colors above are
                              // replaced, so the new catalog reflects the download.
                              setAndSaveVirtualAssets();

                              OnStoreAssetsRefreshed(false, new BuyableItems(
                                                                mMarketCoinPacks,
                                                                mBuyableModes,
                                                                mBuyableColors,
                                                                mBuyableWriteQuestion,
                                                                mBuyableSpecialOffer));

                              if (onDownloadFinish != null) onDownloadFinish(true);
                          });
    }

    /// <summary>
    /// Appends to the item lists without clearing them first, then saves every item added so far,
    /// including the currency registered at startup.
    /// </summary>
    private void setAndSaveVirtualAssets()
    {
        Debug.Log("Soomla: calling setAndSaveVirtualAssets");

        // The write question is a single-use good costing mBuyableWriteQuestion.Price coins, e.g.
        // 1 coin before any download changes the price.
        AddGoods(new SingleUseVG(
                     string.Empty,
                     string.Empty,
                     mBuyableWriteQuestion.Id, // id
                     new PurchaseWithVirtualItem(Currency.ItemId, mBuyableWriteQuestion.Price))); // Cost of new question
        AddGoods(new SingleUseVG(
                     mBuyableSpecialOffer.Title,
                     mBuyableSpecialOffer.Description,
                     mBuyableSpecialOffer.Id, // id
                     new PurchaseWithMarket(mBuyableSpecialOffer.Id, 0)));

        // Each coin pack becomes a currency pack granting its Amount of Currency, e.g. the first
        // pack grants 100 coins, bought through the market with the pack's own Id as product id.
        foreach (BuyableCoinPack virtualCurr in mMarketCoinPacks)
        {
            AddCurrencyPack(new VirtualCurrencyPack(
                                "[Name]",
                                "[Description]",
                                virtualCurr.Id,
                                virtualCurr.Amount,
                                Currency.ItemId,
                                new PurchaseWithMarket(virtualCurr.Id, 0)));
        }

        // Colors and modes become lifetime goods bought with coins at their downloaded Price.
        foreach (BuyableColor virtualGood in mBuyableColors)
        {
            AddGoods(new LifetimeVG(virtualGood.Title, virtualGood.Description, virtualGood.Id,
                                    new PurchaseWithVirtualItem(Currency.ItemId, virtualGood.Price)));
        }

        foreach (BuyableMode virtualGood in mBuyableModes)
        {
            AddGoods(new LifetimeVG(virtualGood.Title, virtualGood.Description, virtualGood.Id,
                                    new PurchaseWithVirtualItem(Currency.ItemId, virtualGood.Price)));
        }

        saveTemporaryVirtualAssets();
    }

    private void saveTemporaryVirtualAssets()
    {
        foreach (VirtualItem temporaryVirtualItem in mTemporaryVirtualItems)
        {
            temporaryVirtualItem.Save(true);
        }
    }

    /// <summary>
    /// Empties the item lists, including the temporary list, but leaves the downloaded modes,
    /// colors, version and flags untouched.
    /// </summary>
    public void Clear()
    {
        mTemporaryVirtualItems.Clear();

        mVirtualCurrencies.Clear();
        mVirtualGoods.Clear();
        mVirtualCurrencyPacks.Clear();
        mVirtualCategories.Clear();
        mNonConsumableItems.Clear();
    }

    public void SetVersion(int version)
    {
        mVersion = version;
    }

    public int GetVersion()
    {
        return mVersion;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return mVirtualCurrencies.ToArray();
    }

    public VirtualGood[] GetGoods()
    {
        return mVirtualGoods.ToArray();
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return mVirtualCurrencyPacks.ToArray();
    }

    /// <summary>
    /// With no category added, a single "General" category is built on the fly from the ids of
    /// goods and non-consumables; currencies and currency packs are not in it.
    /// </summary>
    public VirtualCategory[] GetCategories()
    {
        if (mVirtualCategories.Count == 0)
        {
            List<string> inAppIds = new List<string>();
            inAppIds.AddRange(mVirtualGoods.Select(item => item.ItemId).ToList());
            inAppIds.AddRange(mNonConsumableItems.Select(item => item.ItemId).ToList());

            return new VirtualCategory[] { new VirtualCategory("General", inAppIds) };
        }

        return mVirtualCategories.ToArray();
    }

    public LifetimeVG[] GetNonConsumableItems()
    {
        return mNonConsumableItems.ToArray();
    }

    public void AddCurrency(VirtualCurrency virtualCurrency)
    {
        mVirtualCurrencies.Add(virtualCurrency);
        mTemporaryVirtualItems.Add(virtualCurrency);
    }

    public void AddGoods(VirtualGood virtualGood)
    {
        mVirtualGoods.Add(virtualGood);
        mTemporaryVirtualItems.Add(virtualGood);
    }

    public void AddCurrencyPack(VirtualCurrencyPack virtualCurrencyPack)
    {
        mVirtualCurrencyPacks.Add(virtualCurrencyPack);
        mTemporaryVirtualItems.Add(virtualCurrencyPack);
    }

    public void AddNonConsumableItem(LifetimeVG nonConsumableItem)
    {
        mNonConsumableItems.Add(nonConsumableItem);
        mTemporaryVirtualItems.Add(nonConsumableItem);
    }

    public void AddCategory(VirtualCategory virtualCategory)
    {
        mVirtualCategories.Add(virtualCategory);
    }

    /// <summary>
    /// Writes nothing until data has been retrieved. The keys match the names that OnLoad reads
    /// back.
    /// </summary>
    public void OnSave(string filename)
    {
        if (!mHasRetrievedData) return;

        ACEStorage.SetValue<int>(mVersion, "mVersion", this);
        ACEStorage.SetValue<List<BuyableMode>>(mBuyableModes, "mBuyableModes", this);
        ACEStorage.SetValue<List<BuyableColor>>(mBuyableColors, "mBuyableColors", this);
        ACEStorage.SetValue<BuyableWriteQuestion>(mBuyableWriteQuestion, "mBuyableWriteQuestion", this);
        ACEStorage.SetValue<bool>(mHasRetrievedData, "mHasRetrievedData", this);
    }

    /// <summary>
    /// Restoring mHasRetrievedData as true makes the store-initialized handler register the
    /// restored modes and colors, subject to the version check.
    /// </summary>
    public void OnLoad(string filename)
    {
        ACEStorage.GetAndSetValue<int>("mVersion", this, ref mVersion);
        ACEStorage.GetAndSetValue<List<BuyableMode>>("mBuyableModes", this, ref mBuyableModes);
        ACEStorage.GetAndSetValue<List<BuyableColor>>("mBuyableColors", this, ref mBuyableColors);
        ACEStorage.GetAndSetValue<BuyableWriteQuestion>("mBuyableWriteQuestion", this, ref mBuyableWriteQuestion);
        ACEStorage.GetAndSetValue<bool>("mHasRetrievedData", this, ref mHasRetrievedData);
    }
}
