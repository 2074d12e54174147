/*
 * Tests the overview screen and its shop through scripted Player runs and inside this process
 * after StartMainScene. In process, Program.Find locates a named tap target, UICamera.Tap taps it,
 * and Program.Settle lets the work that follows finish. Those tests then read game state directly:
 * the theme color, the LocalDB question queue, and the event fields that hold listeners, which
 * Hears inspects by reflection.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Jobs 6-8, 22 and 23: the overview and its shop.</summary>
public class ShopTests : EngineTest
{
    /// <summary>
    /// Doing the first quest gives the 50 coins the purchase tests start from, then returns to the
    /// shop tab.
    /// </summary>
    private static readonly string[] EarnFiftyCoins = { "tap ShopButton", "tap QuestsTabButton", "tap QuestTableItem1", "tap ShopTabButton" };

    [Fact]
    public void ALockedModeIsBoughtWithCoinsChosenAndTheQuestionsComeFromIt()
    {
        // Mode 3 costs 60 and fails with 50 coins; mode 2 succeeds and leaves 20, so it costs 30,
        // and two answers follow in the new mode.
        var screen = Player.Play(DataPath, EarnFiftyCoins.Concat(new[]
        {
            "tap GameModeItem3", "tap BuyItemDialog/ConfirmButton", "tap ConfirmationDialog/CloseButton",
            "tap GameModeItem2", "tap BuyItemDialog/ConfirmButton", "tap GameModeItem2/InfoButton", "tap MessageDialogFull/CloseButton",
            "back", "tap ThatButton", "tap NextButton", "tap ThatButton", "tap NextButton",
        }).ToArray());
        Assert.Contains("GameModeItem3/ItemCostLabel: 60¶", screen);
        Assert.Contains("ConfirmationDialog/TitleLabel: Not enough coins", screen);
        Assert.Contains("OverviewScreen/CoinsLabel: 20", screen);
        Assert.Contains("MessageDialogFull/TitleLabel: Science", screen);
        var afterBuying = screen.Substring(screen.IndexOf("MessageDialogFull/TitleLabel: Science"));
        // Skips the first gift line after the purchase, so only the later questions must belong to
        // Science.
        var gifts = afterBuying.Split('\n').Where(l => l.StartsWith("MainScreen/GiftLabel: ")).Skip(1).ToList();
        Assert.NotEmpty(gifts);
        var service = new GameServer.GameService();
        // Asks a fresh service for the Science questions at cursors 0, 10 and 20 and keeps their
        // gift texts.
        var science = new[] { 0, 10, 20 }.SelectMany(cursor => Newtonsoft.Json.Linq.JObject.Parse(service.Handle("/getQuestionsUsingCursors",
            new System.Collections.Generic.Dictionary<string, string> { { "lid", "en" }, { "modeId", "mode.science" }, { "latestCursor", cursor.ToString() } }))["Questions"])
            .Select(q => (string)q["Gift"]).ToList();
        // Each later gift, without its label prefix, must be one of those texts.
        Assert.All(gifts, g => Assert.Contains(g.Substring("MainScreen/GiftLabel: ".Length), science));
    }

    [Fact]
    public void CoinsDialogListsTheCoinPacksWithMarketPricesAndBuyingOneAnswersUnpaid()
    {
        // Buying pack 3 goes to the market, which answers unpaid, so the balance never reaches
        // 1000.
        var screen = Player.Play(DataPath, "tap ShopButton", "tap CoinsButton", "tap CoinsDialog/StoreTabButton", "tap CoinPackTableItem3", "tap CoinsDialog/CloseButton");
        Assert.Contains("CoinPackTableItem3/TitleLabel: 1000 Coins", screen);
        Assert.Contains("CoinPackTableItem3/CostLabel: $4.99", screen);
        Assert.Contains("Day1/DayLabel: 1", screen);
        Assert.DoesNotContain("OverviewScreen/CoinsLabel: 1000", screen);
    }

    [Fact]
    public void OtherGamesOpenTheirStorePagesAndInfoButtonsTheirDialogs()
    {
        // Store taps open market pages; each info button opens its full message dialog, which is
        // closed before the next tap.
        var screen = Player.Play(DataPath, "tap ShopButton", "tap Whatif/StoreButton", "tap RiddleMe/InfoButton", "tap MessageDialogFull/CloseButton",
            "tap ModeInfoButton", "tap MessageDialogFull/CloseButton", "tap WriteTabButton", "tap WriteTab/InfoButton", "tap MessageDialogFull/CloseButton",
            "tap MyQuestionsTabButton", "tap MyQuestionsTab/InfoButton");
        Assert.Contains("[open] market://details?id=", screen);
        Assert.Contains("MessageDialogFull/TitleLabel: Riddle Me", screen);
        Assert.Contains("MessageDialogFull/TitleLabel: Modes", screen);
        Assert.Contains("MessageDialogFull/TitleLabel: Write", screen);
        Assert.Contains("MessageDialogFull/TitleLabel: My questions", screen);
    }

    [Fact]
    public void BuyingAndChoosingAColorChangesTheThemeColorTheScreensBindTo()
    {
        using (StartMainScene())
        {
            // Earns 50 coins through the first quest, then buys the second color.
            foreach (var name in new[] { "ShopButton", "QuestsTabButton", "QuestTableItem1", "ShopTabButton", "ColorTableItem2", "BuyItemDialog/ConfirmButton" })
            {
                // The name is the assert's message, so a failed tap reports its step.
                Assert.True(UICamera.Tap(Program.Find(name)), name);
                Program.Settle();
            }
            // The bought color as byte components; converting it to Color gives the float values
            // ThemeColor holds.
            var green = new Color32(0x3b, 0xb2, 0x73, 255);
            Assert.Equal((Color)green, GameSettings.Instance.ThemeColor);
            // Reads the main screen's private background widget to check that it follows the theme
            // color.
            var background = (UIWidget)SceneBuilder.Get(Object.FindObjectOfType<MainScreen>(), "m_BackgroundTexture");
            Assert.Equal((Color)green, background.color);
        }
    }

    [Fact]
    public void QuestionsOfTheModeLeftWhileTheyDownloadDoNotComeInTheNewMode()
    {
        using (StartMainScene())
        {
            var db = LocalDB.Instance;
            while (db.QuestionCount >= 10) db.GetNextQuestion(q => { });
            db.GetNextQuestion(q => { });
            // After switching to Science and settling, every queued question must list
            // mode.science among its modes.
            GameSettings.Instance.GameMode = db.Modes.First(m => m.Id == "mode.science");
            Program.Settle();
            Assert.NotEmpty(db.QuestionsReadyQueue);
            Assert.All(db.QuestionsReadyQueue, q => Assert.Contains("mode.science", q.ModeIds));
        }
    }

    [Fact]
    public void ListenersGoneWithTheirObjectsAreNoLongerHeld()
    {
        using (StartMainScene())
        {
            // Two listener components made in this process, each given a label through its private
            // label field.
            var misc = Make<OnMiscSettingsChange>(c => Set(c, "label", c.gameObject.AddComponent<UILabel>()));
            var reward = Make<OnShareOnFacebookRewardChange>(c => Set(c, "label", c.gameObject.AddComponent<UILabel>()));
            // Opening the write tab and the coins store creates a SubmitQuestionTab and a
            // CoinPacksTable.
            foreach (var name in new[] { "ShopButton", "WriteTabButton", "CoinsButton", "StoreTabButton" })
            {
                Assert.True(UICamera.Tap(Program.Find(name)), name);
                Program.Settle();
            }
            var write = Object.FindObjectOfType<SubmitQuestionTab>();
            var coinPacks = Object.FindObjectOfType<CoinPacksTable>();
            // Destroys each listener's game object; the asserts then check that no source still
            // holds a delegate targeting it.
            foreach (var gone in new Component[] { misc, reward, write, coinPacks }) Object.DestroyImmediate(gone.gameObject);

            Assert.False(Hears(LocalDB.Instance, "OnMiscSettingsChange", misc));
            Assert.False(Hears(WIQuestHandler.Instance.ShareOnFacebookQuest, "OnRewardChange", reward));
            // Static events are read with a null source and their declaring type named explicitly.
            Assert.False(Hears(null, typeof(StoreHandler), "OnInventoryItemsChange", write));
            Assert.False(Hears(LocalDB.Instance.CoinPacks, "onListChanged", coinPacks));
            Assert.False(Hears(null, typeof(StoreHandler), "OnMarketPurchaseStarted", coinPacks));
        }
    }

    /// <summary>
    /// Uses the source's runtime type to find the event field.
    /// </summary>
    private static bool Hears(object source, string eventName, object listener) { return Hears(source, source.GetType(), eventName, listener); }

    /// <summary>Whether the event's handlers still hold the listener.</summary>
    private static bool Hears(object source, System.Type type, string eventName, object listener)
    {
        // Walks up the base types until a field with the event's name appears; (BindingFlags)(-1)
        // sets every flag, so private, public, static and instance fields all match. If no type
        // has it, type becomes null and the loop throws.
        for (; type.GetField(eventName, (BindingFlags)(-1)) == null; type = type.BaseType) { }
        var handlers = (System.Delegate)type.GetField(eventName, (BindingFlags)(-1)).GetValue(source);
        // True when any handler's target is the listener object itself; a null field means there
        // are no handlers.
        return handlers != null && handlers.GetInvocationList().Any(h => ReferenceEquals(h.Target, listener));
    }
}
