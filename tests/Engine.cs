using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// Engine state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine and persistent data folder for each test, with script exceptions thrown.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string DataPath;

    protected EngineTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("UNITY_LOG", "0");
        Debug.ThrowExceptions = false;
        PlayerLoop.Reset();
        ResetStatics();
        Debug.ThrowExceptions = true;
    }

    /// <summary>
    /// A new run of the player: the static fields of the game's types start over (cleared, then
    /// their initializers run again). Types with read-only statics (the stand-ins' caches) are left
    /// to the engine's reset; the store forgets its items and balances.
    /// </summary>
    private static void ResetStatics()
    {
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (var type in typeof(ACEStorage).Assembly.GetTypes())
        {
            var fields = type.GetFields(statics).Where(f => !f.IsLiteral).ToList();
            if (type.ContainsGenericParameters || fields.Count == 0 || fields.Any(f => f.IsInitOnly)) continue;
            foreach (var field in fields) field.SetValue(null, null);
            if (type.TypeInitializer == null) continue;
            var initializer = new DynamicMethod("Reinitialize" + type.Name, null, Type.EmptyTypes, type.Module, true);
            var il = initializer.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            initializer.Invoke(null, null);
        }
        Soomla.Store.StoreInfo.Reset();
    }

    public void Dispose()
    {
        Debug.ThrowExceptions = false;
        PlayerLoop.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    /// <summary>Sets a field as the scene's serialized data would, before the component wakes.</summary>
    protected static void Set(object target, string field, object value) { SceneBuilder.Set(target, field, value); }

    /// <summary>A port on 127.0.0.1 that nothing listens on (yet).</summary>
    protected static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>The main scene as the start builds it, on a new web service, once it takes input.</summary>
    protected static GameServer.GameService StartMainScene()
    {
        var service = new GameServer.GameService().Start();
        MainScene.ServerUrl = service.Url;
        PlayerLoop.RegisterLevel(1, MainScene.Build);
        PlayerLoop.LoadLevel(1);
        Program.Settle();
        return service;
    }

    /// <summary>A component on a new GameObject whose fields are set before it wakes.</summary>
    protected static T Make<T>(Action<T> setup = null, string name = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        if (setup != null) setup(c);
        go.SetActive(true);
        return c;
    }
}
