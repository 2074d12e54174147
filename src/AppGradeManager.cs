/*
 * Static wrapper over the AppGrade Java proxy on Android. Init fetches the proxy from
 * ProxyFactory, initializes it with the app UUID from AppGradeSettings, and tells it which ad
 * types to cache. When icon views are cached, Init also passes their size and position. Every
 * other method forwards one call to that proxy through _plugin, so Init must run before any of
 * them. Each show, readiness and cache method treats the placement "None" as the cue to call the
 * Java overload without a placement argument.
 */
using UnityEngine;
using System;

public class AppGradeManager
{
	/// <summary>
	/// Set to true only at the end of a successful Init.
	/// </summary>
	private static bool initialized;
	
	/// <summary>
	/// The Java proxy that every call goes through. It stays null until Init runs.
	/// </summary>
	private static AndroidJavaObject _plugin;
	
	static string logPrefix = "AppGradeManager";
		
	private static bool CheckInitialized()
	{
		if( initialized )
			return true;
		
		return false;
	}
	
	public static void Init() 
	{	
		// The using block releases the Java class handle. The proxy object it returns is kept in
		// _plugin.
		using( var agProxyClass = new AndroidJavaClass( "com.appgrade.sdk.unity.bridge.ProxyFactory" ) ) 
		{
			_plugin = agProxyClass.CallStatic<AndroidJavaObject>( "getAGProxy" );
			
			Debug.Log("AppGradeManager: App id:" + AppGradeSettings.getAppGradeAppUUID());
			// The proxy is initialized with the UUID before the cache flags are sent.
			_plugin.Call( "initialize", AppGradeSettings.getAppGradeAppUUID() );
			
			// The five flags are passed by position: interstitial, offerwall, rewarded video,
			// interstitial video, icon view.
			_plugin.Call("initCache"
						,AppGradeSettings.getCacheInterstitial()
				        ,AppGradeSettings.getCacheRewardedOfferwall()
				        ,AppGradeSettings.getCacheRewardedVideo()
						,AppGradeSettings.getCacheInterstitialVideo()
						,AppGradeSettings.getCacheIconView());
						
			if (AppGradeSettings.getCacheIconView())
			{
				// The anchor enum is passed as its int value, since the Java call takes plain
				// ints.
				SetIconViewConfiguration(AppGradeSettings.GetIconViewHeight()
										,AppGradeSettings.GetIconViewWidth()
										,(int)AppGradeSettings.GetIconViewPositionAnchor()
										,AppGradeSettings.GetIconViewOffestX()
										,AppGradeSettings.GetIconViewOffestY());
			}
			
			initialized = true;
		}
		
		Debug.Log(logPrefix + ": AppGradeManager: init done");
	}
		
	//--- Show functions
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the interstitial ad, defaults to 'None'
	 * 
	 * Returns:
	 * 
	 * bool - result reported by the plugin
	 * 
	*/
	public static bool ShowInterstitial(string placementName = "None") 
	{
		bool adStatus;
		
		// The exact string "None" picks the Java overload with no placement. Any other name is
		// passed through. A null placementName throws here, because Equals is called on it.
		if(placementName.Equals("None"))
			adStatus = _plugin.Call<bool>( "showInterstitial");
		else
			adStatus = _plugin.Call<bool>( "showInterstitial", placementName );
	
		return adStatus;
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the rewarded offerwall, defaults to 'None'
	 * 
	 * Returns:
	 * 
	 * bool - result reported by the plugin
	 * 
	*/
	public static bool ShowRewardedOfferwall(string placementName = "None") 
	{
		bool adStatus;
		
		// Same "None" rule as ShowInterstitial, calling showRewardedOfferwall.
		if(placementName.Equals("None"))
			adStatus = _plugin.Call<bool>( "showRewardedOfferwall");
		else
			adStatus = _plugin.Call<bool>( "showRewardedOfferwall", placementName );
	
		return adStatus;
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the rewarded video ad, defaults to 'None'
	 * 
	 * Returns:
	 * 
	 * bool - result reported by the plugin
	 * 
	*/
	public static bool ShowRewardedVideo(string placementName = "None") 
	{
		bool adStatus;
		
		if(placementName.Equals("None"))
			adStatus = _plugin.Call<bool>( "showRewardedVideo");
		else
			adStatus = _plugin.Call<bool>( "showRewardedVideo", placementName );
		
		return adStatus;
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the interstitial video ad, defaults to 'None'
	 * 
	 * Returns:
	 * 
	 * bool - result reported by the plugin
	 * 
	*/
	public static bool ShowInterstitialVideo(string placementName = "None")
	{
		bool adStatus;
		
		if(placementName.Equals("None"))
			adStatus = _plugin.Call<bool>( "showInterstitialVideo");
		else
			adStatus = _plugin.Call<bool>( "showInterstitialVideo", placementName );
		
		return adStatus;
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the icon view, defaults to 'None'
	 * 
	 * Returns:
	 * 
	 * bool - result reported by the plugin
	 * 
	*/
	public static bool ShowIconView(string placementName = "None")
	{
		bool adStatus;
		
		if(placementName.Equals("None"))
			adStatus = _plugin.Call<bool>( "showIconView");
		else
			adStatus = _plugin.Call<bool>( "showIconView", placementName );
		
		return adStatus;
	}
	
	//--- Check availability functions
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the rewarded video ad, defaults to 'None'
	 * 
	 * Returns:
	 * 
	 * bool - true if ad ready, false if ad not ready or limit reached
	 * 
	*/
	public static bool IsReadyRewardedVideo(string placementName = "None")
	{
		bool adStatus;
		
		// The readiness checks follow the same pattern and return the proxy's answer unchanged.
		if(placementName.Equals("None"))
			adStatus = _plugin.Call<bool>( "isRewardedVideoReady");
		else
			adStatus = _plugin.Call<bool>( "isRewardedVideoReady", placementName );
		
		return adStatus;
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the interstitial video ad, defaults to 'None'
	 * 
	 * Returns:
	 * 
	 * bool - true if ad ready, false if ad not ready or limit reached
	 * 
	*/
	public static bool IsReadyInterstitialVideo(string placementName = "None")
	{
		bool adStatus;
		
		if(placementName.Equals("None"))
			adStatus = _plugin.Call<bool>( "isInterstitialVideoReady");
		else
			adStatus = _plugin.Call<bool>( "isInterstitialVideoReady", placementName );
		
		return adStatus;
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the interstitial ad, defaults to 'None'
	 * 
	 * Returns:
	 * 
	 * bool - true if ad ready, false if ad not ready or limit reached
	 * 
	*/
	public static bool IsReadyInterstitial(string placementName = "None") 
	{
		bool adStatus;
		
		if(placementName.Equals("None"))
			adStatus = _plugin.Call<bool>( "isInterstitialReady");
		else
			adStatus = _plugin.Call<bool>( "isInterstitialReady", placementName );
		
		return adStatus;
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the rewarded offerwall, defaults to 'None'
	 * 
	 * Returns:
	 * 
	 * bool - true if ad ready, false if ad not ready or limit reached
	 * 
	*/
	public static bool IsReadyRewardedOfferwall(string placementName = "None") 
	{
		bool adStatus;
		
		if(placementName.Equals("None"))
			adStatus = _plugin.Call<bool>( "isRewardedOfferwallReady");
		else
			adStatus = _plugin.Call<bool>( "isRewardedOfferwallReady", placementName );
		
		return adStatus;
	}
	
	//--- Cache functions
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the interstitial ad, defaults to 'None'
	 * 
	*/
	public static void CacheInterstitial(string placementName = "None")
	{		
		Debug.Log( logPrefix + " AppGradeManager: CacheInterstitial() activated");
		// The cache methods return nothing. They only ask the proxy to fetch an ad for the
		// placement, or for the default placement when the name is "None".
		if(placementName.Equals("None"))
			_plugin.Call("cacheInterstitial");
		else
			_plugin.Call("cacheInterstitial", placementName);
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the rewarded offerwall, defaults to 'None'
	 * 
	*/
	public static void CacheRewardedOfferwall(string placementName = "None")
	{		
		Debug.Log( logPrefix + " AppGradeManager: CacheRewardedOfferwall() activated");
		if(placementName.Equals("None"))
			_plugin.Call("cacheOfferwall");
		else
			_plugin.Call("cacheOfferwall", placementName);
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the rewarded video ad, defaults to 'None'
	 * 
	*/
	public static void CacheRewardedVideo(string placementName = "None")
	{		
		Debug.Log( logPrefix + " AppGradeManager: CacheRewardedVideo activated");
		if(placementName.Equals("None"))
			_plugin.Call("cacheRewardedVideo");
		else
			_plugin.Call("cacheRewardedVideo",placementName);
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the interstitial video ad, defaults to 'None'
	 * 
	*/
	public static void CacheInterstitialVideo(string placementName = "None")
	{		
		Debug.Log( logPrefix + " AppGradeManager: CacheInterstitialVideo activated");
		if(placementName.Equals("None"))
			_plugin.Call("cacheInterstitialVideo");
		else
			_plugin.Call("cacheInterstitialVideo",placementName);
	}
	
	/*
	 * Parameters:
	 * 
	 * placementName - Placement name assigned to the icon view, defaults to 'None'
	 * 
	*/
	public static void CacheIconView(string placementName = "None")
	{		
		Debug.Log( logPrefix + " AppGradeManager: CacheIconView activated");
		if(placementName.Equals("None"))
			_plugin.Call("cacheIconView");
		else
			_plugin.Call("cacheIconView",placementName);
	}
	
	//--- Configuration functions
	/*
	 * Parameters:
	 * 
	 * height - Icon view height in px
	 * 
	 * width - Icon view width in px
	 * 
	 * anchorPosition - Icon view anchor point
	 * 
	 * xOffset - Icon view xOffset in px
	 * 
	 * yOffset - Icon view yOffset in px
	 * 
	*/
	public static void SetIconViewConfiguration(int height, int width, int anchorPosition, int xOffset, int yOffset)
	{
		Debug.Log( logPrefix + " AppGradeManager: SetIconViewConfiguration ");
		// The argument order height, width, anchor, xOffset, yOffset must match the Java method's
		// parameter order.
		_plugin.Call("setIconViewConfiguration", height, width, anchorPosition, xOffset, yOffset);
	}
	
	public static void HideIconView()
	{
		Debug.Log( logPrefix + " AppGradeManager: HideIconView ");
		_plugin.Call("hideIconView");
	}
	
	//// Common functions
	public static void Destroy()
	{
		Debug.Log( logPrefix + " AppGradeManager: Destroy");
		// Called from AppGradeServices.OnDestroy when its GameObject goes away.
		_plugin.Call("destroy");
	}
	
	public static void SetGameObjectName(string name)
	{
		Debug.Log( logPrefix + " AppGradeManager: SetGameObjectName " + name );
		// AppGradeServices passes its own GameObject name here right after Init.
		_plugin.Call("setGameObjectName", name);
	}

    /*
	 * 
	 * Gets the sdk version on Android (Core-Java-SDK)
	 * 
	*/
	public static string GetSDKVersion()
	{
		string sdkVersion = _plugin.Call<string>( "getSDKVersion");
		
		return sdkVersion;
	}

	/*
	 * 
	 * Gets the unity plugin version
	 * 
	*/
	public static string GetUnityPluginVersion()
	{
		string pluginVersion = _plugin.Call<string>( "getUnityPluginVersion");
		
		return pluginVersion;
	}
	
	public static void SetLogOff()
	{
		_plugin.Call( "setLogOff");
	}
	
	/*
	 * 
	 * Plugin status functions
	 * 
	*/
	public static string CheckPluginStatus()
	{
		// Returns whatever string the proxy's "test" method gives back.
		return _plugin.Call<string>("test");
	}
	
	private static void CheckPlugin()
	{
		// Only logs whether Init has set the proxy. It does not change any state.
		if(_plugin == null)
		{
			Debug.Log(logPrefix + " AppGradeManager: _plugin still null!!! ");
		}
		else
		{
			Debug.Log(logPrefix + " AppGradeManager: _plugin initialized");
		}
	}
}
