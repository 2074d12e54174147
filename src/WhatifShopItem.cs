/*
 * Shop entry for another app. Clicking opens a fixed market URI, and the info button shows a full
 * dialog built from three localized shop.info strings.
 */
using UnityEngine;

public class WhatifShopItem : ACEMonoBehaviour 
{

	#region Methods (2)

	public void OnClicked()
	{
		Application.OpenURL("market://details?id=com.example.whatif");
	}

	public void OnInfoClicked()
	{
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(ACELocalizedString.GetString("shop.info.whatif.title"), ACELocalizedString.GetString("shop.info.whatif.caption"), ACELocalizedString.GetString("shop.info.whatif.description"), null);

	}

	#endregion Methods
}
