// Stand-in for the Facebook SDK (sign-in, graph API, app requests). Login signs in a local user
// whose id and granted permissions are kept in the persistent data folder; API answers
// /me/permissions from them and keeps a posted photo (me/photos) as a file in that folder;
// AppRequest sends to the friends listed in this stand-in's data and reports their ids under "to".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);
}

namespace Facebook.MiniJSON { }

public class FBResult
{
    public FBResult(string text, string error = null) { Text = text; Error = error; }
    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    /// <summary>The friends of the local user, who receive app requests.</summary>
    private static readonly string[] s_Friends = { "100000000000001", "100000000000002", "100000000000003" };

    private class Session { public string UserId; public List<string> Permissions = new List<string>(); }
    private static Session s_Session;

    private static string SessionFile { get { return Path.Combine(Application.persistentDataPath, "facebook_session.json"); } }

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get { return s_Session != null; } }
    public static string UserId { get { return s_Session != null ? s_Session.UserId : string.Empty; } }

    private static void Answer(FacebookDelegate callback, FBResult result)
    {
        if (callback != null) PlayerLoop.DispatchToMainThread(() => callback(result));
    }

    /// <summary>Restores the session of an earlier sign-in, as the SDK does with its kept token.</summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        s_Session = File.Exists(SessionFile) ? JsonConvert.DeserializeObject<Session>(File.ReadAllText(SessionFile)) : null;
        IsInitialized = true;
        if (onInitComplete != null) PlayerLoop.DispatchToMainThread(() => onInitComplete());
    }

    /// <summary>
    /// Unlike the SDK, which shows a Facebook login dialog where the user may decline, this grants
    /// every requested permission at once and makes up a random user id, which it keeps in the
    /// session file.
    /// </summary>
    public static void Login(string scope, FacebookDelegate callback = null)
    {
        if (s_Session == null)
            s_Session = new Session { UserId = (100000000000000L + new System.Random().Next(100000, 999999)).ToString() };
        foreach (var permission in (scope ?? string.Empty).Split(',').Select(p => p.Trim()).Where(p => p.Length > 0))
            if (!s_Session.Permissions.Contains(permission)) s_Session.Permissions.Add(permission);
        File.WriteAllText(SessionFile, JsonConvert.SerializeObject(s_Session));
        Answer(callback, new FBResult(JsonConvert.SerializeObject(new { is_logged_in = true, user_id = s_Session.UserId, granted_permissions = s_Session.Permissions })));
    }

    /// <summary>
    /// Unlike the SDK, which sends the query to the Graph API, this answers only GET me/permissions
    /// and POST me/photos, from local data; any other query gives an error.
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, WWWForm formData = null)
    {
        if (s_Session == null) { Answer(callback, new FBResult(string.Empty, "An active access token must be used to query information about the current user.")); return; }
        var path = query.TrimStart('/').Split('?')[0];
        if (path == "me/permissions" && method == HttpMethod.GET)
        {
            var data = s_Session.Permissions.Select(p => new { permission = p, status = "granted" });
            Answer(callback, new FBResult(JsonConvert.SerializeObject(new { data })));
        }
        else if (path == "me/photos" && method == HttpMethod.POST)
        {
            if (!s_Session.Permissions.Contains("publish_actions")) { Answer(callback, new FBResult(string.Empty, "(#200) Permissions error")); return; }
            var image = formData == null ? null : formData.GetBinaryData("image");
            if (image == null) { Answer(callback, new FBResult(string.Empty, "(#324) Requires upload file")); return; }
            var folder = Path.Combine(Application.persistentDataPath, "facebook_photos");
            Directory.CreateDirectory(folder);
            var id = DateTime.UtcNow.Ticks.ToString();
            File.WriteAllBytes(Path.Combine(folder, id + ".png"), image);
            File.WriteAllText(Path.Combine(folder, id + ".txt"), formData.GetField("message") ?? string.Empty);
            Answer(callback, new FBResult(JsonConvert.SerializeObject(new { id, post_id = s_Session.UserId + "_" + id })));
        }
        else Answer(callback, new FBResult(string.Empty, "Unsupported request: " + method + " " + query));
    }

    /// <summary>
    /// The SDK shows the user a request dialog first; this sends nothing and answers at once with
    /// the chosen recipients.
    /// </summary>
    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        if (s_Session == null) { Answer(callback, new FBResult(string.Empty, "Not logged in")); return; }
        var recipients = (to ?? s_Friends).Except(excludeIds ?? new string[0]).Take(maxRecipients ?? int.MaxValue).ToArray();
        Answer(callback, new FBResult(JsonConvert.SerializeObject(new { request = DateTime.UtcNow.Ticks.ToString(), to = recipients })));
    }
}
