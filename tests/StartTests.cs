/*
 * Checks the first start of the game in separate Player runs. A normal start must show a question
 * and zero coins. A service that is down, or has no questions, must lead to the No connection
 * dialog. A service started later on the same port lets that dialog's retry succeed. The empty
 * case writes a state file into DataPath before the start, built from the service's embedded
 * gameserver.json with its questions removed.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Job 1: the game starts, gets its store data and questions, and shows the first question.</summary>
public class StartTests : EngineTest
{
    [Fact]
    public void StartShowsTheFirstQuestionOfTheFreeMode()
    {
        var screen = Player.Play(DataPath);
        Assert.Contains("MainScreen/GiftLabel: ", screen);
        Assert.Contains("MainScreen/CurseLabel: ", screen);
        Assert.DoesNotContain("Splashscreen", screen);
        Assert.Contains("Coins/CoinsLabel: 0", screen);
    }

    [Fact]
    public void WithTheServiceDownTheFixInternetDialogTriesAgainOnceItIsUp()
    {
        // Nothing listens on this free port until the service starts below.
        int port = FreePort();
        using (var player = new Player(DataPath, "http://127.0.0.1:" + port))
        {
            Assert.True(player.WaitFor("ConfirmationDialog/TitleLabel: No connection"), player.Output);
            Assert.DoesNotContain("GiftLabel", player.Output);
            using (new GameServer.GameService().Start(port))
            {
                player.Send("tap ConfirmButton");
                Assert.True(player.WaitFor("MainScreen/GiftLabel: "), player.Output + player.Log);
                player.Finish();
            }
        }
    }

    [Fact]
    public void WithNoQuestionsForTheModeTheFixInternetDialogShowsInsteadOfEndlessDownloads()
    {
        Newtonsoft.Json.Linq.JObject state;
        using (var data = new StreamReader(typeof(GameServer.GameService).Assembly.GetManifestResourceStream("gameserver.json")))
            state = Newtonsoft.Json.Linq.JObject.Parse(data.ReadToEnd());
        // Empties only the question list and keeps the rest of the service data.
        state["Questions"] = new Newtonsoft.Json.Linq.JArray();
        File.WriteAllText(Path.Combine(DataPath, "gameserver_state.json"), state.ToString());
        using (var player = new Player(DataPath))
        {
            Assert.True(player.WaitFor("ConfirmationDialog/TitleLabel: No connection"), player.Output);
            player.Finish();
        }
    }
}
