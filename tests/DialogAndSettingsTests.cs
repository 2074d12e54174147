/*
 * Checks analytics events, dialog queueing and persistent settings, either by driving a whole game
 * run through Player with tap commands or by building the main scene on a local web service.
 * Player tests read back the screen text or the log of that run. The dialog manager test shows
 * MessageDialogLight dialogs directly and records the order in which they are about to appear. The
 * settings test saves through ACEStorage and recreates both components to check what comes back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 24-26: analytics, dialogs and settings.</summary>
public class DialogAndSettingsTests : EngineTest
{
    [Fact]
    public void AnswersVotesBuysQuestsAndButtonTapsPostTheirEvents()
    {
        // Player is disposable, and using disposes the run even when an assertion fails.
        using (var player = new Player(DataPath))
        {
            // Taps run in order: a downvote, an answer, moving on, then through the shop to a
            // quest item and to buying the second colour.
            player.Send("tap DownvoteToggle", "tap ThatButton", "tap NextButton", "tap ShopButton", "tap QuestsTabButton", "tap QuestTableItem1",
                "tap ShopTabButton", "tap ColorTableItem2", "tap BuyItemDialog/ConfirmButton");
            // Finish ends the run, so Log holds every line written during it.
            player.Finish();
            var log = player.Log;
            Assert.Contains("[GA] Game:Answer:Total:General", log);
            // Only the event prefix is checked for the vote, so any vote value passes.
            Assert.Contains("[GA] Game:Vote:", log);
            Assert.Contains("[GA] General:Button:ThatButton", log);
            Assert.Contains("[GA] General:Button:Item:Quest:Once", log);
            Assert.Contains("[GA] General:Button:Item:Color:Green", log);
        }
    }

    [Fact]
    public void AQueuedDialogShowsAfterTheCurrentOneAndDismissButtonsReportTheirIndex()
    {
        // Mode 3 is bought and fails, then tapped again and closed, then mode 2 is bought and
        // fails, and confirming that last message opens the coin packs.
        var screen = Player.Play(DataPath, "tap ShopButton", "tap GameModeItem3", "tap BuyItemDialog/ConfirmButton", "tap ConfirmationDialog/CloseButton",
            "tap GameModeItem3", "tap BuyItemDialog/CloseButton", "tap GameModeItem2", "tap BuyItemDialog/ConfirmButton", "tap ConfirmationDialog/ConfirmButton");
        // Counts lines equal to that title exactly, expecting one for each failed purchase.
        var notEnough = screen.Split('\n').Count(l => l == "ConfirmationDialog/TitleLabel: Not enough coins");
        Assert.Equal(2, notEnough);
        var coinsDialog = screen.IndexOf("CoinPackTableItem1/TitleLabel: 100 Coins");
        // The coin pack list must appear after the last not-enough-coins title, that is, the
        // dialog queued behind it shows only once that one is gone; screen is printed if this
        // fails.
        Assert.True(coinsDialog > screen.LastIndexOf("ConfirmationDialog/TitleLabel: Not enough coins"), screen);
    }

    [Fact]
    public void TheDialogManagerKeepsTheQueueInOrderAndDismissesTheDialogAskedFor()
    {
        // StartMainScene returns the web service, and using disposes it at the end of the test.
        using (StartMainScene())
        {
            var manager = ACEDialogManager.Instance;
            var shown = new System.Collections.Generic.List<string>();
            // Each call takes a MessageDialogLight from the manager, records its title when it is
            // about to appear and shows it with that title as both texts.
            System.Func<string, ACEUIDialog> show = title =>
            {
                var dialog = manager.GetDialog<MessageDialogLight>();
                dialog.onWillAppear += d => shown.Add(title);
                dialog.Show(title, title);
                return dialog;
            };

            // With the queue always on, a dialog shows when none is showing, and a dismissal reports its end
            manager.AlwaysQueue = true;
            var first = show("A");
            // Settle lets the pending frames run so the shown dialog can become current.
            Program.Settle();
            Assert.Same(first, manager.CurrentDialog);
            bool dismissed = false;
            // The callback runs only when the dismissal has finished.
            manager.DismissDialog(first, () => dismissed = true);
            Program.Settle();
            Assert.True(dismissed);

            // While B comes in, the queued C is dismissed alone, and turning the queue on keeps D before E
            manager.AlwaysQueue = false;
            show("B");
            var queued = show("C");
            show("D");
            var last = show("E");
            // C is dismissed while still waiting in the queue, so it never appears and the dialogs
            // around it keep their order.
            manager.DismissDialog(queued);
            manager.AlwaysQueue = true;
            Program.Settle();
            // A comes from the first part; C is absent because it was dismissed before showing.
            Assert.Equal(new[] { "A", "B", "D", "E" }, shown);
            // E, shown last, is the current dialog once everything has settled.
            Assert.Same(last, manager.CurrentDialog);
        }
    }

    [Fact]
    public void SettingsNotifyTheirListenersAndKeepThePersistentOnes()
    {
        var storage = Make<ACEStorage>();
        var settings = Make<GameSettings>();
        var changes = new System.Collections.Generic.List<string>();
        // One listener per property, each appending the name it is told about.
        foreach (var property in new[] { "GameMode", "GameColor", "ThemeColor", "ModeTitle" })
            settings.RegisterListener(property, (name, value) => changes.Add(name));
        settings.GameMode = new BuyableMode { Id = "mode.science", Title = "Science" };
        settings.GameColor = new BuyableColor { Id = "color.green", Color = "3bb273" };
        // Each setter notifies the derived property first: ModeTitle before GameMode, ThemeColor
        // before GameColor.
        Assert.Equal(new[] { "ModeTitle", "GameMode", "ThemeColor", "GameColor" }, changes);
        ACEStorage.Save();

        Object.DestroyImmediate(settings.gameObject);
        Object.DestroyImmediate(storage.gameObject);
        // Storage is recreated before the settings so the new settings can load the saved values
        // when they wake.
        Make<ACEStorage>();
        settings = Make<GameSettings>();
        Assert.Equal("mode.science", settings.GameMode.Id);
        // ModeTitle comes back as well, matching the restored mode.
        Assert.Equal("Science", settings.ModeTitle);
        Assert.Equal("color.green", settings.GameColor.Id);
    }
}
