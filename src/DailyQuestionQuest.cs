/*
 * A daily quest that is always available and pays its base reward plus the current streak, capped
 * at 5, and names the streak in its completion event.
 */
using UnityEngine;

public class DailyQuestionQuest : Quest
{
    protected override void OnClick()
    {
        // The streak is read before CompleteQuest increments it. With a base of 1 and a streak of
        // 3 this pays 4; with a streak of 6 it is capped at 5.
        CompleteQuest(Mathf.Min(RewardAmount + CurrentDailyConsecutiveCount, 5));
    }

    protected override bool OnVerifyAvailability()
    {
        return true;
    }

	protected override void OnBeforeClick ()
	{
		// Re-verifying here lets a new day reset the repeat count and streak before Click checks
		// IsAvailable.
		VerifyAvailablity ();
	}

    protected override void OnPostCompleteEvent()
    {
        ACEGAWrapper.PostEvent(new DrariNia.Game.Quest.Completed(this, "Streak_" + CurrentDailyConsecutiveCount));
    }
}
