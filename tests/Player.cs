using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

/// <summary>Runs the start as a player does: actions on standard input, the screen on standard output.</summary>
public sealed class Player : IDisposable
{
    public static readonly string StartDll = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory,
        "..", "..", "..", "..", "start", "bin", new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "Start.dll"));

    private readonly Process m_Process;
    private readonly StringBuilder m_Output = new StringBuilder();
    private readonly StringBuilder m_Log = new StringBuilder();

    public Player(string dataPath, string serverUrl = null, string language = null, bool offline = false, string push = null)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + StartDll + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            UseShellExecute = false, StandardOutputEncoding = Encoding.UTF8,
        };
        info.Environment["PERSISTENT_DATA_PATH"] = dataPath;
        info.Environment["UNITY_LOG"] = "1";
        if (serverUrl != null) info.Environment["GAME_SERVER_URL"] = serverUrl;
        if (language != null) info.Environment["LANG"] = language;
        if (offline) info.Environment["INTERNET_REACHABILITY"] = "NotReachable";
        if (push != null) info.Environment["PUSH_PAYLOAD"] = push;
        m_Process = Process.Start(info);
        m_Process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_Output) m_Output.AppendLine(e.Data); };
        m_Process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (m_Log) m_Log.AppendLine(e.Data); };
        m_Process.BeginOutputReadLine();
        m_Process.BeginErrorReadLine();
    }

    public string Output { get { lock (m_Output) return m_Output.ToString(); } }
    /// <summary>The game's log (standard error), for the messages of failed tests.</summary>
    public string Log { get { lock (m_Log) return m_Log.ToString(); } }

    public void Send(params string[] actions)
    {
        foreach (var a in actions) m_Process.StandardInput.WriteLine(a);
        m_Process.StandardInput.Flush();
    }

    /// <summary>Waits until the screen shows the text; false after the time-out.</summary>
    public bool WaitFor(string text, int seconds = 60) { return WaitUntil(() => Output.Contains(text), seconds); }

    public bool WaitUntil(Func<bool> condition, int seconds = 60)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < end) { if (condition()) return true; Thread.Sleep(20); }
        return false;
    }

    /// <summary>Ends the input and waits for the game to quit; the whole screen.</summary>
    public string Finish()
    {
        m_Process.StandardInput.Close();
        if (!m_Process.WaitForExit(120000)) m_Process.Kill();
        m_Process.WaitForExit();
        return Output;
    }

    /// <summary>One run of the game with these actions; what it showed.</summary>
    public static string Play(string dataPath, params string[] actions)
    {
        using (var player = new Player(dataPath))
        {
            player.Send(actions);
            return player.Finish();
        }
    }

    public void Dispose() { if (!m_Process.HasExited) m_Process.Kill(); m_Process.Dispose(); }
}
