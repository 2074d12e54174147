/*
 * Wraps the AppTrackerAndroid bridge in a static helper. Init starts the session and hooks
 * internal log handlers. ShowAd and CacheAd turn an AdType into a placement string and request a
 * load. A per-kind flag records whether a cached event has arrived since the last show, and
 * HasCached reads that flag. The public events hand subscriptions straight to the bridge's own
 * events.
 */
using System;

public class LeadBolt
{
	/// <summary>
	/// Slot 0 is the interstitial flag and slot 1 the video flag; both start false until a cached
	/// event arrives.
	/// </summary>
	private static bool[] m_HasCached = new bool[2];

	/// <summary>
	/// Handlers attach to the bridge event itself, so they run alongside the internal logging
	/// handlers that Init adds.
	/// </summary>
	public static event Action<bool> OnAdFinished
	{
		add {
			AppTrackerAndroid.onMediaFinishedEvent += value;
		}
		remove {
			AppTrackerAndroid.onMediaFinishedEvent -= value;
		}
	}

	public static event Action<string> OnAdShown
	{
		add {
			AppTrackerAndroid.onModuleLoadedEvent += value;
		}
		remove {
			AppTrackerAndroid.onModuleLoadedEvent -= value;
		}
	}

	public static event Action<string, string, bool> OnAdFailed
	{
		add {
			AppTrackerAndroid.onModuleFailedEvent += value;
		}
		remove {
			AppTrackerAndroid.onModuleFailedEvent -= value;
		}
	}

	public static event Action<string> OnAdCached
	{
		add {
			AppTrackerAndroid.onModuleCachedEvent += value;
		}
		remove {
			AppTrackerAndroid.onModuleCachedEvent -= value;
		}
	}

	public static void Init( string appId )
	{
		AppTrackerAndroid.startSession( appId );

		AppTrackerAndroid.onMediaFinishedEvent += AppTracker_onMediaFinishedEvent;
		AppTrackerAndroid.onModuleCachedEvent += AppTracker_onModuleCachedEvent;
		AppTrackerAndroid.onModuleFailedEvent += AppTracker_onModuleFailedEvent;
	}

	public static void ShowAd(LeadBolt.AdType adType, bool cache = true)
	{
		UnityEngine.Debug.Log("LeadBolt: About to try show ad...");

		string placement = (adType == LeadBolt.AdType.Interstitional) ? LeadBolt.INTERSTITIONAL : LeadBolt.VIDEO;

		AppTrackerAndroid.loadModule(placement);

		// LeadBolt requires an additional request to see if there's a cached ad.
		m_HasCached[getAdIndex(placement)] = false;

		// With cache left true, showing an interstitial clears slot 0 and at once asks for the
		// next one, so HasCached turns true again only on the next cached event.
		if (cache)
			CacheAd(adType);
	}

	public static void CacheAd(LeadBolt.AdType adType)
	{
		UnityEngine.Debug.Log("LeadBolt: About to try cache ad...");

		string placement = (adType == LeadBolt.AdType.Interstitional) ? LeadBolt.INTERSTITIONAL : LeadBolt.VIDEO;

		AppTrackerAndroid.loadModuleToCache(placement);
	}

	public static bool HasCached(LeadBolt.AdType adType)
	{
		// The cast works because the enum values 0 and 1 match getAdIndex's slots.
		return m_HasCached[(int)adType];
	}

	private static int getAdIndex( string placement )
	{
		// Any placement other than the interstitial one maps to the video slot.
		return placement == LeadBolt.INTERSTITIONAL ? 0 : 1;
	}

	private static void AppTracker_onModuleCachedEvent( string placement )
	{
		UnityEngine.Debug.Log("LeadBolt: onModuleCachedEvent. Cached ad at placement: " + placement);

		m_HasCached[getAdIndex(placement)] = true;
	}

	private static void AppTracker_onModuleFailedEvent( string placement, string error, bool didFailToCache )
	{
		// Failures are only logged; the cached flag is left as it was.
		if (didFailToCache)
		{
			UnityEngine.Debug.Log("LeadBolt: onModuleFailedEvent. Failed to cache ad at placement: " + placement + ", with error: " + error);
		}
		else
		{
			UnityEngine.Debug.Log("LeadBolt: onModuleFailedEvent. Failed to load/show ad at placement: " + placement + ", with error: " + error);
		}
	}

	private static void AppTracker_onMediaFinishedEvent( bool didCompleteView )
	{
		UnityEngine.Debug.Log("LeadBolt: onMediaFinishedEvent. User completed watching the video: " + didCompleteView);
	}

	public enum AdType
	{
		Interstitional  = 0,
		Video			= 1,
	}

	public const string INTERSTITIONAL	= "inapp";
	public const string VIDEO			= "video";
}
