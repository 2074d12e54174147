// Stand-in for the Unity engine (UnityEngine): Application, SystemInfo, Screen, Resources, Debug,
// Input, layers, cameras and the attributes that scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian
    }

    public static class Application
    {
        private static string s_DataPath;

        /// <summary>
        /// Always Android in this stub, whatever the host, while Unity reports the platform the
        /// player really runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Always true here, while Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Reachable, unless set otherwise (or named in INTERNET_REACHABILITY, e.g. NotReachable).</summary>
        public static NetworkReachability internetReachability { get; set; } = InitialReachability();
        /// <summary>
        /// Unity's internetReachability is read-only and follows the device; this one is settable,
        /// and an INTERNET_REACHABILITY value that does not parse falls back to
        /// ReachableViaLocalAreaNetwork.
        /// </summary>
        private static NetworkReachability InitialReachability()
        {
            NetworkReachability reachability;
            return Enum.TryParse(Environment.GetEnvironmentVariable("INTERNET_REACHABILITY"), out reachability) ? reachability : NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>The folder in PERSISTENT_DATA_PATH, else one under the user's local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = s_DataPath ?? (s_DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ThisOrThat"));
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The language of LANG (e.g. de_DE.UTF-8 is German), English when it is not set.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var lang = Environment.GetEnvironmentVariable("LANG");
                if (string.IsNullOrEmpty(lang) || lang == "C" || lang.StartsWith("C.") || lang == "POSIX") return SystemLanguage.English;
                var code = lang.Split('_', '.', '-')[0].ToLowerInvariant();
                try
                {
                    var name = new System.Globalization.CultureInfo(code).EnglishName.Split(' ')[0];
                    SystemLanguage result;
                    return Enum.TryParse(name, out result) ? result : SystemLanguage.Unknown;
                }
                catch (System.Globalization.CultureNotFoundException) { return SystemLanguage.Unknown; }
            }
        }

        public static AsyncOperation LoadLevelAsync(int index) { return PlayerLoop.LoadLevelAsync(index); }

        /// <summary>There is no browser: the address is printed for the player.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[open] " + url);
        }

        /// <summary>
        /// Unlike Unity, which ends the player, this only sends OnApplicationQuit and sets
        /// PlayerLoop.HasQuit, so a second call does nothing.
        /// </summary>
        public static void Quit()
        {
            if (PlayerLoop.HasQuit) return;
            PlayerLoop.SendApplicationMessage("OnApplicationQuit", null);
            PlayerLoop.HasQuit = true;
        }
    }

    public static class SystemInfo
    {
        /// <summary>A stable id, kept in the persistent data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device.id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable, with fixed defaults; in Unity both are read-only and follow the real screen.
        /// </summary>
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>Registers an asset under a path; a GameObject becomes a prefab outside the scene.</summary>
        public static void Register(string path, Object asset)
        {
            var go = asset as GameObject;
            if (go != null) PlayerLoop.MakeAsset(go);
            s_Assets[path] = asset;
        }
        public static Object Load(string path) { Object o; return s_Assets.TryGetValue(path, out o) ? o : null; }
        public static Object Load(string path, Type type)
        {
            var o = Load(path);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }
        /// <summary>
        /// Does nothing here; Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
        /// <summary>
        /// Completes at once without freeing anything.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
        internal static void Clear() { s_Assets.Clear(); }
    }

    /// <summary>The log goes to standard error, so that standard output stays the player's screen.</summary>
    public static class Debug
    {
        /// <summary>When set (tests), an exception in a script is thrown on instead of only logged.</summary>
        public static bool ThrowExceptions { get; set; }
        private static void Write(string kind, object message)
        {
            if (Environment.GetEnvironmentVariable("UNITY_LOG") == "0") return;
            Console.Error.WriteLine(kind + message);
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        /// <summary>
        /// Only writes a log line; Unity pauses the editor.
        /// </summary>
        public static void Break() { Write("Break", ""); }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        /// <summary>Presses a key for the next frame (the start's back action).</summary>
        public static void PressKey(KeyCode key) { s_Down.Add(key); }
        /// <summary>
        /// True only for keys given to PressKey, until EndFrame clears them; no device is read,
        /// unlike Unity.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        internal static void EndFrame() { s_Down.Clear(); }
    }

    public struct LayerMask
    {
        private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static string LayerToName(int layer) { return layer >= 0 && layer < s_Names.Length ? s_Names[layer] : string.Empty; }
        public static int NameToLayer(string name) { return string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(s_Names, name); }
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return PlayerLoop.LiveComponents().OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
