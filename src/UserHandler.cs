/*
 * Keeps the process-wide CurrentUser, saves and loads it through ACEStorage under the key
 * CurrentUser, and updates it from balance, Facebook login and push registration events subscribed
 * in OnAwake.
 */
using System;
using UnityEngine;

public class UserHandler : ACEMonoSingleton<UserHandler>, IStorable
{
	public static User CurrentUser = new User();
	
	public static bool IsLoggedIn
	{
		get
		{
			return true;
		}
	}

	public static void LoginFacebook(Action<bool> onFinished)
	{
		Debug.LogWarning("Should login to FB here", Instance);
	}
	
	public static void LogoutFacebook()
	{
		Debug.LogWarning("Should logout FB here", Instance);
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		ACEStorage.RegisterSavingListener(OnSave, null);
		ACEStorage.RegisterLoadedListener(OnLoad, null);
		
		StoreHandler.OnInventoryBalanceChange += OnBalanceChanged;
		ACEMonoSingleton<FacebookHandler>.Instance.OnFacebookLoginSucceed += OnFacebookLoginSucceed;
		Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
	}
	
	private void OnRegisteredForPushNotifications(string token)
	{
		// The server user is created only for a new or changed token; token and ID are stored only
		// on success, so a failed call leaves the old token and is tried again on the next
		// registration.
		if(CurrentUser.PushToken == null || CurrentUser.PushToken != token)
			Server.createUser((success, id) =>
			{
				if(success)
				{
					CurrentUser.PushToken = token;
					CurrentUser.ID = id;
				}
			});
	}
	
	private void OnBalanceChanged(int value, int added, string addon)
	{
		// Copies the new total balance, not the added amount, and so raises onUserChanged.
		CurrentUser.Coins = value;
	}

	private void OnFacebookLoginSucceed()
	{
		if(!CurrentUser.HasConnectedAccount)
			Server.connectAccount(User.LoginType.Facebook, FB.UserId);
	}

	public void OnSave(string filename)
	{
		ACEStorage.SetValue(CurrentUser, "CurrentUser", this);
	}

	public void OnLoad(string filename)
	{
		ACEStorage.GetAndSetValue("CurrentUser", this, ref CurrentUser);
	}
}
