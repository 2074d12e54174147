// Stand-in for the Unity engine (UnityEngine): the player loop. It keeps the live objects, calls
// the lifecycle messages as Unity does (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy, application messages; Start and the updates in the project's script execution order),
// runs coroutines and loads levels through registered builders.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host that advances frames; the start and the tests drive the game through it.</summary>
    public static class PlayerLoop
    {
        private static readonly List<Object> s_Live = new List<Object>();
        private static readonly List<Object> s_ToDestroy = new List<Object>();
        private static readonly Dictionary<int, Action> s_Levels = new Dictionary<int, Action>();
        private static readonly ConcurrentQueue<Action> s_MainThread = new ConcurrentQueue<Action>();
        private static AsyncOperation s_PendingLoad;
        private static int s_PendingLevel;

        /// <summary>Set by Application.Quit once OnApplicationQuit has been sent.</summary>
        public static bool HasQuit { get; internal set; }
        public static int LoadedLevel { get; private set; }

        internal static void Register(Object o) { s_Live.Add(o); }

        /// <summary>Takes a GameObject out of the scene: it becomes an asset (a prefab) that Instantiate copies.</summary>
        public static void MakeAsset(GameObject go)
        {
            var before = go.Subtree().Select(g => g.activeInHierarchy).ToList();
            go.m_IsAsset = true;
            go.ApplyActivation(before);
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            return s_Live.OfType<Component>().Where(c => !c.m_Destroyed && !c.gameObject.m_Destroyed).ToList();
        }
        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            return s_Live.OfType<GameObject>().Where(g => !g.m_Destroyed).ToList();
        }

        /// <summary>Registers the builder that makes the scene of a level (the start's scenes).</summary>
        public static void RegisterLevel(int index, Action builder) { s_Levels[index] = builder; }

        private static int s_Work;
        /// <summary>Work of other threads that has begun and not ended (a thread of the Loom stand-in).</summary>
        public static void BeginWork() { System.Threading.Interlocked.Increment(ref s_Work); }
        public static void EndWork() { System.Threading.Interlocked.Decrement(ref s_Work); }
        /// <summary>True while a web request, another thread's work or main-thread work is pending.</summary>
        public static bool HasPendingWork
        {
            get { return WWW.PendingRequests > 0 || s_Work > 0 || !s_MainThread.IsEmpty || s_PendingLoad != null; }
        }

        /// <summary>Game time until the next coroutine that waits for seconds goes on; infinity when none waits.</summary>
        public static float SecondsToNextTimer { get { return Coroutines.SecondsToNextTimer(); } }

        /// <summary>Runs an action on the main thread at the next frame (threads hand work back through it).</summary>
        public static void DispatchToMainThread(Action action) { s_MainThread.Enqueue(action); }

        internal static AsyncOperation LoadLevelAsync(int index)
        {
            s_PendingLoad = new AsyncOperation();
            s_PendingLevel = index;
            return s_PendingLoad;
        }

        /// <summary>Loads a level now: every object of the scene is destroyed, then the builder runs.</summary>
        public static void LoadLevel(int index)
        {
            foreach (var go in LiveGameObjects().Where(g => g.transform.parent == null && !g.m_IsAsset))
                DestroyNow(go);
            LoadedLevel = index;
            Action builder;
            if (s_Levels.TryGetValue(index, out builder)) builder();
            else Debug.LogError("Level " + index + " is not registered");
        }

        /// <summary>Advances one frame of the given length (seconds of game time before time scale).</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            if (s_PendingLoad != null)
            {
                var op = s_PendingLoad; s_PendingLoad = null;
                LoadLevel(s_PendingLevel);
                op.isDone = true; op.progress = 1f;
            }
            Action action;
            while (s_MainThread.TryDequeue(out action)) action();
            RunStarts();
            // FixedUpdate is called exactly once per Frame call, with the frame's own deltaTime;
            // Unity calls it zero or more times per frame at the fixed timestep, with
            // Time.deltaTime equal to Time.fixedDeltaTime inside it.
            foreach (var b in ActiveBehaviours()) if (b.m_Started) Lifecycle.Call(b, "FixedUpdate");
            foreach (var b in ActiveBehaviours()) if (b.m_Started) Lifecycle.Call(b, "Update");
            Coroutines.Step(false);
            RunStarts();
            foreach (var b in ActiveBehaviours()) if (b.m_Started) Lifecycle.Call(b, "LateUpdate");
            Coroutines.Step(true);
            FlushDestroy();
            Input.EndFrame();
        }

        /// <summary>Runs frames of the given length until the time has passed.</summary>
        public static void Run(float seconds, float frameLength = 1f / 30f)
        {
            for (float t = 0; t < seconds && !HasQuit; t += frameLength) Frame(frameLength);
        }

        private static void RunStarts()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var pending = ActiveBehaviours().Where(b => !b.m_Started).ToList();
                if (pending.Count == 0) return;
                foreach (var b in pending)
                {
                    if (b.m_Started || b.m_Destroyed || !b.isActiveAndEnabled) continue;
                    b.m_Started = true;
                    var result = Lifecycle.Call(b, "Start");
                    var routine = result as IEnumerator;
                    if (routine != null && b is MonoBehaviour) ((MonoBehaviour)b).StartCoroutine(routine);
                }
            }
        }

        private static List<Behaviour> ActiveBehaviours()
        {
            return s_Live.OfType<Behaviour>().Where(b => !b.m_Destroyed && b.m_Enabled && b.m_Awoken && b.gameObject.activeInHierarchy)
                .OrderBy(b => { int order; return s_ExecutionOrder.TryGetValue(b.GetType(), out order) ? order : 0; }).ToList();
        }

        private static readonly Dictionary<Type, int> s_ExecutionOrder = new Dictionary<Type, int>();
        /// <summary>The project's script execution order: scripts of a lower order start and update first (0 unless set).</summary>
        public static void SetExecutionOrder(Type script, int order) { s_ExecutionOrder[script] = order; }

        /// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every behaviour.</summary>
        public static void SendApplicationMessage(string message, object argument)
        {
            foreach (var b in s_Live.OfType<MonoBehaviour>().Where(b => !b.m_Destroyed && b.gameObject.activeInHierarchy).ToList())
                Lifecycle.Send(b, message, argument);
        }

        internal static void DestroyAtEndOfFrame(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !s_ToDestroy.Contains(obj)) s_ToDestroy.Add(obj);
        }

        private static void FlushDestroy()
        {
            while (s_ToDestroy.Count > 0)
            {
                var list = s_ToDestroy.ToList(); s_ToDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var g in go.Subtree().Reverse().ToList())
                {
                    foreach (var c in g.m_Components.ToArray()) DestroyComponent(c);
                    g.m_Destroyed = true;
                    s_Live.Remove(g);
                }
                var parent = go.transform.parent;
                if (parent != null) parent.m_Children.Remove(go.transform);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                // Destroying a Transform destroys its whole GameObject in this stub; Unity refuses
                // with an error and leaves both the Transform and the object alive.
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp);
                comp.gameObject.m_Components.Remove(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            var b = c as Behaviour;
            if (b != null && b.m_Awoken)
            {
                if (b.m_Enabled && b.gameObject.activeInHierarchy) Lifecycle.Call(b, "OnDisable");
                Lifecycle.Call(b, "OnDestroy");
            }
            Coroutines.StopAll(c as MonoBehaviour);
            c.m_Destroyed = true;
            s_Live.Remove(c);
        }

        /// <summary>Destroys every object and clears the engine's state (a new run of the player).</summary>
        public static void Reset()
        {
            foreach (var go in LiveGameObjects().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            s_Live.Clear(); s_ToDestroy.Clear(); s_Levels.Clear(); s_PendingLoad = null;
            Action ignored; while (s_MainThread.TryDequeue(out ignored)) { }
            Coroutines.Clear(); Resources.Clear(); Time.Reset(); Input.EndFrame();
            HasQuit = false; LoadedLevel = 0;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    internal static class Lifecycle
    {
        private static readonly Dictionary<string, MethodInfo> s_Cache = new Dictionary<string, MethodInfo>();

        /// <summary>The most derived instance method of that name taking the given number of parameters, public or not.</summary>
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            string key = type.FullName + ":" + name + ":" + parameters;
            MethodInfo m;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters && !x.IsGenericMethodDefinition);
                s_Cache[key] = m;
            }
            return m;
        }

        internal static object Call(Component target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            return m == null ? null : Invoke(m, target, null);
        }

        internal static bool Send(Component target, string name, object argument)
        {
            var m = Find(target.GetType(), name, 1);
            if (m != null && (argument == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(argument)))
            {
                Invoke(m, target, new[] { argument });
                return true;
            }
            m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            var result = Invoke(m, target, null) as IEnumerator;
            if (result != null && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine(result);
            return true;
        }

        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                if (Debug.ThrowExceptions) throw new Exception(m.DeclaringType.Name + "." + m.Name + " failed", e.InnerException);
                return null;
            }
        }

        internal static void Activate(Behaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
            }
            if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal IEnumerator m_Root;
        internal bool m_Done;
        internal object m_Wait;
        internal float m_ResumeTime;
        internal int m_ResumeFrame;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Root = routine };
            if (routine == null) { co.m_Done = true; return co; }
            co.m_Stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.m_Done = true;
                return co;
            }
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true; s_Running.Remove(co);
                    if (Debug.ThrowExceptions) throw;
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.m_Done = true; s_Running.Remove(co); }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator) { co.m_Stack.Push((IEnumerator)current); continue; }
                co.m_Wait = current;
                co.m_ResumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds) co.m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_ResumeTime;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            return Time.frameCount >= co.m_ResumeFrame;
        }

        internal static void Step(bool endOfFrame)
        {
            foreach (var co in s_Running.ToList())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; s_Running.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        internal static float SecondsToNextTimer()
        {
            var timers = s_Running.Where(c => !c.m_Done && c.m_Wait is WaitForSeconds).Select(c => c.m_ResumeTime - Time.time).ToList();
            return timers.Count == 0 ? float.PositiveInfinity : timers.Min();
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner == null) return;
            foreach (var co in s_Running.Where(c => ReferenceEquals(c.m_Owner, owner)).ToList()) { co.m_Done = true; s_Running.Remove(co); }
        }
        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_Running.Where(c => ReferenceEquals(c.m_Owner, owner) && c.m_Root == routine).ToList()) { co.m_Done = true; s_Running.Remove(co); }
        }
        internal static void Clear() { s_Running.Clear(); }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // deltaTime is not capped here, so one long frame advances Time.time and every
            // WaitForSeconds timer by its full length; Unity limits deltaTime to
            // Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { deltaTime = 0; time = 0; timeScale = 1f; frameCount = 0; }
    }
}
