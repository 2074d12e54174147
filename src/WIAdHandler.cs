/*
 * Sets up several ad networks when the component starts, shows a bottom banner, and, when the game
 * asks for an interstitial or a video, picks the first network that reports a cached ad in a fixed
 * priority order. One private static handler, onAdFinished, holds the caller's completion
 * callback. showAd assigns it, and each network's finish event invokes it and then resets it to a
 * no-op. A delayed step in Start sets m_HasInitializedAdHandler, and until then every availability
 * check is false and caching does nothing. Cache results from the networks are relayed through
 * public static events.
 */
using UnityEngine;
using System;
using Prime31;
using ACE.Extensions.Unity;
using GoogleMobileAds.Api;


public class WIAdHandler: ACEMonoSingleton<WIAdHandler>
{
	private string ADMOB_AD_UNITY_ID = "YOUR_ADMOB_AD_UNIT_ID";
	private static string AD_COLONY_APP_ID = "YOUR_ADCOLONY_APP_ID";
	/// <summary>
	/// isAdAvailable checks only the first zone in this array, while AdColony.Configure receives
	/// all of them.
	/// </summary>
	private static string[] AD_COLONY_ZONE_IDS = new string[]{ "YOUR_ADCOLONY_ZONE_ID" };
	private static string AD_COLONY_APP_VERSION = "version:1.0,store:google";
	
	/// <summary>
	/// Set while a Chartboost interstitial cache request is outstanding so cacheAd does not send
	/// another; the interstitial cache success and failure handlers clear it.
	/// </summary>
	private static bool CHARTBOOST_IS_CACHING_AD = false;
	private static string CHARTBOOST_LOCATION = "None";
	private static string CHARTBOOST_APP_ID = "YOUR_CHARTBOOST_APP_ID";
	private static string CHARTBOOST_APP_SIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";
	
	private static string VUNGLE_APP_ID = "YOUR_VUNGLE_APP_ID";
	
	private static string LEADBOLT_APPID = "YOUR_LEADBOLT_APP_ID";

	/// <summary>
	/// Stays false until the delayed block in Start runs; until then isAdAvailable reports false
	/// for every provider and cacheAd returns at once.
	/// </summary>
	private static bool m_HasInitializedAdHandler = false;

	
	/// <summary>
	/// Replaced rather than added to, so a later ShowAd overrides a handler whose ad has not
	/// finished yet; resetCallback returns it to a no-op after each outcome.
	/// </summary>
	private static event Action<bool> onAdFinished = (a) => { };
	public static event Action<AdProvider> onCacheInterstitialSuccess = (a) => { };
	public static event Action<AdProvider> onCacheInterstitialFailed = (a) => { };
	
	public static event Action<AdProvider> onCacheVideoSuccess = (a) => { };
	public static event Action<AdProvider> onCacheVideoFailed = (a) => { };

	public static event Action onAdFrameworksInitialized = () => { };
	
	/// <summary>
	/// Subscribes to every network's events first, then schedules a block delayed by 1f that
	/// requests the first caches and sets the ready flag. onAdFrameworksInitialized is raised
	/// inside Start itself, not in that block, so a listener that checks IsAdAvailable at that
	/// point gets false.
	/// </summary>
	void Start()
	{
		initAdColony();
		initChartboost();
		initVungle();
		initLeadBolt();
		initAppGrade();
		
		ACETools.RunAfterDelay(()=>{
			LeadBolt.CacheAd(LeadBolt.AdType.Video);
			Prime31.Chartboost.cacheRewardedVideo(CHARTBOOST_LOCATION);
			Prime31.Chartboost.cacheInterstitial(CHARTBOOST_LOCATION);
			
			m_HasInitializedAdHandler = true;
		}, 1f);
		
		onAdFrameworksInitialized.Invoke();
		
		showBannerAd();
	}

	/// <summary>
	/// Requests a standard-size banner anchored at the bottom, using a request with default
	/// settings.
	/// </summary>
	private void showBannerAd()
	{
		BannerView bannerView = new BannerView(ADMOB_AD_UNITY_ID, AdSize.Banner, AdPosition.Bottom);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the banner with the request.
		bannerView.LoadAd(request);
	}

	#region Public functions
	
	/// <summary>
	/// When no provider is ready, the callback receives false once initialization is done; before
	/// that, showAd returns without calling it.
	/// </summary>
	public static void ShowAd(AdType type, Action<bool> callback)
	{
		showAd(getAvailableAdProvider(type), callback);
	}

	public static bool IsAdAvailable(AdType type)
	{
		return getAvailableAdProvider(type) != AdProvider.None;
	}

	/// <summary>
	/// Interstitials come only from Chartboost. Video tries Chartboost, AppGrade, AdColony, Vungle
	/// and then LeadBolt, and returns the first that reports a cached ad. Before the ready flag is
	/// set every check fails, so the result is None.
	/// </summary>
	private static AdProvider getAvailableAdProvider(AdType type)
	{
		if (type == AdType.Interstitial)
		{
			if (isAdAvailable(AdProvider.ChartboostInterstitial))
				return AdProvider.ChartboostInterstitial;
		}
		else if (type == AdType.Video)
		{
			if (isAdAvailable(AdProvider.ChartboostVideo))
				return AdProvider.ChartboostVideo;
			if (isAdAvailable(AdProvider.AppGradeVideo))
				return AdProvider.AppGradeVideo;
			if (isAdAvailable(AdProvider.AdColony))
				return AdProvider.AdColony;
			if (isAdAvailable(AdProvider.Vungle))
				return AdProvider.Vungle;
			if (isAdAvailable(AdProvider.LeadBoltVideo))
				return AdProvider.LeadBoltVideo;
		}

		return AdProvider.None;
	}

	private static void showAd(AdProvider provider, Action<bool> callback)
	{
		// Returns early only when both conditions hold; since the provider is always None while
		// uninitialized, the callback is dropped without a call. Once initialized, None goes on to
		// the switch and reports false.
		if (m_HasInitializedAdHandler == false && 
		    provider == AdProvider.None) { return; }
		
		if (callback != null)
			onAdFinished = callback;
		else
			onAdFinished = (a)=>{};
		
		// Tops up the Chartboost rewarded video before every show, whichever provider was picked.
		if (Prime31.Chartboost.hasCachedRewardedVideo(CHARTBOOST_LOCATION) == false)
			Prime31.Chartboost.cacheRewardedVideo(CHARTBOOST_LOCATION);

		switch (provider)
		{
			case AdProvider.ChartboostVideo:
				// Input through the main camera's UICamera is turned off while the video plays,
				// and Chartboost_didFinishRewardedVideoEvent turns it back on; Camera.main must
				// carry a UICamera component.
				Camera.main.GetComponent<UICamera>().enabled = false;
				Prime31.Chartboost.showRewardedVideo(CHARTBOOST_LOCATION);
				// Requests the next rewarded video right after showing this one.
				Prime31.Chartboost.cacheRewardedVideo(CHARTBOOST_LOCATION);
				break;
	
			case AdProvider.AppGradeVideo:
				AppGradeServices.ShowRewardedVideo();
				break;

			case AdProvider.AdColony:
				AdColony.ShowVideoAd();
				break;
	
			case AdProvider.ChartboostInterstitial:
				Prime31.Chartboost.showInterstitial(CHARTBOOST_LOCATION);
				break;
	
			case AdProvider.Vungle:
				Vungle.playAd(false, String.Empty, VungleOrientation.UserDefined);
				break;

			case AdProvider.LeadBoltVideo:
				LeadBolt.ShowAd(LeadBolt.AdType.Video, true);
				break;

			case AdProvider.None:
				// No ad is shown, so failure is reported at once and the handler is cleared so no
				// later network event calls it.
				onAdFinished(false);
				resetCallback();
				break;
		}
	}

	private static bool isAdAvailable(AdProvider provider)
	{
		if (m_HasInitializedAdHandler == false)
			return false;
		
		switch (provider)
		{
			case AdProvider.ChartboostVideo:
				return Prime31.Chartboost.hasCachedRewardedVideo(CHARTBOOST_LOCATION);

			case AdProvider.AppGradeVideo:
				return AppGradeServices.IsReadyRewardedVideo();
			
			case AdProvider.AdColony:
				return AdColony.IsVideoAvailable(AD_COLONY_ZONE_IDS[0]);
				
			case AdProvider.ChartboostInterstitial:
				return Prime31.Chartboost.hasCachedInterstitial(CHARTBOOST_LOCATION);

			case AdProvider.Vungle:
				return Vungle.isAdvertAvailable();

			case AdProvider.LeadBoltVideo:
				return LeadBolt.HasCached(LeadBolt.AdType.Video);

			default:
				return false;
		}
	}

	/// <summary>
	/// The AdColony and Vungle entries do nothing in cacheAd, and no entry does anything before the
	/// ready flag is set.
	/// </summary>
	public static void CacheAds()
	{
		cacheAd(AdProvider.ChartboostVideo);
		cacheAd(AdProvider.AppGradeVideo);
		cacheAd(AdProvider.ChartboostInterstitial);
		cacheAd(AdProvider.AdColony);
		cacheAd(AdProvider.Vungle);
		cacheAd(AdProvider.LeadBoltVideo);
	}
	
	private static void cacheAd(AdProvider provider)
	{
		if (m_HasInitializedAdHandler == false)
			return;

		switch (provider)
		{
			case AdProvider.AdColony: // Not manual caching
				break;

			case AdProvider.ChartboostVideo:
				Prime31.Chartboost.cacheRewardedVideo(CHARTBOOST_LOCATION);
				break;

			case AdProvider.AppGradeVideo:
				AppGradeServices.CacheRewardedVideo();
				break;

			case AdProvider.ChartboostInterstitial:
				// Skips the request when one is already in flight or an interstitial is already
				// cached.
				if (CHARTBOOST_IS_CACHING_AD == false && 
				    Prime31.Chartboost.hasCachedInterstitial(CHARTBOOST_LOCATION) == false)
				{
					CHARTBOOST_IS_CACHING_AD = true;
					Prime31.Chartboost.cacheInterstitial(CHARTBOOST_LOCATION);
				}
				break;

			case AdProvider.Vungle: // Not manual caching
				break;

			case AdProvider.LeadBoltVideo:
				LeadBolt.CacheAd(LeadBolt.AdType.Video);
				break;
		}
	}

    #endregion

    #region Private functions

    private static void initAdColony()
    {
        Debug.Log("Initializing AdColony...");
        AdColony.Configure(AD_COLONY_APP_VERSION, AD_COLONY_APP_ID, AD_COLONY_ZONE_IDS);
        AdColony.OnVideoFinished += AdColony_onAdFinish;
        AdColony.OnAdAvailabilityChange += AdColony_onAdAvailabilityChange;
    }

    private static void initChartboost()
    {
        Debug.Log("Initializing Chartboost...");
        Prime31.Chartboost.init(CHARTBOOST_APP_ID, CHARTBOOST_APP_SIGNATURE, CHARTBOOST_APP_ID, CHARTBOOST_APP_SIGNATURE, true);
        Prime31.Chartboost.didFinishInterstitialEvent += Chartboost_onAdFinish;
        Prime31.Chartboost.didFinishRewardedVideoEvent += Chartboost_didFinishRewardedVideoEvent;
        Prime31.Chartboost.didCompleteRewardedVideoEvent += Chartboost_didCompleteRewardedVideoEvent;
        Prime31.Chartboost.didCacheInterstitialEvent += Chartboost_didCacheInterstitialEvent;
        Prime31.Chartboost.didFailToCacheInterstitialEvent += Chartboost_didFailToCacheInterstitialEvent;
        Prime31.Chartboost.didCacheRewardedVideoEvent += Chartboost_didCacheRewardedVideoEvent;
        Prime31.Chartboost.didFailToLoadRewardedVideoEvent += Chartboost_didFailToLoadRewardedVideoEvent;
    }

    /// <summary>
    /// Restores the UI input turned off in showAd; the completion callback is called from the
    /// separate completion event, not here.
    /// </summary>
    private static void Chartboost_didFinishRewardedVideoEvent(string arg1, string arg2)
    {
        Camera.main.GetComponent<UICamera>().enabled = true;
    }

    private static void initVungle()
    {
        Debug.Log("Initializing Vungle...");
        Vungle.init(VUNGLE_APP_ID,VUNGLE_APP_ID);
        Vungle.onAdViewedEvent += Vungle_onAdFinish;
        Vungle.onCachedAdAvailableEvent += Vungle_onCachedAdAvailableEvent;
    }

    private static void initLeadBolt()
    {
        LeadBolt.Init(LEADBOLT_APPID);
        LeadBolt.OnAdFinished += LeadBolt_OnAdFinished;
    }

    private static void initAppGrade()
    {
        AppGradeServices.RewardedVideoResult += AppGradeServices_RewardedVideoResult;

        // Update the local state of supply
        AppGradeServices.CacheRewardedVideo();
    }

    #endregion

    #region Event handling

    /// <summary>
    /// Any AppGrade reward result counts as a completed view; the amount and placement are only
    /// logged.
    /// </summary>
    private static void AppGradeServices_RewardedVideoResult(int amount, string placement)
    {
        Debug.Log("ABC: User just watched an AppGrade video. Amount: " + amount + ", placement: " + placement);
        if (onAdFinished != null) onAdFinished(true);
        resetCallback();
    }

    private static void LeadBolt_OnAdFinished(bool viewCompleted)
    {
        if (onAdFinished != null) onAdFinished(viewCompleted);
        resetCallback();
    }

    /// <summary>
    /// Chartboost rewarded video success arrives through this event; the reward value is not used.
    /// </summary>
    private static void Chartboost_didCompleteRewardedVideoEvent(int reward)
    {
        Debug.Log("ABC: User just watched an Chartboost video and should get rewarded");
        if (onAdFinished != null) onAdFinished(true);
        resetCallback();
    }

    private static void Chartboost_didFailToLoadRewardedVideoEvent(string arg1, string arg2)
    {
        Debug.Log("Chartboost_didFailToLoadRewardedVideoEvent: " + arg1 + ", " + arg2);
    }

    private static void Chartboost_didCacheRewardedVideoEvent(string obj)
    {
        Debug.Log("Chartboost_didCacheRewardedVideoEvent: " + obj);
    }

    /// <summary>
    /// Clears the in-flight flag so cacheAd can ask again, then relays the failure.
    /// </summary>
    private static void Chartboost_didFailToCacheInterstitialEvent(string location, string somethingUndocumented)
    {
        CHARTBOOST_IS_CACHING_AD = false;
        onCacheInterstitialFailed(AdProvider.ChartboostInterstitial);
    }

    private static void Chartboost_didCacheInterstitialEvent(string location)
    {
        CHARTBOOST_IS_CACHING_AD = false;
        onCacheInterstitialSuccess(AdProvider.ChartboostInterstitial);
    }

    private static void AdColony_onAdFinish(bool adShown)
    {
        if (onAdFinished != null) onAdFinished(adShown);
        resetCallback();
    }

    /// <summary>
    /// AdColony availability changes go out through the interstitial cache events, with true
    /// reported as success and false as failure.
    /// </summary>
    private static void AdColony_onAdAvailabilityChange(bool isAvailable, string zone_id)
    {
        if (isAvailable)
        {
            onCacheInterstitialSuccess(AdProvider.AdColony);
		}
        else
        {
            onCacheInterstitialFailed(AdProvider.AdColony);
        }
    }

    /// <summary>
    /// Only "click" and "close" settle the callback: a click counts as completed and a close as not
    /// completed. Any other reason leaves the handler pending.
    /// </summary>
    private static void Chartboost_onAdFinish(string location, string reason)
    {
        Debug.Log("ABC: Chartboost_onAdFinish...: " + reason);
        bool viewCompleted = reason == "click";

        if (viewCompleted || reason == "close")
        {
            if (onAdFinished != null) onAdFinished(viewCompleted);
            resetCallback();
        }
    }

    private static void Vungle_onAdFinish(double timeWatched, double totalDuration)
    {
        // A view counts as complete at 80 percent of the duration: for a 30-second ad, 24 seconds
        // watched gives true and 23.9 gives false.
        bool viewCompleted = timeWatched >= (totalDuration * 0.8f);
        if (onAdFinished != null) onAdFinished(viewCompleted);
        resetCallback();
    }

    private static void Vungle_onCachedAdAvailableEvent()
    {
        onCacheInterstitialSuccess(AdProvider.Vungle);
    }

    #endregion

    private static void resetCallback()
    {
        onAdFinished = (a) => { };
    }

    /// <summary>
    /// Ties the AppGrade result subscription to whether this component is enabled.
    /// </summary>
    void OnEnable()
    {
        AppGradeServices.RewardedVideoResult += AppGradeServices_RewardedVideoResult;
    }

    void OnDisable()
    {
        AppGradeServices.RewardedVideoResult -= AppGradeServices_RewardedVideoResult;
    }
    
    /// <summary>
    /// None is the result when no network is ready, and showAd treats it as an immediate failure.
    /// </summary>
    public enum AdProvider
	{
		None,
		ChartboostInterstitial,
		ChartboostVideo,
		AdColony,
		Vungle,
		LeadBoltVideo,
		AppGradeVideo,
	}

	public enum AdType
	{
		Interstitial,
		Video
	}
}
