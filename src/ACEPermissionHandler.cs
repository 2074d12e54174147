/*
 * Holds the app's selected permission level and, for each runtime platform, the store URLs of the
 * freemium and premium editions. OnAwake indexes the serialized URL array by platform into a
 * dictionary, and StoreURL reads that dictionary, so StoreURL finds nothing before OnAwake has
 * run. RedirectURL appends a level query to the alternate redirect URL, optionally prefixed with
 * the server URL.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ACEPermissionHandler : ACEMonoSingleton<ACEPermissionHandler>
{
	#region Internal enums
	public enum PermissionLevels
	{
		Freemium,
		Premium
	}
	#endregion

	#region Internal classes
	[Serializable]
	public class AppStoreURL
	{
		[SerializeField]
		RuntimePlatform m_Platform;

		public bool IsSupported;

		[HideInInspector]
		public string m_ElementName           = string.Empty;
		public string FreemiumStoreURL = string.Empty;
		public string PremiumStoreURL  = string.Empty;

		[HideInInspector]
		public RuntimePlatform Platform
		{
			get
			{
				return m_Platform;
			}
			set
			{
				m_Platform = value;
				// The label uses IsSupported as it is at the moment Platform is set; changing
				// IsSupported afterwards leaves the label as it was.
				m_ElementName = value.ToString() + (IsSupported ? "\t\t\t\t\t\t\t(Supported)" : string.Empty);
			}
		}
		
	}
	#endregion

	#region Serialized vars
	[SerializeField] PermissionLevels m_SelectedPermissionLevel;

	[SerializeField] bool m_BaseRedirectOnServerURL = false;

	[SerializeField] AppStoreURL[] m_AppStoreURLs;

	[SerializeField] string m_AlternateRedirectURL = "https://redirectURL";

	Dictionary<RuntimePlatform, AppStoreURL> m_PlatformURLs = new Dictionary<RuntimePlatform, AppStoreURL>();
	#endregion

	#region Properties
	public static PermissionLevels CurrentPermissionLevel
	{
		get
		{
			return ACEMonoSingleton<ACEPermissionHandler>.Instance.m_SelectedPermissionLevel;
		}
	}

	public static string RedirectURL(PermissionLevels permissionLevel)
	{
		// For Premium the result is the alternate redirect URL followed by "?to=premium". With
		// m_BaseRedirectOnServerURL set, ACEServer's URL is placed in front of that.
		string redirectKeyWord = ACEMonoSingleton<ACEPermissionHandler>.Instance.m_AlternateRedirectURL + (permissionLevel == PermissionLevels.Freemium ? "?to=freemium" : "?to=premium");
		if (ACEMonoSingleton<ACEPermissionHandler>.Instance.m_BaseRedirectOnServerURL)
			return ACEServer.Instance.URL + redirectKeyWord;
		else
			return redirectKeyWord;
	}

	public static string StoreURL
	{
		get
		{
			AppStoreURL platformURL = null;
			// A missing or unsupported platform yields a message string rather than null, so
			// callers cannot detect failure with a null check.
			if (ACEMonoSingleton<ACEPermissionHandler>.Instance.m_PlatformURLs.
				TryGetValue(Application.platform, out platformURL) && platformURL.IsSupported)
			{
				switch (ACEMonoSingleton<ACEPermissionHandler>.Instance.m_SelectedPermissionLevel)
				{
					case PermissionLevels.Freemium:
						return platformURL.FreemiumStoreURL;
					
					case PermissionLevels.Premium:
						return platformURL.PremiumStoreURL;
						
					// Reached only by a level value outside the two declared members.
					default:
						Debug.LogError("No appStore-url found for permissionLevel: " + ACEMonoSingleton<ACEPermissionHandler>.Instance.m_SelectedPermissionLevel.ToString(), ACEMonoSingleton<ACEPermissionHandler>.Instance);
						return "No appStore-url found for permissionLevel: " + ACEMonoSingleton<ACEPermissionHandler>.Instance.m_SelectedPermissionLevel.ToString();
						
				}
			}
			return "No supported appStore-url found for platform: " + Application.platform.ToString();
		}
	}
	#endregion

	protected override void OnAwake()
	{
		base.OnAwake();
		this.m_PlatformURLs.Clear();
		for (int i = 0; i < this.m_AppStoreURLs.Length; i++)
		{
			// Two entries with the same platform make Dictionary.Add throw, which stops the rest
			// of OnAwake.
			this.m_PlatformURLs.Add(m_AppStoreURLs[i].Platform, this.m_AppStoreURLs[i]);
		}
	}

	private int GetNrOfPlatforms()
	{
		return Enum.GetNames(typeof(RuntimePlatform)).Length;
	}
}
