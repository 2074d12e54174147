/*
 * Tests the game's Server calls against a GameServer.GameService running in this process. Service
 * starts the service and, through UseServer, adds its URL to the server list of a Server object
 * made for the test. The Server methods answer through callbacks, so Await keeps running
 * PlayerLoop frames until the callback has set a result. Settle runs frames until no work is
 * pending, for calls such as submitAnswersAndVotes and submitQuestion that report nothing back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The game's web service, through the game's own Server calls.</summary>
public class ServerTests : EngineTest
{
    private GameServer.GameService Service()
    {
        var service = new GameServer.GameService().Start();
        UseServer(service.Url);
        return service;
    }

    private static void UseServer(string url)
    {
        // Reaches the private m_Servers list by reflection and appends an entry whose IP holds the
        // whole URL.
        Make<Server>(s => ((List<ACEServer.ServerInfo>)SceneBuilder.Get(s, "m_Servers")).Add(new ACEServer.ServerInfo { IP = url }));
    }

    /// <summary>
    /// The callback stores its argument; the loop runs up to 3000 frames of 0.02 seconds with a 1
    /// ms sleep each and fails if the result is still null, which is why T must be a class.
    /// </summary>
    private static T Await<T>(Action<Action<T>> call) where T : class
    {
        T result = null;
        call(r => result = r);
        for (int i = 0; i < 3000 && result == null; i++) { System.Threading.Thread.Sleep(1); PlayerLoop.Frame(0.02f); }
        Assert.NotNull(result);
        return result;
    }

    private static void Settle()
    {
        // Runs at least two frames even when nothing is pending yet, then continues while work is
        // pending, up to 3000 frames.
        for (int i = 0; i < 3000 && (i < 2 || PlayerLoop.HasPendingWork); i++) { System.Threading.Thread.Sleep(1); PlayerLoop.Frame(0.02f); }
    }

    [Fact]
    public void QuestionsComeInPagesAndAnswersChangeTheCountsOfTheNextDownload()
    {
        using (Service())
        {
            // The mixed download with empty cursors gives a first page of ten questions.
            var first = Await<Tuple<string, string, List<Question>>>(done => Server.getQuestionsMixed("en", "mode.history", "", "", (ok, latest, restart, q) => done(Tuple.Create(latest, restart, q))));
            Assert.Equal(10, first.Item3.Count);
            // Asking from cursor 20 with the first page's restart value gives a single question.
            var third = Await<Tuple<string, string, List<Question>>>(done => Server.getQuestions("en", "mode.history", "20", first.Item2, (ok, latest, restart, q) => done(Tuple.Create(latest, restart, q))));
            Assert.Single(third.Item3);
            // Passing the last page's cursors again starts over: restart is "1" and the first
            // question comes back.
            var again = Await<Tuple<string, string, List<Question>>>(done => Server.getQuestions("en", "mode.history", third.Item1, third.Item2, (ok, latest, restart, q) => done(Tuple.Create(latest, restart, q))));
            Assert.Equal("1", again.Item2);
            Assert.Equal(first.Item3[0].Id, again.Item3[0].Id);

            var question = first.Item3[0];
            // Two answers for the same question, one true and one false.
            Server.submitAnswersAndVotes(new List<QuestionAnswerAndVote> { new QuestionAnswerAndVote("en", question, true, 1), new QuestionAnswerAndVote("en", question, false, 2) });
            Settle();
            // A fresh download from empty cursors must show both answers counted, for the question
            // and for its group; one yes out of two gives 50.
            var counted = Await<Tuple<string, string, List<Question>>>(done => Server.getQuestions("en", "mode.history", "", "", (ok, latest, restart, q) => done(Tuple.Create(latest, restart, q)))).Item3[0];
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { counted.YesCount, counted.NoCount, counted.Group.YesCount, counted.Group.NoCount });
            Assert.Equal(50, counted.YesPercentageGroup);
        }
    }

    [Fact]
    public void ASubmittedQuestionComesBackForItsCreatorOnlyAndAllDataFillsTheContainer()
    {
        using (Service())
        {
            // Sends a question for user fb-1; Settle lets the upload finish, since submitQuestion
            // takes no callback.
            Server.submitQuestion("en", "fb-1", "Owls can turn their heads far.", "Owls have no neck.", 0);
            Settle();
            var mine = Await<List<Question>>(done => Server.getUserQuestions("en", "fb-1", (ok, q) => done(q)));
            Assert.False(Assert.Single(mine).IsApproved);
            Assert.Empty(Await<List<Question>>(done => Server.getUserQuestions("en", "fb-2", (ok, q) => done(q))));

            // The service's built-in data has store version 1, three buyable modes with exactly
            // one free, and a write cost of 25.
            var data = Await<ServerDataContainer>(done => Server.getAllData("en", (ok, d) => done(d)));
            Assert.Equal(1, data.StoreVersion);
            Assert.Equal(3, data.BuyableModes.Count);
            Assert.Equal(25, data.MiscSettings.CostWriteQuestion);
            Assert.Single(data.BuyableModes.Where(m => m.Price == 0));

            // An unknown mode id makes the call report failure through ok.
            var unknown = Await<Tuple<bool>>(done => Server.getQuestions("en", "mode.none", "", "", (ok, latest, restart, q) => done(Tuple.Create(ok))));
            Assert.False(unknown.Item1);
        }
    }

    [Fact]
    public void AnAnswerThatIsNotJsonIsAFailedRequest()
    {
        // A bare HTTP listener on a free port answers the request with an HTML page instead of
        // JSON.
        var url = "http://127.0.0.1:" + FreePort();
        using (var listener = new HttpListener())
        {
            listener.Prefixes.Add(url + "/");
            listener.Start();
            // BeginGetContext handles only the first request; closing the response lets the game's
            // request complete.
            listener.BeginGetContext(result =>
            {
                var response = listener.EndGetContext(result).Response;
                var page = Encoding.UTF8.GetBytes("<html>Bad gateway</html>");
                response.OutputStream.Write(page, 0, page.Length);
                response.Close();
            }, null);
            UseServer(url);
            var answer = Await<Tuple<bool>>(done => Server.getQuestions("en", "mode.history", "", "", (ok, latest, restart, q) => done(Tuple.Create(ok))));
            Assert.False(answer.Item1);
        }
    }
}
