/*
 * Opens the store listing through a market URL and completes straight away without confirming a
 * rating. The quest is always available.
 */
using UnityEngine;
public class RateUsQuest : Quest
{
    protected override void OnBeforeClick()
    {

    }

    protected override void OnClick()
    {
        Application.OpenURL("market://details?id=se.ace.simpletruths");
        CompleteQuest();
        Debug.LogError("About to go to rate...");
    }

    protected override bool OnVerifyAvailability()
    {
        return true;
    }
}
