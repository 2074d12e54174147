/*
 * Tests quests in two ways. The shop's quest tab is played through Player in a separate process.
 * The ad handler and the daily quest run inside this process after StartMainScene or Make, with
 * private fields set by reflection through Set. The daily streak test moves the stored completion
 * time backwards instead of waiting for days to pass.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Job 11: quests.</summary>
public class QuestTests : EngineTest
{
    [Fact]
    public void QuestsTabListsTheQuestsAndDoingOneGivesItsCoinsAndOnceQuestsLeave()
    {
        // Taps the first quest three times; coin totals of 50, 70 and 100 must appear as quests
        // are done.
        var screen = Player.Play(DataPath, "tap ShopButton", "tap QuestsTabButton", "tap QuestTableItem1", "tap QuestTableItem1", "tap QuestTableItem1");
        Assert.Contains("QuestTableItem6/TitleLabel: Click an ad", screen);
        Assert.Contains("QuestTableItem3/DescriptionLabel: 10 coins a friend, up to 50.", screen);
        Assert.Contains("OverviewScreen/CoinsLabel: 50", screen);
        Assert.Contains("[open] https://www.facebook.com/", screen);
        Assert.Contains("OverviewScreen/CoinsLabel: 70", screen);
        Assert.Contains("OverviewScreen/CoinsLabel: 100", screen);
        // The last rendering of the first item must be Invite friends, so the quest done once has
        // left the list.
        var last = screen.Substring(screen.LastIndexOf("QuestTableItem1/TitleLabel"));
        Assert.StartsWith("QuestTableItem1/TitleLabel: Invite friends", last);
    }

    [Fact]
    public void TheClickAdQuestPaysForAClickedAdAndNothingForAClosedOne()
    {
        var screen = Player.Play(DataPath, "tap ShopButton", "tap QuestsTabButton", "tap QuestTableItem6", "back",
            "tap CoinsButton", "tap CoinsDialog/CloseButton", "tap QuestTableItem6", "tap Interstitial");
        // Splitting on the ad marker gives three parts when exactly two ads were shown: part 1
        // follows the closed ad, part 2 the clicked one.
        var ads = screen.Split(new[] { "[interstitial ad]" }, StringSplitOptions.None);
        Assert.Equal(3, ads.Length);
        Assert.DoesNotContain("CoinsLabel", ads[1]);
        Assert.Contains("OverviewScreen/CoinsLabel: 5", ads[2]);
    }

    [Fact]
    public void AnAdAskedForWhenNoneIsThereAnswersAtOnceThatNoneWasSeen()
    {
        using (StartMainScene())
        {
            bool? clicked = null, second = null;
            // The first call answers once the ad finishes as clicked; the second finds no ad and
            // must answer false at once, with no frame run.
            WIAdHandler.ShowAd(WIAdHandler.AdType.Interstitial, seen => clicked = seen);
            Prime31.Chartboost.FinishInterstitial(true);
            WIAdHandler.ShowAd(WIAdHandler.AdType.Interstitial, seen => second = seen);
            Assert.True(clicked);
            Assert.False(second);
        }
    }

    [Fact]
    public void DailyStreakGrowsOnTheNextDayAndEndsAfterADayMissed()
    {
        // A daily quest with a reward amount of 1 and a max repeat count of 1, created in this
        // process.
        var quest = Make<DailyQuestionQuest>(q => { Set(q, "m_Type", Quest.QuestType.Daily); Set(q, "m_RewardAmount", 1); Set(q, "m_MaxRepeatCount", 1); });
        int reward = 0;
        quest.OnQuestComplete += (q, r) => reward = r;
        quest.VerifyAvailablity();
        quest.Click();
        Assert.Equal(1, reward);
        Assert.Equal(1, quest.CurrentDailyConsecutiveCount);
        // A second click on the same day leaves the streak at 1.
        quest.Click();
        Assert.Equal(1, quest.CurrentDailyConsecutiveCount);

        // Moving the first completion 13 hours back makes the next click count as the following
        // day: streak 2, reward 2.
        Set(quest, "m_FirstCompleteTime", DateTime.Now.AddHours(-13));
        quest.Click();
        Assert.Equal(2, reward);
        Assert.Equal(2, quest.CurrentDailyConsecutiveCount);

        // 30 hours back counts as a missed day, so the streak restarts at 1.
        Set(quest, "m_FirstCompleteTime", DateTime.Now.AddHours(-30));
        quest.Click();
        Assert.Equal(1, quest.CurrentDailyConsecutiveCount);
    }
}
