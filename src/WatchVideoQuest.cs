/*
 * A rewarded-video quest that is available only while a video ad is ready. Availability is
 * re-checked before each click, and an ad that earns no reward leads to another check instead of
 * completion.
 */
using UnityEngine;
public class WatchVideoQuest : Quest
{
    protected override void OnBeforeClick()
    {
        VerifyAvailablity();
    }

    protected override void OnClick()
    {
        WIAdHandler.ShowAd(WIAdHandler.AdType.Video, (bool deserveReward) =>
        {
            if (deserveReward)
            {
                CompleteQuest();
            }
            else
            {
                VerifyAvailablity();
            }
        });
    }

    protected override bool OnVerifyAvailability()
    {
        return WIAdHandler.IsAdAvailable(WIAdHandler.AdType.Video);
    }
}
