/*
 * Fills a one-column table with the coin packs from LocalDB and starts a store purchase when a row
 * is clicked. Start subscribes to pack-list changes and to the store's purchase start and end
 * events, then loads the current list at once; OnDestroy removes the same handlers. The list is
 * copied on each change and Reload rebuilds the cells from that copy. The loading widget is shown
 * from purchase start to purchase end, and while it is shown, clicks are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinPacksTable : ACEUITable<CoinPackTableItem>
{
    #region PUBLIC

    #endregion

    #region INTERNAL

    #endregion

    #region PRIVATE

    //PRIVATE VARIABLES
    [SerializeField]
    private UIWidget m_LoadingWidget;

    private List<BuyableCoinPack> m_CoinPacks;

    // METHODS
    protected override void Start()
    {
        base.Start();

        // A handler added here stays on LocalDB until OnDestroy removes it, so both methods must
        // name the same handlers.
        ACEMonoSingleton<LocalDB>.Instance.CoinPacks.onListChanged += OnCoinPacksChanged;

        StoreHandler.OnMarketPurchaseStarted += OnMarkItemPurchaseStarted;
        StoreHandler.OnMarketPurchaseEnded += OnMarkItemPurchaseEnded;

        // Loads the list already present, because onListChanged only reports later changes.
        OnCoinPacksChanged(ACEMonoSingleton<LocalDB>.Instance.CoinPacks);
    }

    private void OnDestroy()
    {
        ACEMonoSingleton<LocalDB>.Instance.CoinPacks.onListChanged -= OnCoinPacksChanged;

        StoreHandler.OnMarketPurchaseStarted -= OnMarkItemPurchaseStarted;
        StoreHandler.OnMarketPurchaseEnded -= OnMarkItemPurchaseEnded;
    }

    private void OnCoinPacksChanged(List<BuyableCoinPack> packs)
    {
        // A null list becomes an empty table, and a non-null list is copied, so the table keeps
        // its own list.
        if (packs == null)
            m_CoinPacks = new List<BuyableCoinPack>();
        else
            m_CoinPacks = new List<BuyableCoinPack>(packs);

        if (m_CoinPacks != null)
        {
            Reload();
        }
    }

    protected override int RequestsNumberOfCells(ACEUITable<CoinPackTableItem> table)
    {
        // With a single column, the cell count and the row count are both the number of packs.
        return m_CoinPacks.Count;
    }

    protected override int RequestsNumberOfRows(ACEUITable<CoinPackTableItem> table)
    {
        return m_CoinPacks.Count;
    }

    protected override int RequestsNumberOfColumns(ACEUITable<CoinPackTableItem> table)
    {
        return 1;
    }

    protected override void RequestsSetupCell(ACEUITable<CoinPackTableItem> table, CoinPackTableItem cell, ACEIndexPath cellIndex, bool isVisible)
    {
        // cellIndex.index is the position in the copied list, so cells and packs stay in the same
        // order.
        var coinPack = m_CoinPacks[cellIndex.index];
        cell.CellItem = coinPack;
    }

    protected override void OnCellClicked(ACEUITable<CoinPackTableItem> table, CoinPackTableItem cell, ACEIndexPath cellIndex)
    {
        // While a purchase is in progress, the loading widget is active and a second purchase is
        // not started.
        if (m_LoadingWidget.gameObject.activeSelf)
            return;

        var coinPackSelected = m_CoinPacks[cellIndex.index];
        // The result callback is empty; the loading widget is hidden by OnMarkItemPurchaseEnded
        // instead.
        StoreHandler.Buy(coinPackSelected, (success) => { });

        // The event name is built from the pack name, for example a pack named Small gives
        // "Item:Store:Small".
        ACEGAWrapper.PostEvent(new DrariNia.General.Button("Item:Store:" + coinPackSelected.Name));
    }

    private void OnMarkItemPurchaseStarted()
    {
        m_LoadingWidget.cachedGameObject.SetActive(true);
    }

    private void OnMarkItemPurchaseEnded(bool succeeded)
    {
        m_LoadingWidget.cachedGameObject.SetActive(false);
    }

    #endregion
}
