using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds scene 0, lets LoadMainScene load the main scene, runs the player loop and reads
/// the player's actions from standard input, one a line (tap, type, back, pause, resume, wait, quit).
/// After each action the game runs until the UI camera takes input again and nothing is pending;
/// then each visible label whose text changed is printed as "path: text".
/// </summary>
public static class Program
{
    private const float FrameLength = 1f / 30f;
    private static readonly Dictionary<UILabel, string> s_Shown = new Dictionary<UILabel, string>();

    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        GameServer.GameService service = null;
        var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (string.IsNullOrEmpty(url))
        {
            service = new GameServer.GameService(Path.Combine(Application.persistentDataPath, "gameserver_state.json")).Start();
            url = service.Url;
        }
        MainScene.ServerUrl = url;
        PlayerLoop.RegisterLevel(0, MainScene.BuildLoader);
        PlayerLoop.RegisterLevel(1, MainScene.Build);
        PlayerLoop.LoadLevel(0);
        Settle();
        // A push notification that opened the game (its payload in PUSH_PAYLOAD) arrives once the game has started.
        var push = Environment.GetEnvironmentVariable("PUSH_PAYLOAD");
        if (!string.IsNullOrEmpty(push)) { Pushwoosh.Instance.ReceivePushNotification(push); Settle(); }
        Print();

        string line;
        while (!PlayerLoop.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Act(line);
            Settle();
            Print();
        }
        if (!PlayerLoop.HasQuit) Application.Quit();
        if (service != null) service.Dispose();
        return 0;
    }

    private static void Act(string line)
    {
        var parts = line.Split(new[] { ' ' }, 2);
        var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (parts[0])
        {
            case "tap":
                // An interstitial ad on top takes a tap on itself.
                if (argument == "Interstitial" && Prime31.Chartboost.ShownInterstitial != null) { Prime31.Chartboost.FinishInterstitial(true); break; }
                var go = Find(argument);
                if (go == null) Console.WriteLine("(nothing to tap named " + argument + ")");
                else if (!UICamera.Tap(go)) Console.WriteLine("(the screen takes no input)");
                break;
            case "type":
                var words = argument.Split(new[] { ' ' }, 2);
                var target = Find(words[0]);
                var input = target == null ? null : target.GetComponent<UIInput>();
                if (input == null) Console.WriteLine("(no input named " + words[0] + ")");
                else input.value = words.Length > 1 ? words[1] : string.Empty;
                break;
            case "back":
                // An interstitial ad or a web view on top takes the device's back key itself.
                var web = UnityEngine.Object.FindObjectsOfType(typeof(UniWebView)).Cast<UniWebView>().FirstOrDefault(w => w.IsShowing);
                if (Prime31.Chartboost.ShownInterstitial != null) Prime31.Chartboost.FinishInterstitial(false);
                else if (web != null) web.Close();
                else { Input.PressKey(KeyCode.Escape); PlayerLoop.Frame(FrameLength); }
                break;
            case "pause": PlayerLoop.SendApplicationMessage("OnApplicationFocus", false); PlayerLoop.SendApplicationMessage("OnApplicationPause", true); break;
            case "resume": PlayerLoop.SendApplicationMessage("OnApplicationPause", false); PlayerLoop.SendApplicationMessage("OnApplicationFocus", true); break;
            case "wait":
                float seconds;
                if (float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) PlayerLoop.Run(seconds, FrameLength);
                break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("(unknown action " + parts[0] + ")"); break;
        }
    }

    /// <summary>The active GameObject with that name, or whose path ends with "Parent/Name".</summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>()
            .Where(t => Matches(t, names) && OnScreen(t.gameObject)).Select(t => t.gameObject).LastOrDefault();
    }

    private static bool Matches(Transform t, string[] names)
    {
        for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || Name(t) != names[i]) return false;
        return true;
    }

    private static string Name(Transform t) { return t.name.Replace("(Clone)", string.Empty); }

    /// <summary>Runs frames until the UI camera takes input and nothing is pending: no request, tween,
    /// counting label or timer of the next few seconds (at most two minutes of game time).</summary>
    public static void Settle()
    {
        float waited = 0;
        int quiet = 0;
        while (!PlayerLoop.HasQuit && waited < 120f)
        {
            bool pending = PlayerLoop.HasPendingWork;
            if (pending) Thread.Sleep(2);
            PlayerLoop.Frame(FrameLength);
            waited += FrameLength;
            bool busy = pending || !UICamera.TakesInput || PlayerLoop.SecondsToNextTimer < 10f || UnityEngine.Object.FindObjectsOfType(typeof(UITweener)).Any(t => ((UITweener)t).enabled)
                || UnityEngine.Object.FindObjectsOfType(typeof(ACEUILabelIncrementer)).Any(i => ((ACEUILabelIncrementer)i).IsIncrementing);
            quiet = busy ? 0 : quiet + 1;
            if (quiet >= 10) return;
        }
    }

    /// <summary>Prints each visible label whose text changed since it was last printed, or that came into view.</summary>
    public static void Print()
    {
        var visible = new HashSet<UILabel>();
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
        {
            if (!Visible(label) || string.IsNullOrEmpty(label.text)) continue;
            visible.Add(label);
            string before;
            if (s_Shown.TryGetValue(label, out before) && before == label.text) continue;
            s_Shown[label] = label.text;
            var t = label.transform;
            var path = t.parent != null ? Name(t.parent) + "/" + Name(t) : Name(t);
            Console.WriteLine(path + ": " + label.text.Replace("\n", " "));
        }
        foreach (var gone in s_Shown.Keys.Where(l => !visible.Contains(l)).ToList()) s_Shown.Remove(gone);
        Console.Out.Flush();
    }

    /// <summary>On the current screen, or on no screen (as dialogs and bars are).</summary>
    private static bool OnScreen(GameObject go)
    {
        var screen = ACEUIScreen.GetScreenFor(go);
        return screen == null || screen == ACEUIScreen.CurrentScreen;
    }

    /// <summary>Shown: on the screen, enabled and not transparent.</summary>
    private static bool Visible(UILabel label)
    {
        if (!label.enabled || !OnScreen(label.gameObject)) return false;
        for (var t = label.transform; t != null; t = t.parent)
            foreach (var rect in t.GetComponents<UIRect>())
                if (rect.alpha < 0.01f) return false;
        return true;
    }
}
