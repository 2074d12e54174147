using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Interface representing the mobile ad interstitial client.
    interface IGoogleMobileAdsInterstitialClient
    {
        // Creates an interstitial ad.
        void CreateInterstitialAd(string adUnitId);

        // Loads an interstitial ad.
        void LoadAd(AdRequest request);

        // Determines whether an interstitial ad has been loaded already.
        bool IsLoaded();

        // Shows an interstitial ad.
        void ShowInterstitial();

        // Removes an interstitial ad.
        void DestroyInterstitial();
    }
}
