using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 6-8, 22 and 23: the overview and its shop.</summary>
public class ShopTests : EngineTest
{
    private static readonly string[] EarnFiftyCoins = { "tap ShopButton", "tap QuestsTabButton", "tap QuestTableItem1", "tap ShopTabButton" };

    [Fact]
    public void ALockedModeIsBoughtWithCoinsChosenAndTheQuestionsComeFromIt()
    {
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
        var gifts = afterBuying.Split('\n').Where(l => l.StartsWith("MainScreen/GiftLabel: ")).Skip(1).ToList();
        Assert.NotEmpty(gifts);
        var service = new GameServer.GameService();
        var science = new[] { 0, 10, 20 }.SelectMany(cursor => Newtonsoft.Json.Linq.JObject.Parse(service.Handle("/getQuestionsUsingCursors",
            new System.Collections.Generic.Dictionary<string, string> { { "lid", "en" }, { "modeId", "mode.science" }, { "latestCursor", cursor.ToString() } }))["Questions"])
            .Select(q => (string)q["Gift"]).ToList();
        Assert.All(gifts, g => Assert.Contains(g.Substring("MainScreen/GiftLabel: ".Length), science));
    }

    [Fact]
    public void CoinsDialogListsTheCoinPacksWithMarketPricesAndBuyingOneAnswersUnpaid()
    {
        var screen = Player.Play(DataPath, "tap ShopButton", "tap CoinsButton", "tap CoinsDialog/StoreTabButton", "tap CoinPackTableItem3", "tap CoinsDialog/CloseButton");
        Assert.Contains("CoinPackTableItem3/TitleLabel: 1000 Coins", screen);
        Assert.Contains("CoinPackTableItem3/CostLabel: $4.99", screen);
        Assert.Contains("Day1/DayLabel: 1", screen);
        Assert.DoesNotContain("OverviewScreen/CoinsLabel: 1000", screen);
    }

    [Fact]
    public void OtherGamesOpenTheirStorePagesAndInfoButtonsTheirDialogs()
    {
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
        using (var service = new GameServer.GameService().Start())
        {
            MainScene.ServerUrl = service.Url;
            PlayerLoop.RegisterLevel(1, MainScene.Build);
            PlayerLoop.LoadLevel(1);
            Program.Settle();
            foreach (var name in new[] { "ShopButton", "QuestsTabButton", "QuestTableItem1", "ShopTabButton", "ColorTableItem2", "BuyItemDialog/ConfirmButton" })
            {
                Assert.True(UICamera.Tap(Program.Find(name)), name);
                Program.Settle();
            }
            var green = new Color32(0x3b, 0xb2, 0x73, 255);
            Assert.Equal((Color)green, GameSettings.Instance.ThemeColor);
            var background = (UIWidget)SceneBuilder.Get(Object.FindObjectOfType<MainScreen>(), "m_BackgroundTexture");
            Assert.Equal((Color)green, background.color);
        }
    }
}
