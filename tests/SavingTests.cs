using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>Jobs 17 and 18: saving and restoring, notifications and push.</summary>
public class SavingTests : EngineTest
{
    [Fact]
    public void PauseSavesTheStateEncryptedAndTheNextStartRestoresIt()
    {
        var first = Player.Play(DataPath, "tap ThatButton", "tap NextButton", "tap ShopButton", "tap QuestsTabButton", "tap QuestTableItem1",
            "tap ShopTabButton", "tap GameModeItem2", "tap BuyItemDialog/ConfirmButton", "back", "pause");
        var current = first.Split('\n').Last(l => l.StartsWith("MainScreen/GiftLabel: "));
        var coins = first.Split('\n').Last(l => l.StartsWith("Coins/CoinsLabel: "));
        Assert.DoesNotContain("Science", File.ReadAllText(Path.Combine(DataPath, "storage_internal_common")));

        var second = Player.Play(DataPath, "tap ProfileButton", "back", "tap ShopButton", "tap GameModeItem2/InfoButton");
        var lines = second.Split('\n');
        Assert.Equal(current, lines.First(l => l.StartsWith("MainScreen/GiftLabel: ")));
        Assert.Equal(coins, lines.First(l => l.StartsWith("Coins/CoinsLabel: ")));
        Assert.Matches("ProfileScreen/(Yes|No)CountLabel: \\(1\\)", second);
        Assert.Contains("MessageDialogFull/TitleLabel: Science", second);
    }

    [Fact]
    public void PauseSchedulesANotificationWithTheQuestionResumeClearsItAndRegistrationCreatesTheUser()
    {
        var screen = Player.Play(DataPath, "pause", "resume");
        var gift = screen.Split('\n').First(l => l.StartsWith("MainScreen/GiftLabel: ")).Substring(22);
        Assert.Contains("[notification in 604799s] Which is true: " + gift, screen);
        Assert.Contains("[notifications cleared]", screen);
        var state = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(DataPath, "gameserver_state.json")));
        Assert.Equal(File.ReadAllText(Path.Combine(DataPath, "device.id")), (string)state["Users"]["1"]);
    }

    [Fact]
    public void APushPayloadWithCoinsGivesThem()
    {
        var file = Path.Combine(DataPath, "Strings.en.resx");
        File.Copy(Path.Combine(System.AppContext.BaseDirectory, "Localization", "Strings.en.resx"), file);
        Make<ACEStorage>();
        Make<ACELocalizationManager>(m => Set(m, "m_Languages", new System.Collections.Generic.List<ACELocalizationManager.ACELanguage>
        {
            new ACELocalizationManager.ACELanguage(SystemLanguage.English) { Filepath = file }
        }));
        Make<GameSettings>();
        Make<BrimeDor>();
        Make<LocalDB>();
        PlayerLoop.Run(0.2f);
        Pushwoosh.Instance.ReceivePushNotification("{\"u\":\"{\\\"coins\\\":25}\"}");
        Assert.Equal(25, StoreInventory.GetItemBalance("se.ace.simpletruths.currency"));
    }
}
