// Stand-in for the Loom threading helper: a worker thread, waits for frames of the player loop
// and a queue of work that the player loop runs on the main thread.
using System.Threading;
using Frankfort.Threading;
using UnityEngine;

public static class Loom
{
    public static Thread StartSingleThread(ThreadStart targetMethod)
    {
        PlayerLoop.BeginWork();
        var thread = new Thread(() => { try { targetMethod(); } finally { PlayerLoop.EndWork(); } }) { IsBackground = true };
        thread.Start();
        return thread;
    }

    /// <summary>Blocks the calling worker thread until the player loop has run that many frames.</summary>
    public static void WaitForNextFrame(int waitFrames = 1)
    {
        int target = Time.frameCount + waitFrames;
        while (Time.frameCount < target && !PlayerLoop.HasQuit) Thread.Sleep(1);
    }

    public static void DispatchToMainThread(ThreadDispatchDelegate dispatchCall, bool waitForExecution = false)
    {
        PlayerLoop.DispatchToMainThread(() => dispatchCall());
    }
}
