// Stand-ins for the ad networks (Prime31 Chartboost, AdColony, Vungle, LeadBolt's AppTracker and
// Google Mobile Ads). Chartboost caches on request and, when shown, reports a watched rewarded
// video, or an interstitial that the player clicks or closes; the others report that no ad is available.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class Chartboost
    {
        private static readonly HashSet<string> s_CachedVideos = new HashSet<string>();
        private static readonly HashSet<string> s_CachedInterstitials = new HashSet<string>();

        public static event Action<string, string> didFinishInterstitialEvent = delegate { };
        public static event Action<string, string> didFinishRewardedVideoEvent = delegate { };
        public static event Action<int> didCompleteRewardedVideoEvent = delegate { };
        public static event Action<string> didCacheInterstitialEvent = delegate { };
        public static event Action<string, string> didFailToCacheInterstitialEvent = delegate { };
        public static event Action<string> didCacheRewardedVideoEvent = delegate { };
        public static event Action<string, string> didFailToLoadRewardedVideoEvent = delegate { };

        /// <summary>
        /// Ignores all its arguments and starts nothing, unlike the Chartboost plugin, whose init
        /// starts the SDK with the given app ids.
        /// </summary>
        public static void init(string appId, string appSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession) { }

        public static void cacheRewardedVideo(string location)
        {
            PlayerLoop.DispatchToMainThread(() => { if (s_CachedVideos.Add(location)) didCacheRewardedVideoEvent(location); });
        }
        public static void cacheInterstitial(string location)
        {
            PlayerLoop.DispatchToMainThread(() => { if (s_CachedInterstitials.Add(location)) didCacheInterstitialEvent(location); });
        }
        public static bool hasCachedRewardedVideo(string location) { return s_CachedVideos.Contains(location); }
        public static bool hasCachedInterstitial(string location) { return s_CachedInterstitials.Contains(location); }

        /// <summary>The player watches the cached video to its end and closes it.</summary>
        public static void showRewardedVideo(string location)
        {
            if (!s_CachedVideos.Remove(location)) { didFailToLoadRewardedVideoEvent(location, "no cached video"); return; }
            PlayerLoop.DispatchToMainThread(() =>
            {
                // The reward amount is fixed at 1 here, while Chartboost reports the amount set
                // for the location.
                didCompleteRewardedVideoEvent(1);
                didFinishRewardedVideoEvent(location, "close");
            });
        }
        /// <summary>The location of the interstitial on the screen, null when none shows.</summary>
        public static string ShownInterstitial { get; private set; }

        /// <summary>The cached interstitial shows until the player clicks or closes it (FinishInterstitial).</summary>
        public static void showInterstitial(string location)
        {
            if (!s_CachedInterstitials.Remove(location)) { didFailToCacheInterstitialEvent(location, "no cached interstitial"); return; }
            ShownInterstitial = location;
            Console.WriteLine("[interstitial ad]");
        }
        /// <summary>The player clicks the interstitial on the screen, or closes it.</summary>
        public static void FinishInterstitial(bool clicked)
        {
            var location = ShownInterstitial;
            ShownInterstitial = null;
            didFinishInterstitialEvent(location, clicked ? "click" : "close");
        }
    }
}

public static class AdColony
{
    public static Action<bool> OnVideoFinished = delegate { };
    public static Action<bool, string> OnAdAvailabilityChange = delegate { };
    public static void Configure(string appVersion, string appId, params string[] zoneIds) { }
    /// <summary>
    /// Always false, and ShowVideoAd reports an unfinished video at once, while AdColony checks the
    /// zone and plays its ad.
    /// </summary>
    public static bool IsVideoAvailable(string zoneId) { return false; }
    public static bool ShowVideoAd(string zoneId = null) { OnVideoFinished(false); return false; }
}

public enum VungleOrientation { AutoRotate, MatchVideo, UserDefined }
public static class Vungle
{
    public static event Action<double, double> onAdViewedEvent = delegate { };
    public static event Action onCachedAdAvailableEvent = delegate { };
    public static void init(string androidAppId, string iosAppId) { }
    public static bool isAdvertAvailable() { return false; }
    public static void playAd(bool incentivized, string user, VungleOrientation orientation) { onAdViewedEvent(0, 0); }
}

public static class AppTrackerAndroid
{
    public static event Action<bool> onMediaFinishedEvent = delegate { };
    public static event Action<string> onModuleLoadedEvent = delegate { };
    public static event Action<string, string, bool> onModuleFailedEvent = delegate { };
    public static event Action<string> onModuleCachedEvent = delegate { };
    public static void startSession(string appId) { }
    public static void loadModule(string placement) { onModuleFailedEvent(placement, "no ad available", false); }
    public static void loadModuleToCache(string placement) { onModuleFailedEvent(placement, "no ad available", true); }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder { public AdRequest Build() { return new AdRequest(); } }
    }
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public int Width, Height;
        public AdSize(int width, int height) { Width = width; Height = height; }
    }
    public class BannerView
    {
        /// <summary>
        /// Keeps none of its arguments, and LoadAd does nothing, while Google Mobile Ads creates
        /// the banner at that position and requests an ad.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        /// <summary>No ad is available: the banner stays empty.</summary>
        public void LoadAd(AdRequest request) { }
    }
}
