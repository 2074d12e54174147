/*
 * Plays the main screen end to end. Each test launches the game as a separate process through
 * Player, sends it tap actions on standard input and checks the label lines it prints. Some tests
 * also run a GameServer.GameService on a chosen or free port and query it afterwards. Rounds
 * repeats one sequence of actions to build long scripted sessions. NextShown paces a session by
 * counting how many question lines have appeared. Tests that need only one run use Player.Play,
 * which sends every action at once and returns the whole printed screen after the game exits.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>Jobs 2-5 and 12-16: the main screen as a player uses it.</summary>
public class MainScreenTests : EngineTest
{
    /// <summary>
    /// Flattens count copies of the round into one action list: Rounds(2, "a", "b") gives a, b, a,
    /// b, and a count of zero gives an empty array.
    /// </summary>
    internal static string[] Rounds(int count, params string[] round)
    {
        return Enumerable.Repeat(round, count).SelectMany(r => r).ToArray();
    }

    [Fact]
    public void AnsweringShowsFeedbackGivesCoinsAndSendsAnswersAndVotesInABatch()
    {
        // The service starts before the player so the game's first downloads reach it; the using
        // blocks dispose the player first and the service last.
        using (var service = new GameServer.GameService().Start())
        using (var player = new Player(DataPath, service.Url))
        {
            // The first round votes and answers, and the wait below makes the later rounds start
            // only after that answer is on screen.
            player.Send("tap UpvoteToggle", "tap ThatButton");
            Assert.True(player.WaitFor("MainScreen/ThatAnswerLabel: % got it"), player.Output);
            // Nineteen more rounds make twenty voted answers in all, the total checked at the end.
            player.Send(Rounds(19, "tap NextButton", "tap UpvoteToggle", "tap ThatButton"));
            player.Send("tap NextButton");
            var screen = player.Finish();
            Assert.Matches("MainScreen/AnswerFeedbackLabel: (Correct|Wrong)!", screen);
            Assert.Matches("MainScreen/ThisPercentageLabel: \\d+", screen);
            Assert.Contains("Coins/ReasonLabel:  +1¶", screen);
            // Ids q1 to q42 and s1 to s8 are summed by the first entry of each id's votes; the sum
            // must be exactly 20, so a lost or doubled vote in the batch fails the test.
            var ids = Enumerable.Range(1, 42).Select(i => "q" + i).Concat(Enumerable.Range(1, 8).Select(i => "s" + i));
            Assert.Equal(20, ids.Sum(id => service.GetVotes(id)[0]));
        }
    }

    [Fact]
    public void AQuestionThatComesAfterTheQueueRanDryIsShownBeforeItIsAnswered()
    {
        // The gift label text shown while no question is queued.
        const string waiting = "MainScreen/GiftLabel: Waiting for a question...";
        // A fixed free port lets two separate service instances serve the same address one after
        // the other.
        int port = FreePort();
        using (var player = new Player(DataPath, "http://127.0.0.1:" + port))
        {
            // The first service lives only until the first question is shown, so later downloads
            // fail and the queue drains.
            using (new GameServer.GameService().Start(port))
                Assert.True(player.WaitFor("MainScreen/GiftLabel: "), player.Output);
            // Plays up to forty rounds, closing whichever offer or achievement dialog is open, and
            // stops at the first round after which the waiting text has appeared.
            for (int i = 0; i < 40 && !player.Output.Contains(waiting); i++)
                NextShown(player, "tap ModeOfferDialog/CloseButton", "tap AchievementDialog/CloseButton", "tap ThatButton", "tap NextButton");
            Assert.Contains(waiting, player.Output);
            // A second service on the same port makes questions available again, and the answer
            // tap must be followed by a newly shown question.
            using (new GameServer.GameService().Start(port))
            {
                NextShown(player, "tap ThatButton");
                player.Finish();
            }
            // The last gift label line, with a trailing carriage return removed, must be a real
            // question and not the waiting text.
            Assert.NotEqual(waiting, player.Output.Split('\n').Last(l => l.StartsWith("MainScreen/GiftLabel: ")).TrimEnd('\r'));
        }
    }

    /// <summary>Sends the actions and waits until the main screen shows its next statements.</summary>
    private static void NextShown(Player player, params string[] actions)
    {
        // Counts printed gift label lines; each newly displayed question adds one, even when its
        // text repeats.
        System.Func<int> shown = () => player.Output.Split('\n').Count(l => l.StartsWith("MainScreen/GiftLabel: "));
        int before = shown();
        player.Send(actions);
        // Waits at most ten seconds; the result is not checked here, so the asserts that follow
        // decide the outcome.
        player.WaitUntil(() => shown() > before, 10);
    }

    [Fact]
    public void AchievementShowsEveryThresholdOfCorrectAnswersAndDismissingGivesTheReward()
    {
        // Fifty rounds of four taps; the close taps cover whichever dialog happens to be open in a
        // round.
        var screen = Player.Play(DataPath, Rounds(50, "tap ModeOfferDialog/CloseButton", "tap ThatButton", "tap AchievementDialog/CloseButton", "tap NextButton"));
        Assert.Contains("AchievementDialog/TitleLabel: Level 1!", screen);
        Assert.Contains("AchievementDialog/CaptionLabel: 20 correct answers", screen);
        Assert.Contains("AchievementDialog/RewardLabel: +3¶", screen);
        // The +3 coin reason is searched only after the reward label, so it must come from
        // dismissing the achievement.
        Assert.Contains("Coins/ReasonLabel:  +3¶", screen.Substring(screen.IndexOf("AchievementDialog/RewardLabel")));
    }

    [Fact]
    public void SpecialOfferShowsAfterTheThresholdAndItsMarketPurchaseAnswersUnpaid()
    {
        // Thirty answered rounds pass the offer threshold; confirming the offer goes to the
        // market, then the shop tap lists the modes.
        var screen = Player.Play(DataPath, Rounds(30, "tap ThatButton", "tap NextButton")
            .Concat(new[] { "tap ModeOfferDialog/ConfirmButton", "tap ShopButton" }).ToArray());
        Assert.Contains("ModeOfferDialog/TitleLabel: Special offer", screen);
        Assert.Contains("ModeOfferDialog/PriceLabel: $2.99", screen);
        // No coin reason for the offer may appear, because the market purchase answers unpaid.
        Assert.DoesNotContain("ReasonLabel: Special offer", screen);
        Assert.Contains("GameModeItem2/TitelLabel: Science", screen);
    }
}

public class MainScreenJobsTests : EngineTest
{
    [Fact]
    public void SpecialQuestionsComeOnScheduleAndEachTypeDoesItsOwnThing()
    {
        // Gift texts of the two special question types; any other gift counts as an ordinary
        // question.
        var specials = new[] { "Do you like this game? Rate it!", "Watch a video for coins?" };
        using (var player = new Player(DataPath))
        {
            // Waits for the first question before the loop reads the latest gift.
            Assert.True(player.WaitFor("GiftLabel"));
            var positions = new List<int>();
            // Twelve positions, 0 to 11: a special is accepted with ThisButton, an ordinary
            // question is answered with ThatButton.
            for (int position = 0; position < 12; position++)
            {
                var shown = player.Output;
                // Takes the line after the last gift label; Substring(22) skips
                // "MainScreen/GiftLabel: ", which is 22 characters long.
                var gift = shown.Substring(shown.LastIndexOf("MainScreen/GiftLabel: ")).Split('\n')[0].Substring(22);
                bool special = specials.Contains(gift);
                if (special) positions.Add(position);
                // Counting label occurrences before the taps lets the wait below detect the next
                // question even if its text is unchanged.
                int count = Count(shown, "GiftLabel");
                player.Send(special ? "tap ThisButton" : "tap ThatButton", "tap NextButton");
                Assert.True(player.WaitUntil(() => Count(player.Output, "GiftLabel") > count), player.Output);
            }
            var screen = player.Finish();
            // Specials must come at positions 4 and 7 exactly and at no other of the twelve.
            Assert.Equal(new[] { 4, 7 }, positions);
            Assert.Contains("[open] market://details?id=com.example.simpletruths", screen);
            Assert.Contains("Coins/ReasonLabel:  +10¶", screen);
            Assert.Contains("Coins/ReasonLabel:  +15¶", screen);
        }
    }

    /// <summary>
    /// Counts non-overlapping occurrences from the length lost by removing them: "ab" in "abxab"
    /// drops 4 characters, and 4 / 2 = 2. An empty part would divide by zero.
    /// </summary>
    private static int Count(string text, string part) { return (text.Length - text.Replace(part, "").Length) / part.Length; }

    [Fact]
    public void ShareTakesAScreenshotPostsItAndGivesTheQuestReward()
    {
        // Answers once so a question is on screen, then shares and confirms the share dialog.
        var screen = Player.Play(DataPath, "tap ThatButton", "tap ShareButton", "tap InputDialog/ConfirmButton");
        Assert.Contains("InputDialog/TitleLabel: Share", screen);
        Assert.Contains("Coins/ReasonLabel: Share +5¶", screen);
        // Exactly one .png must be in the photos folder under DataPath; Single throws on none or
        // several.
        var photo = System.IO.Directory.GetFiles(System.IO.Path.Combine(DataPath, "facebook_photos"), "*.png").Single();
        // The file's first four bytes must match the expected signature.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, System.IO.File.ReadAllBytes(photo).Take(4));
    }

    [Fact]
    public void EachVideoFromTheAdButtonGivesTheQuestReward()
    {
        // Three rounds, each answering, moving on and tapping the ad button, must give three
        // separate video rewards.
        var screen = Player.Play(DataPath, MainScreenTests.Rounds(3, "tap ThatButton", "tap NextButton", "tap AdButton"));
        Assert.Equal(3, Count(screen, "Coins/ReasonLabel: Watch a video +15¶"));
    }

    [Fact]
    public void CommentsShowTheQuestionsPageAndBackReturnsToTheMainScreen()
    {
        using (var player = new Player(DataPath))
        {
            player.Send("tap ThatButton", "tap CommentsButton");
            Assert.True(player.WaitFor("TopBar2/Title: Comments"), player.Output);
            player.Send("back");
            var screen = player.Finish();
            // The comments page is a web view whose URL is reported on the game's log (standard
            // error), not on the screen.
            Assert.Contains("[web view] showing https://comments.example.com/question?qid=", player.Log);
            // Only output after the Comments title is searched, so the gift label found must be
            // one shown after going back.
            var after = screen.Substring(screen.IndexOf("TopBar2/Title: Comments"));
            Assert.Contains("MainScreen/GiftLabel:", after);
        }
    }

    [Fact]
    public void ProfileShowsCoinsAndTheCorrectAndWrongCounts()
    {
        // Two answers are given, so each count lies between 0 and 2 and the coin label starts with
        // a digit from 1 to 9.
        var screen = Player.Play(DataPath, "tap ThatButton", "tap NextButton", "tap ThatButton", "tap ProfileButton");
        Assert.Contains("TopBar2/Title: Profile", screen);
        Assert.Matches("ProfileScreen/YesCountLabel: \\([0-2]\\)", screen);
        Assert.Matches("ProfileScreen/NoCountLabel: \\([0-2]\\)", screen);
        Assert.Matches("ProfileScreen/CoinsLabel: [1-9]", screen);
    }

    [Fact]
    public void BackGoesBackAScreenThenAsksToQuitAndYesQuits()
    {
        // Back from the shop returns to the main screen, the second back asks to quit, and
        // confirming quits, so the final ThatButton tap never answers.
        var screen = Player.Play(DataPath, "tap ShopButton", "back", "back", "tap ConfirmationDialog/ConfirmButton", "tap ThatButton");
        Assert.Contains("TopBar2/Title: Shop", screen);
        Assert.Contains("ConfirmationDialog/TitleLabel: Quit?", screen);
        Assert.DoesNotContain("AnswerFeedbackLabel", screen);
    }
}
