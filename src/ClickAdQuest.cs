/*
 * A quest that finishes when an interstitial ad reports its reward as deserved, and counts as
 * available only while that ad type can be shown.
 */
using UnityEngine;

public class ClickAdQuest : Quest {

	// Use this for initialization
	void Start () {
	}
	
    protected override void OnBeforeClick()
    {
    }

    protected override void OnClick()
    {
        WIAdHandler.ShowAd(WIAdHandler.AdType.Interstitial, (deserveReward) =>
        {
            if (deserveReward)
            {
                CompleteQuest();
            }
            else
            {
                // An ad that grants no reward re-runs the availability check instead.
                VerifyAvailablity();
            }
        });
    }

    protected override bool OnVerifyAvailability()
    {
        return WIAdHandler.IsAdAvailable(WIAdHandler.AdType.Interstitial);
    }
}
