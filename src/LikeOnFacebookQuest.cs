/*
 * Opens the app's Facebook page and completes straight away without checking for a like. The quest
 * is always available.
 */
using UnityEngine;

public class LikeOnFacebookQuest : Quest
{
    protected override void OnBeforeClick()
    {

    }

    protected override void OnClick()
    {
        ACEMonoSingleton<FacebookHandler>.Instance.ShowAppPage();
        CompleteQuest();
    }

    protected override bool OnVerifyAvailability()
    {
        return true;
    }
}
