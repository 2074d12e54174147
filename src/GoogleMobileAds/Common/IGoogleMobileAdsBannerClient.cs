using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Interface representing the mobile ad banner client.
    interface IGoogleMobileAdsBannerClient
    {
        // Creates a banner view.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Loads an ad.
        void LoadAd(AdRequest request);

        // Shows the banner view on the screen.
        void ShowBannerView();

        // Hides the banner view from the screen.
        void HideBannerView();

        // Removes a banner ad.
        void DestroyBannerView();
    }
}
