using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>Jobs 2-5 and 12-16: the main screen as a player uses it.</summary>
public class MainScreenTests : EngineTest
{
    private static string[] Rounds(int count, params string[] round)
    {
        return Enumerable.Repeat(round, count).SelectMany(r => r).ToArray();
    }

    [Fact]
    public void AnsweringShowsFeedbackGivesCoinsAndSendsAnswersAndVotesInABatch()
    {
        using (var service = new GameServer.GameService().Start())
        using (var player = new Player(DataPath, service.Url))
        {
            player.Send("tap UpvoteToggle", "tap ThatButton");
            Assert.True(player.WaitFor("MainScreen/ThatAnswerLabel: % got it"), player.Output);
            player.Send(Rounds(19, "tap NextButton", "tap UpvoteToggle", "tap ThatButton"));
            player.Send("tap NextButton");
            var screen = player.Finish();
            Assert.Matches("MainScreen/AnswerFeedbackLabel: (Correct|Wrong)!", screen);
            Assert.Matches("MainScreen/ThisPercentageLabel: \\d+", screen);
            Assert.Contains("Coins/ReasonLabel:  +1¶", screen);
            var ids = Enumerable.Range(1, 42).Select(i => "q" + i).Concat(Enumerable.Range(1, 8).Select(i => "s" + i));
            Assert.Equal(20, ids.Sum(id => service.GetVotes(id)[0]));
        }
    }

    [Fact]
    public void AchievementShowsEveryThresholdOfCorrectAnswersAndDismissingGivesTheReward()
    {
        var screen = Player.Play(DataPath, Rounds(50, "tap ThatButton", "tap AchievementDialog/CloseButton", "tap NextButton"));
        Assert.Contains("AchievementDialog/TitleLabel: Level 1!", screen);
        Assert.Contains("AchievementDialog/CaptionLabel: 20 correct answers", screen);
        Assert.Contains("AchievementDialog/RewardLabel: +3¶", screen);
        Assert.Contains("Coins/ReasonLabel:  +3¶", screen.Substring(screen.IndexOf("AchievementDialog/RewardLabel")));
    }

    [Fact]
    public void SpecialOfferShowsAfterTheThresholdAndItsMarketPurchaseAnswersUnpaid()
    {
        var screen = Player.Play(DataPath, Rounds(30, "tap ThatButton", "tap NextButton")
            .Concat(new[] { "tap ModeOfferDialog/ConfirmButton", "tap ShopButton" }).ToArray());
        Assert.Contains("ModeOfferDialog/TitleLabel: Special offer", screen);
        Assert.Contains("ModeOfferDialog/PriceLabel: $2.99", screen);
        Assert.DoesNotContain("ReasonLabel: Special offer", screen);
        Assert.Contains("GameModeItem2/TitelLabel: Science", screen);
    }
}
