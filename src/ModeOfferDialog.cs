/*
 * Shows a two-mode special offer. Show stores the offer, fills the labels, marks both mode items
 * purchased at 100% sale, and shows bonus coins, total value and the offer's price. The stored
 * offer is shared with a coin-pack listener, subscribed in Start, which rewrites the price label
 * whenever coin packs change. The appear and dismiss hooks start particle emission, stop it, then
 * clear what remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModeOfferDialog : ACEUIDialog 
{
    [SerializeField]
    private PropertyBinding m_Binding;

    //
    //  UI Components
    //

    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_DescriptionLabel;
    [SerializeField] private UILabel m_ConfirmationLabel;
    [SerializeField] private UILabel m_CoinRewardAmountLabel;
    [SerializeField] private UILabel m_TotalValueTitleLabel;
    [SerializeField] private UILabel m_TotalValueLabel;
    [SerializeField] private GameModeItem m_GameMode1;
    [SerializeField] private GameModeItem m_GameMode2;
    [SerializeField] private UILabel m_PriceLabel;
    [SerializeField] private ParticleEmitter[] m_ParticleEmitters;
    private BuyableSpecialOffer_1 m_SpecialOffer;

    private void Start()
    {
        StoreHandler.OnInventoryCoinPacksChange += StoreHandler_OnInventoryCoinPacksChange;
    }

    private void OnDestroy()
    {
        StoreHandler.OnInventoryCoinPacksChange -= StoreHandler_OnInventoryCoinPacksChange;
    }

    private void StoreHandler_OnInventoryCoinPacksChange(List<BuyableCoinPack> obj)
    {
        // Events that arrive before the first Show are ignored, since no offer is stored yet.
        if (m_SpecialOffer == null)
        { 
            return;
        }
        m_PriceLabel.text = m_SpecialOffer.PriceAsString;
    }

    public void Show(BuyableSpecialOffer_1 specialOffer, OnDialogDismissed onDismiss = null)
    {
        // After this refresh, the price label set below may later be rewritten by the coin-pack
        // handler.
        StoreHandler.RefreshMarketItems();
        m_SpecialOffer = specialOffer;
        m_TitleLabel.text = specialOffer.Title;
        m_DescriptionLabel.text = specialOffer.Description;
        m_ConfirmationLabel.text = ACELocalizedString.GetString("dialog.offer.confirm");
        // ModesForOffer needs at least two entries, or indexing throws before the dialog shows.
        m_GameMode1.CellItem = specialOffer.ModesForOffer[0];
        m_GameMode2.CellItem = specialOffer.ModesForOffer[1];
        m_GameMode1.IsPurchased = true;
        m_GameMode2.IsPurchased = true;
        m_GameMode1.SalePercentage = 100;
        m_GameMode2.SalePercentage = 100;
        
        int extraReward = ACEMonoSingleton<LocalDB>.Instance.MiscSettings.SpecialOfferCoinAmount;
        // For example, a bonus of 100 with mode prices 250 and 300 gives a total of 650, shown as
        // "650¶".
        int totalAmount = extraReward + m_GameMode1.Price + m_GameMode2.Price;
        m_CoinRewardAmountLabel.text = "+" + extraReward.ToString() + "¶";

        m_TotalValueTitleLabel.text = ACELocalizedString.GetString("dialog.offer.totalvalue");
        m_TotalValueLabel.text = totalAmount.ToString() + "¶"; 

        m_PriceLabel.text = specialOffer.PriceAsString;

        if (m_Binding != null)
        {
            m_Binding.source.target = ACESetting<GameSettings>.Instance;
        }

        base.Show(onDismiss);
    }

    public override void OnDidAppear()
    {
        base.OnDidAppear();
        foreach(ParticleEmitter p in m_ParticleEmitters)
        {
            p.emit = true;
        }
    }

    /// <summary>
    /// Only new emission stops here, so live particles stay visible while dismissing; OnDidDismiss
    /// clears them.
    /// </summary>
    public override void OnWillDismiss()
    {
        base.OnWillDismiss();
        foreach(ParticleEmitter p in m_ParticleEmitters)
        {
            p.emit = false;
        }
    }

    public override void OnDidDismiss()
    {
        base.OnDidDismiss();
        foreach(ParticleEmitter p in m_ParticleEmitters)
        {
            p.ClearParticles();
        }
    }
}
