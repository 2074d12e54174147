/*
 * A MonoBehaviour singleton that sets up the AppGrade bridge and exposes static show, readiness,
 * cache and icon-view calls. These all forward to AppGradeManager, using "None" when no placement
 * is given. In Awake it runs Init, registers its own GameObject name with the proxy, and turns
 * logging off if the settings say so. Its public string-taking methods receive results for
 * rewarded offerwalls and videos. They parse each message into an error code and a mission id and
 * raise the matching static event.
 */
using UnityEngine;
using System;

public class AppGradeServices : TASingleton<AppGradeServices>{
	/// <summary>
	/// These two strings only tag which event a result message belongs to. handleResultEvent
	/// compares against them to choose the event.
	/// </summary>
	public static string REWARDED_OFFERWALL_EVENT_NAME = "rewardedAdResult";
	public static string REWARDED_VIDEO_AD_EVENT_NAME = "rewardedVideoAdResult";
	
	/// <summary>
	/// Subscribers receive the parsed error code and the mission id from the result message.
	/// </summary>
	public static event Action<int, string> RewardedOfferwallResult;
	public static event Action<int, string> RewardedVideoResult;
	/// <summary>
	/// videoloadded checks this only for null to decide whether to log. It never raises it.
	/// </summary>
	public static event Action VideoLoadState;
	/// <summary>
	/// Used by doUnityPause to remember whether time is stopped and what time scale to restore.
	/// </summary>
	private static bool isPaused = false;
	private static bool shouldPause = false;
	private static float lastTimeScale = 0f;
	
    /// <summary>
    /// Called when the scene starts.
    /// </summary>
    void Awake()
    {
		// Runs when the object first loads, so the proxy exists before any static call made from
		// another object's Start.
		Initialize();
		
		if(AppGradeSettings.GetEnableLogging() == false)
			SetLogOff();
    }

	/// <summary>
    /// Initialize the Unity3D (Android) plugin.
    /// </summary>
	public void Initialize()
	{
		// Init must come first: SetGameObjectName calls through the proxy that Init creates.
		AppGradeManager.Init();
		
		Debug.Log("AppGradeServices:Initialize " + this.gameObject.name);
		AppGradeManager.SetGameObjectName(this.gameObject.name);
	}
	
    ///Show

	/// <summary>
    /// Shows the interstitial.
    /// </summary>
    public static bool ShowInterstitial()
	{
		return AppGradeManager.ShowInterstitial("None");
	}
	
	/// <summary>
    /// Shows the interstitial with the specified placement.
    /// </summary>
	/// <param name="placementName">Placement name.</param>
	public static bool ShowInterstitial(string placementName)
	{
		return AppGradeManager.ShowInterstitial(placementName);
	}
	
	/// <summary>
    /// Shows the rewarded offerwall.
    /// </summary>
	public static bool ShowRewardedOfferwall()
	{
		return AppGradeManager.ShowRewardedOfferwall("None");
	}
	
	/// <summary>
    /// Shows the rewarded offerwall with the specified placement.
    /// </summary>
	/// <param name="placementName">Placement name.</param>
	public static bool ShowRewardedOfferwall(string placementName)
	{
		return AppGradeManager.ShowRewardedOfferwall(placementName);
	}
	
	/// <summary>
    /// Shows the rewarded video.
    /// </summary>
	public static bool ShowRewardedVideo()
	{
		return AppGradeManager.ShowRewardedVideo("None");
	}
	
	/// <summary>
    /// Shows the rewarded video with the specified placement.
    /// </summary>
	/// <param name="placementName">Placement name.</param>
	public static bool ShowRewardedVideo(string placementName)
	{
		return AppGradeManager.ShowRewardedVideo(placementName);
	}
	
	/// <summary>
    /// Shows the interstitial video.
    /// </summary>
	public static bool ShowInterstitialVideo()
	{
		return AppGradeManager.ShowInterstitialVideo("None");
	}
	
	/// <summary>
    /// Shows the interstitial video with the specified placement.
    /// </summary>
	/// <param name="placementName">Placement name.</param>
	public static bool ShowInterstitialVideo(string placementName)
	{
		return AppGradeManager.ShowInterstitialVideo(placementName);
	}
	
	/// <summary>
    /// Shows the icon view.
    /// </summary>
	public static bool ShowIconView()
	{
		return AppGradeManager.ShowIconView("None");
	}
	
    ///Is Ready	
	
	/// <summary>
    /// Is the rewarded video ready.
    /// </summary>
    /// <returns><c>true</c>, if rewarded video was ready, <c>false</c> otherwise.</returns>
	public static bool IsReadyRewardedVideo()
	{
		return AppGradeManager.IsReadyRewardedVideo("None");
	}
	
	/// <summary>
    /// Is the rewarded video ready with the specified placement.
	/// </summary>
    /// <returns><c>true</c>, if rewarded video was ready with the specified placement , <c>false</c> otherwise.</returns>
	/// <param name="placementName">Placement name.</param>
	public static bool IsReadyRewardedVideo(string placementName)
	{
		return AppGradeManager.IsReadyRewardedVideo(placementName);
	}
	
	/// <summary>
    /// Is the interstitial video ready.
    /// </summary>
    /// <returns><c>true</c>, if interstitial video was ready, <c>false</c> otherwise.</returns>
	public static bool IsReadyInterstitialVideo()
	{
		return AppGradeManager.IsReadyInterstitialVideo("None");
	}
	
	/// <summary>
    /// Is the interstitial video ready with the specified placement.
    /// </summary>
    /// <returns><c>true</c>, if interstitial video ready with the specified placement , <c>false</c> otherwise.</returns>
	/// <param name="placementName">Placement name.</param>
	public static bool IsReadyInterstitialVideo(string placementName)
	{
		return AppGradeManager.IsReadyInterstitialVideo(placementName);
	}
	
	/// <summary>
    /// Is the interstitial ready.
    /// </summary>
	public static bool IsReadyInterstitial()
	{
		return AppGradeManager.IsReadyInterstitial("None");
	}
	
	/// <summary>
    /// Is the interstitial ready with the specified placement.
	/// <param name="placementName">Placement name.</param>
    /// </summary>
	public static bool IsReadyInterstitial(string placementName)
	{
		return AppGradeManager.IsReadyInterstitial(placementName);
	}
	
	/// <summary>
    /// Is the rewarded offerwall ready.
	/// </summary>
	public static bool IsReadyRewardedOfferwall()
	{
		return AppGradeManager.IsReadyRewardedOfferwall("None");
	}
	
	/// <summary>
    /// Is the rewarded offerwall ready with the specified placement.
    /// <param name="placementName">Placement name.</param>
	/// </summary>
	public static bool IsReadyRewardedOfferwall(string placementName)
	{
		return AppGradeManager.IsReadyRewardedOfferwall(placementName);
	}
	
	///Cache
	
	/// <summary>
    /// Cache the interstitial.
	/// </summary>
	public static void CacheInterstitial()
	{
		AppGradeManager.CacheInterstitial("None");
	}
	
	/// <summary>
    /// Cache the interstitial with the specified placement.
    /// <param name="placementName">Placement name.</param>
    /// </summary>
	public static void CacheInterstitial(string placementName)
	{
		AppGradeManager.CacheInterstitial(placementName);
	}
	
	/// <summary>
    /// Cache the rewarded offerwall.
    /// </summary>
	public static void CacheRewardedOfferwall()
	{
		AppGradeManager.CacheRewardedOfferwall("None");
	}
	
	/// <summary>
    /// Cache the rewarded offerwall with the specified placement.
    /// <param name="placementName">Placement name.</param>
    /// </summary>
	public static void CacheRewardedOfferwall(string placementName)
	{
		AppGradeManager.CacheRewardedOfferwall(placementName);
	}
	
	/// <summary>
    /// Cache the rewarded video.
    /// </summary>
	public static void CacheRewardedVideo()
	{
		AppGradeManager.CacheRewardedVideo("None");
	}
	
	/// <summary>
    /// Cache the rewarded video  with the specified placement.
    /// <param name="placementName">Placement name.</param>
    /// </summary>
	public static void CacheRewardedVideo(string placementName)
	{
		AppGradeManager.CacheRewardedVideo(placementName);
	}
	
	/// <summary>
    /// Cache the interstitial video.
    /// </summary>
	public static void CacheInterstitialVideo()
	{
		AppGradeManager.CacheInterstitialVideo("None");
	}
	
	/// <summary>
    /// Cache the interstitial video  with the specified placement.
    /// <param name="placementName">Placement name.</param>
    /// </summary>
	public static void CacheInterstitialVideo(string placementName)
	{
		AppGradeManager.CacheInterstitialVideo(placementName);
	}
	
	/// <summary>
    /// Cache the icon view.
    /// </summary>
	public static void CacheIconView()
	{
		AppGradeManager.CacheIconView("None");
	}
	
	/// <summary>
    /// Cache the icon view  with the specified placement.
    /// <param name="placementName">Placement name.</param>
    /// </summary>
	public static void CacheIconView(string placementName)
	{
		AppGradeManager.CacheIconView(placementName);
	}
	
	/// <summary>
    /// Receives the rewarded offerwall result from the plugin.
    /// </summary>
	public void rewardedOfferwallResultEvent(string message) 
	{
		// Both receivers pass the raw message on with their event tag, so parsing lives in one
		// place.
		handleResultEvent(message,REWARDED_OFFERWALL_EVENT_NAME);	
	}
	
	/// <summary>
    /// Receives the rewarded video result from the plugin.
    /// </summary>
	public void rewardedVideoAdResultEvent(string message) 
	{
		handleResultEvent(message,REWARDED_VIDEO_AD_EVENT_NAME);	
	}
	
	/// <summary>
    /// Sets the icon view configuration.
    /// </summary>
	public static void SetIconViewConfiguration(int height, int width, IconViewPositionAnchor anchorPosition, int xOffset, int yOffset)
	{
		AppGradeManager.SetIconViewConfiguration(height, width, (int)anchorPosition,xOffset, yOffset);
	}
	
	/// <summary>
    /// Hides the icon view.
    /// </summary>
	public static void HideIconView()
	{
		AppGradeManager.HideIconView();
	}
	
	/// <summary>
    /// Gets the SDK version on Android.
    /// <returns>sdkVersion</returns>
    /// </summary>
	public static string GetSDKVersion()
	{
		string sdkVersion = AppGradeManager.GetSDKVersion();

		return sdkVersion;	
	}
	
	/// <summary>
    /// Gets the Plugin version on Android.
	/// <returns>pluginVersion</returns>
    /// </summary>
	public static string GetUnityPluginVersion()
	{
		string pluginVersion = AppGradeManager.GetUnityPluginVersion();
		
		return pluginVersion;
	}
	
	/// <summary>
    /// Turns the log off.
    /// </summary>
	public static void SetLogOff()
	{
		AppGradeManager.SetLogOff();
	}
	
	/// <summary>
    /// Event result handler.
    /// <param name="message">Message.</param>
    /// <param name="eventName">Event name.</param>
    /// </summary>
	void handleResultEvent(string message, string eventName)
	{
		// Continues if either event has a subscriber. It then raises only the event matching
		// eventName, and only if that event has one.
		if(RewardedVideoResult != null || RewardedOfferwallResult != null)
		{
			//If there is a consumer
			if(message == null)
			{
				Debug.LogWarning("AppGradeServices:handleResultEvent: no message was found");
				return;
			}
			
			// Any message containing "failure" is logged as a warning and dropped, so no event is
			// raised.
			if(message.Contains("failure"))
			{
				//we will print warning if failed, in order not to stop execution
				Debug.LogWarning("AppGradeServices:handleResultEvent: listener has failed, check the logs");
				return;
			}
			
			// The expected format is "code|missionId". A code such as "0.0" keeps only the part
			// before the dot. For example, "3.0|m1" gives errorCode 3 and missionId "m1". A
			// non-numeric code makes Int32.Parse throw.
			string[] results = message.Split('|');
			int errorCode = 0;
			
			if(results[0].Contains("."))
			{
				string[] tmpString = results[0].Split('.');
				errorCode = Int32.Parse(tmpString[0]);
			}
			else
			{
				errorCode = Int32.Parse(results[0]);
			}
			
			string missionId = results[1];
			
			if(eventName.Equals(AppGradeServices.REWARDED_OFFERWALL_EVENT_NAME) && RewardedOfferwallResult != null)
				RewardedOfferwallResult(errorCode, missionId);
			
			if(eventName.Equals(AppGradeServices.REWARDED_VIDEO_AD_EVENT_NAME) && RewardedVideoResult != null)
				RewardedVideoResult(errorCode, missionId);
		}
		else
		{
			Debug.LogWarning("AppGradeServices:handleResultEvent: no event listener have been defined");
		}
	}

    /// <summary>
    /// Handle result of video loadding
    /// </summary>
    /// <param name="message">Message.</param>
    public void videoloadded(string message)
    {
        if (VideoLoadState != null)
        {
            if (message == null)
            {
                Debug.LogWarning("AppGradeServices:videoloadded: no message was found");
                return;
            }

            // bool.Parse accepts "true" or "false" in any letter case. Any other text throws
            // FormatException.
            bool isFinished = bool.Parse(message);
            if (isFinished)
            {
                Debug.Log("AppGradeServices:videoloadded: download finished");
            }
            else
            {
                //failure
                Debug.Log("AppGradeServices:videoloadded: download not finished");
            }
        }
        else
        {
            Debug.LogWarning("AppGradeServices:videoloadded: no event listener have been defined");
        }
    }
		
	/// <summary>
    /// Destroys the plugin.
    /// </summary>
	void OnDestroy()
	{
		// Releases the proxy when this object is destroyed. Later static calls still go to the
		// same _plugin reference.
		AppGradeManager.Destroy();
	}

    /*
    * Pause Unity SDK
    */
    private static void doUnityPause(bool pause, bool setShouldPause)
    {
        // shouldPause is stored on every call, whichever branch runs.
        shouldPause = setShouldPause;

        //only stop time on the first pause, and not again when paused again.
        //but always restore the time scale when resuming.
        if (pause && !isPaused)
        {
            // Example: timeScale 1 and pause saves 1 and sets 0. A second pause keeps the saved 1,
            // and resume restores 1.
            lastTimeScale = Time.timeScale;
            Time.timeScale = 0f;
            isPaused = true;
        }
        else if (!pause && isPaused)
        {
            Time.timeScale = lastTimeScale;
            isPaused = false;
        }
    }

    /// <summary>
    /// Checks the SDK status.
    /// </summary>
	public static string CheckPluginStatus()
	{
		return AppGradeManager.CheckPluginStatus();
	}
	
}
