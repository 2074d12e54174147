/*
 * Checks what survives between separate game runs that share one data folder. Each Player run
 * reads what the previous run left in DataPath, including the service's gameserver_state.json and
 * device.id files. Pause, resume and quit are sent like taps. Push payloads are passed in through
 * Player's push argument, which sets an environment variable for the game process.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Jobs 17 and 18: saving and restoring, notifications and push.</summary>
public class SavingTests : EngineTest
{
    [Fact]
    public void PauseSavesTheStateEncryptedAndTheNextStartRestoresIt()
    {
        // Answers, earns coins from a quest, buys the Science mode and pauses, so the question,
        // coins, counts and owned mode should all be saved.
        var first = Player.Play(DataPath, "tap ThatButton", "tap NextButton", "tap ShopButton", "tap QuestsTabButton", "tap QuestTableItem1",
            "tap ShopTabButton", "tap GameModeItem2", "tap BuyItemDialog/ConfirmButton", "back", "pause");
        // Keeps the last shown question and coin line to compare with the next run.
        var current = first.Split('\n').Last(l => l.StartsWith("MainScreen/GiftLabel: "));
        var coins = first.Split('\n').Last(l => l.StartsWith("Coins/CoinsLabel: "));
        // The save file must not hold the mode name in plain text, since the state is stored
        // encrypted.
        Assert.DoesNotContain("Science", File.ReadAllText(Path.Combine(DataPath, "storage_internal_common")));

        var second = Player.Play(DataPath, "tap ProfileButton", "back", "tap ShopButton", "tap GameModeItem2/InfoButton");
        var lines = second.Split('\n');
        // The second run's first lines must equal the first run's last ones, so the state is
        // restored before anything is displayed.
        Assert.Equal(current, lines.First(l => l.StartsWith("MainScreen/GiftLabel: ")));
        Assert.Equal(coins, lines.First(l => l.StartsWith("Coins/CoinsLabel: ")));
        // One answer was given, so one of the two counts shows 1.
        Assert.Matches("ProfileScreen/(Yes|No)CountLabel: \\(1\\)", second);
        Assert.Contains("MessageDialogFull/TitleLabel: Science", second);
    }

    [Fact]
    public void PauseSchedulesANotificationWithTheQuestionResumeClearsItAndRegistrationCreatesTheUser()
    {
        var screen = Player.Play(DataPath, "pause", "resume");
        // The question shown at pause; Substring(22) drops the 22-character gift label prefix.
        var gift = screen.Split('\n').First(l => l.StartsWith("MainScreen/GiftLabel: ")).Substring(22);
        // The scheduled notification must quote that question after "Which is true: ".
        Assert.Contains("[notification in 604799s] Which is true: " + gift, screen);
        Assert.Contains("[notifications cleared]", screen);
        var state = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(DataPath, "gameserver_state.json")));
        // Registration stored the device id as user 1 in the service's state file.
        Assert.Equal(File.ReadAllText(Path.Combine(DataPath, "device.id")), (string)state["Users"]["1"]);
    }

    [Fact]
    public void APushThatOpensTheGameGivesItsCoinsAndOneThatIsNotJsonIsLoggedAndGivesNothing()
    {
        // The u field holds JSON as an escaped string, carrying 25 coins.
        using (var player = new Player(DataPath, push: "{\"u\":\"{\\\"coins\\\":25}\"}"))
        {
            var screen = player.Finish();
            Assert.Contains("Coins/ReasonLabel: Being awesome! +25¶", screen);
            Assert.Contains("Coins/CoinsLabel: 25", screen);
        }
        // The second run reuses DataPath, so the 25 coins from the first run must still show while
        // the bad payload adds nothing.
        using (var player = new Player(DataPath, push: "not json"))
        {
            var screen = player.Finish();
            Assert.Contains("Failed to parse payload into JObject: not json", player.Log);
            Assert.DoesNotContain("Being awesome", screen);
            Assert.Contains("Coins/CoinsLabel: 25", screen);
        }
    }

    [Fact]
    public void ARestartShowsANewQuestionAfterAnAnsweredOneAndNoDialogWithFewQuestionsQueued()
    {
        // Twelve answered rounds, a pause and resume, one more answer and quit leave an answered
        // question as the last one shown.
        var first = Player.Play(DataPath, MainScreenTests.Rounds(12, "tap ThatButton", "tap NextButton").Concat(new[] { "pause", "resume", "tap ThatButton", "quit" }).ToArray());
        var answered = first.Split('\n').Last(l => l.StartsWith("MainScreen/GiftLabel: "));
        using (var player = new Player(DataPath))
        {
            var second = player.Finish();
            // The restart logs that too few questions were available, and no No connection dialog
            // may appear.
            Assert.Contains("Gamemode changed and not enough questions were available", player.Log);
            Assert.DoesNotContain("No connection", second);
            Assert.NotEqual(answered, second.Split('\n').First(l => l.StartsWith("MainScreen/GiftLabel: ")));
        }
    }
}
