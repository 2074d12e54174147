/*
 * Shop entry for another app. OnClicked hands a fixed market URI to Application.OpenURL, and
 * OnInfoClicked shows a full dialog filled from three localized shop.info strings.
 */
using UnityEngine;

public class ThisorthatShopItem : ACEMonoBehaviour 
{


	#region Methods (2)

	public void OnClicked()
	{
		Application.OpenURL("market://details?id=com.example.thisorthat");
	}

	public void OnInfoClicked()
	{
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(ACELocalizedString.GetString("shop.info.thisorthat.title"), ACELocalizedString.GetString("shop.info.thisorthat.caption"), ACELocalizedString.GetString("shop.info.thisorthat.description"), null);

	}

	#endregion Methods
}
