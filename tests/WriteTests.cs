/*
 * Covers writing questions, the my questions tab and signing in, through scripted Player runs. The
 * tests check the dialogs the game prints and the gameserver_state.json that the service leaves in
 * DataPath. The sign-in test plays two runs on the same data folder, so the second run sees the
 * account connected by the first.
 */
using System.IO;
using Xunit;

/// <summary>Jobs 9, 10 and 19: writing a question, my questions and the Facebook connection.</summary>
public class WriteTests : EngineTest
{
    [Fact]
    public void WritingAQuestionChecksItsTextSignsInPaysAndSendsIt()
    {
        // The first submit has empty fields, the second has text the game rejects, and the third
        // is padded and lower case and ends in the sign-in purchase.
        var screen = Player.Play(DataPath, "tap ShopButton", "tap WriteTabButton", "tap SubmitButton", "tap MessageDialogLight/CloseButton",
            "type GiftInput you are an idiot", "type CurseInput fine", "tap SubmitButton", "tap MessageDialogLight/CloseButton",
            "type GiftInput  cats can purr ", "type CurseInput cats can fly.", "tap SubmitButton", "tap BuyItemDialog/ConfirmButton",
            "tap MessageDialogLight/CloseButton", "tap MyQuestionsTabButton");
        Assert.Contains("MessageDialogLight/TitleLabel: Missing text", screen);
        Assert.Contains("MessageDialogLight/TitleLabel: Not allowed", screen);
        Assert.Contains("BuyItemDialog/DescriptionLabel: Sign in with Facebook to send your first question.", screen);
        Assert.Contains("ConfirmButton/ConfirmationLabel: Sign in and send", screen);
        Assert.Contains("MessageDialogLight/TitleLabel: Thank you!", screen);
        Assert.Contains("OverviewScreen/CoinsLabel: 25", screen);
        // Both texts come back trimmed, capitalised and ending in one period, so "cats can fly."
        // gets no second period.
        Assert.Matches("QuestionTableItem1/(WhatIf|But)Label: Cats can purr\\.", screen);
        Assert.Matches("QuestionTableItem1/(WhatIf|But)Label: Cats can fly\\.", screen);
        Assert.Contains("QuestionTableItem1/NotApprovedLabel: Waiting for approval", screen);
        // An unapproved question shows no percentage.
        Assert.DoesNotContain("PercentageValueLabel", screen);
    }

    [Fact]
    public void WithoutAConnectionTheQuestionIsNotSentAndItsDialogSays()
    {
        // offline sets the reachability variable to NotReachable, so the submit stops at the No
        // internet dialog before any purchase dialog.
        using (var player = new Player(DataPath, offline: true))
        {
            player.Send("tap ShopButton", "tap WriteTabButton", "type GiftInput cats can purr", "type CurseInput cats can fly", "tap SubmitButton");
            var screen = player.Finish();
            Assert.Contains("MessageDialogLight/TitleLabel: No internet", screen);
            Assert.DoesNotContain("BuyItemDialog", screen);
        }
    }

    [Fact]
    public void SigningInConnectsTheAccountOnceAndMyQuestionsComeFromTheService()
    {
        // Connecting from my questions first means the purchase dialog no longer asks to sign in.
        var first = Player.Play(DataPath, "tap ShopButton", "tap MyQuestionsTabButton", "tap ConnectButton", "tap WriteTabButton",
            "type GiftInput the sky is blue", "type CurseInput the sky is green", "tap SubmitButton", "tap BuyItemDialog/ConfirmButton");
        Assert.Contains("BuyItemDialog/DescriptionLabel: Send your first question.", first);
        var state = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(DataPath, "gameserver_state.json")));
        // The first Logins entry must hold exactly one login.
        var logins = (Newtonsoft.Json.Linq.JArray)((Newtonsoft.Json.Linq.JProperty)state["Logins"].First).Value;
        Assert.Single(logins);

        // In a second run the account is still connected, so there is no ConnectButton and the
        // game reports the missing tap target.
        var second = Player.Play(DataPath, "tap ShopButton", "tap MyQuestionsTabButton", "tap ConnectButton", "tap QuestionTableItem1");
        Assert.Contains("(nothing to tap named ConnectButton)", second);
        Assert.Matches("QuestionStatsDialog/(Gift|Curse)Label: The sky is blue\\.", second);
        Assert.Contains("QuestionStatsDialog/YesCountLabel: (0)", second);
    }
}
