// Stand-in for the game's own web service, which is not here: a small HTTP server on 127.0.0.1
// with the endpoints that Server.cs calls. Each answer is {"StatusCode":0,"Message":"<body as a
// JSON string>"}, or a negative StatusCode with an ErrorMessage. It starts from its data file
// (data.json: languages, modes, colors, misc settings, store version, special questions and
// questions) and works from the requests: cursors page through a mode's questions and start over
// at the end, submitted answers and votes change the counts, submitted questions are kept
// unapproved for their creator, users are created and accounts connected. With a state file, what
// changed is kept there between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class GameService : IDisposable
    {
        public const int PageSize = 10;

        private class State
        {
            public int StoreVersion;
            public JObject MiscSettings;
            public List<JObject> Modes;
            public List<JObject> Colors;
            public List<JObject> SpecialQuestions;
            public List<JObject> Questions;
            public int NextUserId = 1;
            public Dictionary<string, string> Users = new Dictionary<string, string>();
            public Dictionary<string, List<string>> Logins = new Dictionary<string, List<string>>();
            public Dictionary<string, int[]> Votes = new Dictionary<string, int[]>();
        }

        private readonly State m_State;
        private readonly string m_StateFile;
        private readonly object m_Lock = new object();
        private HttpListener m_Listener;

        /// <summary>The address the game calls, e.g. http://127.0.0.1:5123.</summary>
        public string Url { get; private set; }

        /// <param name="stateFile">Where changes are kept between runs; null keeps them in memory only.</param>
        public GameService(string stateFile = null)
        {
            m_StateFile = stateFile;
            if (stateFile != null && File.Exists(stateFile))
                m_State = JsonConvert.DeserializeObject<State>(File.ReadAllText(stateFile));
            else
                using (var reader = new StreamReader(typeof(GameService).Assembly.GetManifestResourceStream("gameserver.json")))
                    m_State = JsonConvert.DeserializeObject<State>(reader.ReadToEnd());
        }

        /// <summary>Starts listening on 127.0.0.1; port 0 picks a free one.</summary>
        public GameService Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add(Url + "/");
            m_Listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "GameService" }.Start();
            return this;
        }

        public void Dispose()
        {
            if (m_Listener == null) return;
            m_Listener.Close();
            m_Listener = null;
        }

        private void Listen()
        {
            var listener = m_Listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var form = ParseForm(body);
            object answer;
            try
            {
                lock (m_Lock) answer = new { StatusCode = 0, Message = Handle(context.Request.Url.AbsolutePath, form) };
            }
            catch (Exception e) { answer = new { StatusCode = -1, ErrorMessage = e.Message }; }
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        internal static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
            }
            return form;
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            if (!form.TryGetValue(name, out value)) throw new ArgumentException("Missing field " + name);
            return value;
        }

        /// <summary>Answers one endpoint with the body that goes into Message.</summary>
        internal string Handle(string path, Dictionary<string, string> form)
        {
            switch (path)
            {
                case "/getQuestionsUsingCursors":
                case "/getQuestionsUsingMixedCursors":
                    return JsonConvert.SerializeObject(GetQuestions(Field(form, "lid"), Field(form, "modeId"), Cursor(form, "latestCursor"), Cursor(form, "restartCursor")));
                case "/getBuyableItems":
                    return JsonConvert.SerializeObject(new { Modes = m_State.Modes, Colors = m_State.Colors, StoreVersion = m_State.StoreVersion });
                case "/getModes": return JsonConvert.SerializeObject(m_State.Modes);
                case "/getColors": return JsonConvert.SerializeObject(m_State.Colors);
                case "/getStoreVersion": return m_State.StoreVersion.ToString();
                case "/getMiscSettings": return m_State.MiscSettings.ToString(Formatting.None);
                case "/getAllData":
                    return JsonConvert.SerializeObject(new
                    {
                        StoreVersion = m_State.StoreVersion,
                        BuyableCoinPacks = new object[0],
                        BuyableModes = m_State.Modes,
                        BuyableColors = m_State.Colors,
                        BuyableWriteQuestion = new { Id = "se.ace.simpletruths.write_question", Price = (int)m_State.MiscSettings["CostWriteQuestion"], IsVirtualItem = true, IgnorePurchasedState = true },
                        MiscSettings = m_State.MiscSettings
                    });
                case "/getSpecialQuestions":
                    var lid = Field(form, "lid");
                    return JsonConvert.SerializeObject(m_State.SpecialQuestions.Where(q => (string)q["LanguageId"] == lid));
                case "/getUserQuestions":
                    var creator = Field(form, "facebookId");
                    return JsonConvert.SerializeObject(m_State.Questions.Where(q => (string)q["CreatedBy"] == creator && (string)q["LanguageId"] == Field(form, "lid")));
                case "/submitAnswer":
                    Count(Field(form, "questionId"), Field(form, "answer") == "0", 0);
                    return Changed("OK");
                case "/submitAnswers":
                case "/submitAnswersAndVotes":
                    foreach (var a in JArray.Parse(Field(form, "answers")))
                        Count((string)a["QuestionId"], (bool)a["Answer"], a["Vote"] == null ? 0 : (int)a["Vote"]);
                    return Changed("OK");
                case "/submitQuestion":
                    return Changed(SubmitQuestion(form));
                case "/createUser":
                    var id = (m_State.NextUserId++).ToString();
                    m_State.Users[id] = Field(form, "deviceUid");
                    return Changed(id);
                case "/connectAccount":
                    var device = Field(form, "deviceUid");
                    if (!m_State.Logins.ContainsKey(device)) m_State.Logins[device] = new List<string>();
                    var login = Field(form, "loginType") + ":" + Field(form, "loginId");
                    if (!m_State.Logins[device].Contains(login)) m_State.Logins[device].Add(login);
                    return Changed("OK");
                default:
                    throw new ArgumentException("Unknown method " + path);
            }
        }

        private static int Cursor(Dictionary<string, string> form, string name)
        {
            string value; int n;
            return form.TryGetValue(name, out value) && int.TryParse(value, out n) && n > 0 ? n : 0;
        }

        /// <summary>The next page of the mode's approved questions after the latest cursor; past the end it starts over and counts up the restart cursor.</summary>
        private object GetQuestions(string lid, string modeId, int latest, int restart)
        {
            if (!m_State.Modes.Any(m => (string)m["Id"] == modeId)) throw new ArgumentException("Unknown mode " + modeId);
            var all = m_State.Questions.Where(q => (bool)q["IsApproved"] && (string)q["LanguageId"] == lid && q["ModeIds"].Values<string>().Contains(modeId)).ToList();
            if (latest >= all.Count) { latest = 0; restart++; }
            var page = all.Skip(latest).Take(PageSize).ToList();
            return new { LatestCursor = (latest + page.Count).ToString(), RestartCursor = restart.ToString(), Questions = page };
        }

        private void Count(string questionId, bool yes, int vote)
        {
            var q = m_State.Questions.FirstOrDefault(x => (string)x["Id"] == questionId) ?? m_State.SpecialQuestions.FirstOrDefault(x => (string)x["Id"] == questionId);
            if (q == null) throw new ArgumentException("Unknown question " + questionId);
            var key = yes ? "YesCount" : "NoCount";
            q[key] = (int)q[key] + 1;
            var groupId = (string)q["Group"]["Id"];
            foreach (var member in m_State.Questions.Where(x => (string)x["Group"]["Id"] == groupId))
                member["Group"][key] = (int)member["Group"][key] + 1;
            if (vote == 1 || vote == 2)
            {
                if (!m_State.Votes.ContainsKey(questionId)) m_State.Votes[questionId] = new int[2];
                m_State.Votes[questionId][vote - 1]++;
            }
        }

        /// <summary>Up- and down-votes of a question.</summary>
        public int[] GetVotes(string questionId)
        {
            lock (m_Lock) { int[] v; return m_State.Votes.TryGetValue(questionId, out v) ? (int[])v.Clone() : new int[2]; }
        }

        private string SubmitQuestion(Dictionary<string, string> form)
        {
            var id = "u" + (m_State.Questions.Count + 1);
            var question = new JObject
            {
                ["Id"] = id, ["LanguageId"] = Field(form, "lid"), ["CreatedBy"] = Field(form, "createdBy"),
                ["Gift"] = Field(form, "gift"), ["Curse"] = Field(form, "curse"), ["CorrectAnswer"] = int.Parse(Field(form, "correctAnswer")),
                ["IsApproved"] = false, ["ModeIds"] = new JArray(), ["Type"] = 0, ["YesCount"] = 0, ["NoCount"] = 0,
                ["YesReward"] = 1, ["NoReward"] = 1, ["Group"] = new JObject { ["Id"] = id, ["YesCount"] = 0, ["NoCount"] = 0 }
            };
            m_State.Questions.Add(question);
            return id;
        }

        private string Changed(string message)
        {
            if (m_StateFile != null) File.WriteAllText(m_StateFile, JsonConvert.SerializeObject(m_State));
            return message;
        }
    }
}
