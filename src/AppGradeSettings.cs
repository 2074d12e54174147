/*
 * A ScriptableObject holding the AppGrade settings: app UUID, which ad types to cache, icon view
 * size, offsets and anchor, and logging. All access goes through one shared object, loaded from
 * Resources on first use, or created in memory with defaults when no asset is found. The static
 * getters feed AppGradeManager.Init. The instance setters write to that shared object, not to the
 * object they are called on. Reading the UUID while it still equals the placeholder logs a
 * one-time warning.
 */
using UnityEngine;
using System;

/*
 * Settings container for App Grade SDK.
 */
public class AppGradeSettings : ScriptableObject
{
	//--- Class methods ------------------------------------------------------------------------------------------------------

	private const string appgradeSettingsAssetName = "AppGradeSettings";
	private const string appgradeSettingsPath = "AppGrade/Resources";
	private const string appgradeSettingsAssetNameExtention = ".asset";
	/// <summary>
	/// The default UUID. getAppGradeAppUUID compares against it to detect a UUID that has not been
	/// set.
	/// </summary>
	private const string appExampleAppID = "Write Here your Application UUID";
	
	private const string exampleCredentialsWarning = "AppGrade: Please note you are using an example App ID! Go to the dashboard and replace these with an App ID & App Signature from your account! For any support email us: <email>";

	/// <summary>
	/// Filled lazily by Instance and shared by every getter and setter.
	/// </summary>
	private static AppGradeSettings instance;

	[SerializeField]
	public bool cacheInterstitial = false;
	[SerializeField]
	public bool cacheRewardedOfferwall = false;
	[SerializeField]
	public bool cacheRewardedVideo = false;
	[SerializeField]
	public bool cacheInterstitialVideo = false;
	[SerializeField]
	public bool cacheIconView = false;
	[SerializeField]
	public int iconViewHeight = 0;
	[SerializeField]
	public int iconViewWidth = 0;
	
	[SerializeField]
	public int iconViewOffestX = 0;
	[SerializeField]
	public int iconViewOffestY = 0;
	
	[SerializeField]
	public string appGradeAppUUID  = appExampleAppID;
	
	[SerializeField]
	public bool enableLogging = true;
	
	[SerializeField]
	public IconViewPositionAnchor iconViewPositionAnchor = IconViewPositionAnchor.TOP_LEFT;
	
	static bool credentialsWarning = false;
	
	/*
	 * Internal preferences object accessor.
	 */
	static AppGradeSettings Instance
	{
		get
		{
			if( instance == null )
			{
				// Looks up an asset named "AppGradeSettings" in any Resources folder. When there
				// is none, the created instance holds only the field defaults and lives only in
				// memory.
				instance = Resources.Load( appgradeSettingsAssetName ) as AppGradeSettings;
				if( instance == null )
				{
					// If not found, autocreate the asset object.
					instance = ScriptableObject.CreateInstance<AppGradeSettings>();
				}
			}
			
			return instance;
		}
	}
	
	/*
	 * Set the App Grade App Uuid.
	 */
	public void SetAppGradeAppUUID( string id )
	{
		// Writes to Instance rather than this, so calling the setter on any AppGradeSettings
		// object changes the shared settings.
		if( !Instance.appGradeAppUUID.Equals( id ) )
		{
			Instance.appGradeAppUUID = id;
		}
	}
	
	/*
	 * Get the App Grade App Uuid.
	 */
	public static string getAppGradeAppUUID()
	{
		// The warning fires at most once, but the placeholder value is still returned.
		if( Instance.appGradeAppUUID.Equals( appExampleAppID ) )
		{
			CredentialsWarning();
		}
		return Instance.appGradeAppUUID;
	}
	
	public void SetCacheInterstitial( bool interstitialMode )
	{
		if( Instance.cacheInterstitial != interstitialMode )
		{
			Instance.cacheInterstitial = interstitialMode;
		}
	}
	
	public static bool getCacheInterstitial()
	{
		return Instance.cacheInterstitial;
	}
	
	
	public void SetCacheRewardedOfferwall( bool offerwallMode )
	{
		if( Instance.cacheRewardedOfferwall != offerwallMode )
		{
			Instance.cacheRewardedOfferwall = offerwallMode;
		}
	}
	
	public static bool getCacheRewardedOfferwall()
	{
		return Instance.cacheRewardedOfferwall;
	}
	
	public void SetCacheInterstitialVideo( bool videoMode )
	{
		if( Instance.cacheInterstitialVideo != videoMode )
		{
			Instance.cacheInterstitialVideo = videoMode;
		}
	}
	
	public static bool getCacheInterstitialVideo()
	{
		return Instance.cacheInterstitialVideo;
	}
	
	public void SetCacheRewardedVideo( bool videoMode )
	{
		if( Instance.cacheRewardedVideo != videoMode )
		{
			Instance.cacheRewardedVideo = videoMode;
		}
	}
	
	public static bool getCacheRewardedVideo()
	{
		return Instance.cacheRewardedVideo;
	}
	
	public void SetCacheIconView( bool iconViewState )
	{
		if( Instance.cacheIconView != iconViewState )
		{
			Instance.cacheIconView = iconViewState;
		}
	}
	
	public static bool getCacheIconView()
	{
		return Instance.cacheIconView;
	}
	
	
	
	public void SetEnableLogging( bool loggingMode )
	{
		if( Instance.enableLogging != loggingMode )
		{
			Instance.enableLogging = loggingMode;
		}
	}
	
	public static bool GetEnableLogging()
	{
		return Instance.enableLogging;
	}
	
	public static IconViewPositionAnchor GetIconViewPositionAnchor()
	{
		return Instance.iconViewPositionAnchor;
	}
	
	public void SetIconViewPositionAnchor( IconViewPositionAnchor anchorPosition )
	{
		if( Instance.iconViewPositionAnchor != anchorPosition )
		{
			Instance.iconViewPositionAnchor = anchorPosition;
		}
	}
	
	public static int GetIconViewHeight()
	{
		return Instance.iconViewHeight;
	}
	
	/// <summary>
	/// Despite the name, this sets only the height. Width has its own setter.
	/// </summary>
	public void SetIconViewDimensions( int iconViewInputHeight )
	{
		if( Instance.iconViewHeight != iconViewInputHeight )
		{
			Instance.iconViewHeight = iconViewInputHeight;
		}
	}

	public static int GetIconViewWidth()
	{
		return Instance.iconViewWidth;
	}
	
	public void SetIconViewWidth( int iconViewInputWidth )
	{
		if( Instance.iconViewWidth != iconViewInputWidth )
		{
			Instance.iconViewWidth = iconViewInputWidth;
		}
	}
	
	public static int GetIconViewOffestX()
	{
		return Instance.iconViewOffestX;
	}
	
	public void SetIconViewOffestX( int iconViewInputOffestX )
	{
		if( Instance.iconViewOffestX != iconViewInputOffestX )
		{
			Instance.iconViewOffestX = iconViewInputOffestX;
		}
	}
	
	public static int GetIconViewOffestY()
	{
		return Instance.iconViewOffestY;
	}
	
	public void SetIconViewOffestY( int iconViewInputOffestY )
	{
		if( Instance.iconViewOffestY != iconViewInputOffestY )
		{
			Instance.iconViewOffestY = iconViewInputOffestY;
		}
	}
	
	private static void CredentialsWarning()
	{
		// The static flag limits the warning to one log until the static state is reset.
		if( !credentialsWarning )
		{
			credentialsWarning = true;
			Debug.LogWarning( exampleCredentialsWarning );
		}
	}
	
	public static void resetSettings()
	{
		// Restoring the placeholder makes later UUID reads trigger the warning, unless it was
		// already logged.
		Instance.SetAppGradeAppUUID( appExampleAppID );
	}
}
