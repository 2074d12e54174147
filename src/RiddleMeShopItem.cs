/*
 * Shop entry for another app. OnClicked opens a fixed market URI, and OnInfoClicked shows a full
 * dialog built from three localized shop.info strings.
 */
using UnityEngine;

public class RiddleMeShopItem : ACEMonoBehaviour 
{
	public void OnClicked()
	{
		Application.OpenURL("market://details?id=com.example.riddleme");
	}

	public void OnInfoClicked()
	{
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(ACELocalizedString.GetString("shop.info.riddleme.title"), ACELocalizedString.GetString("shop.info.riddleme.caption"), ACELocalizedString.GetString("shop.info.riddleme.description"), null);

	}
}
