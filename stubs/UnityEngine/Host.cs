// Stand-in for Unity's player loop (UnityEngine): it runs the game's components headless on simulated time.
// One call to Host.Step() advances one frame of 1/60 s × Time.timeScale: Start, the physics step, Update,
// coroutines, tweens and animation states, LateUpdate, end-of-frame coroutines, destruction, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame takes exactly this span here, unlike Unity, where a frame lasts as long as
        /// it really took.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingScene;

        /// <summary>Per-frame work of the plug-in stand-ins (tweens, animation states), run after coroutines.</summary>
        public static event Action FrameUpdate;
        /// <summary>Called when a scene has been built, with its name.</summary>
        public static event Action<string> SceneBuilt;

        internal static bool BuildingTemplate;
        public static string ActiveSceneName { get; internal set; } = "";
        public static int Frame { get; private set; }
        public static bool QuitRequested { get; internal set; }
        internal static bool InEndOfFrame;

        class Timer { public float time; public Action action; public object owner; public string name; }

        /// <summary>Registers the root component types Unity would find in the scene of that name.</summary>
        public static void RegisterScene(string name, params Type[] rootTypes) => scenes[name] = rootTypes;

        /// <summary>Ends every object and timer and starts the clock again, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); timers.Clear(); destroyQueue.Clear();
            nextFrame.Clear(); pendingScene = null; ActiveSceneName = ""; QuitRequested = false; Frame = 0;
            Time.Reset();
            Input.Reset();
            Wiring.ClearCache();
            SceneManagement.SceneManager.Reset();
            ResetStatics?.Invoke();
        }

        /// <summary>Stand-ins with static state (tweens, prefs cache, physics) clear it here.</summary>
        public static event Action ResetStatics;

        /// <summary>Loads a scene at once (used by the host to start): see SceneManager.LoadScene for the in-game path.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var roots)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            foreach (var go in objects.ToArray())
                if (!go.isDestroyed && go.transform.parent == null && !go.persistent) DestroyNow(go);
            ActiveSceneName = name;
            Wiring.BuildScene(roots);
            SceneBuilt?.Invoke(name);
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        internal static void RequestScene(string name)
        {
            // An unknown scene name throws here, while Unity logs this error and the load call
            // returns null.
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            pendingScene = name;
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Frame++;
            Time.Advance(FrameTime);
            var due = nextFrame;
            nextFrame = new List<Action>();
            foreach (var action in due)
            {
                try { action(); } catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var b in behaviours.ToArray())
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                var r = Call(b, "Start", new object[0]);
                if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(e, mb, null, 0);
            }
            Physics2D.Step(Time.deltaTime);
            RunTimers();
            foreach (var b in behaviours.ToArray()) if (b.started && b.isActiveAndEnabled) Call(b, "Update", new object[0]);
            RunCoroutines(0);
            FrameUpdate?.Invoke();
            foreach (var b in behaviours.ToArray()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate", new object[0]);
            RunCoroutines(1);
            InEndOfFrame = true;
            RunCoroutines(3);
            InEndOfFrame = false;
            Input.EndFrame();
            FlushDestroy();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                // The requested scene is built at the end of the same frame it was asked for in,
                // while Unity's asynchronous load completes over later frames.
                LoadScene(name);
            }
        }

        /// <summary>Runs frames for the given span of game time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Runs frames until the condition holds; false when it did not within the limit of game time.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            int frames = (int)(maxSeconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        // ---- registry and lifecycle ----

        internal static void Register(GameObject go) { if (!objects.Contains(go)) objects.Add(go); }
        internal static void Unregister(GameObject go) => objects.Remove(go);
        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.isDestroyed).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type) =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => !c.isDestroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)).ToArray();

        internal static void ComponentAdded(Component c)
        {
            if (c.go.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            if (!(c is Behaviour b) || c.isDestroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Call(b, "Awake", new object[0]);
            }
            if (b.enabled && !b.onEnabled && b.go.activeInHierarchy && !b.isDestroyed)
            {
                b.onEnabled = true;
                Call(b, "OnEnable", new object[0]);
            }
        }

        static void Deactivate(Component c)
        {
            if (!(c is Behaviour b) || !b.onEnabled) return;
            b.onEnabled = false;
            Call(b, "OnDisable", new object[0]);
        }

        internal static void Propagate(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy) return;
                    Activate(c);
                }
                foreach (var child in go.transform.children.ToArray())
                    if (child.go.active && go.activeInHierarchy) Propagate(child.go, true);
            }
            else
            {
                foreach (var c in go.components.ToArray()) Deactivate(c);
                StopCoroutines(co => co.owner != null && co.owner.go == go);
                foreach (var child in go.transform.children.ToArray())
                    if (child.go.active) Propagate(child.go, false);
            }
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (b.enabled) Activate(b); else Deactivate(b);
        }

        internal static void QueueDestroy(Object obj)
        {
            // Destroying a template is silently ignored here, while Unity refuses to destroy an
            // asset with an error.
            if (obj is GameObject g && g.isTemplate) return;
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) { go.active = false; Propagate(go, false); }
                    foreach (var child in go.transform.children.ToArray()) DestroyNow(child.go);
                    foreach (var c in go.components.ToArray()) EndComponent(c);
                    go.transform.parentField?.children.Remove(go.transform);
                    go.transform.parentField = null;
                    go.isDestroyed = true;
                    objects.Remove(go);
                    break;
                case Transform _:
                    // This throws here, while Unity only logs this error and carries on.
                    throw new InvalidOperationException("Destroying the transform component is not allowed.");
                case Component c:
                    if (c.go.activeInHierarchy) Deactivate(c);
                    EndComponent(c);
                    c.go.components.Remove(c);
                    break;
                default:
                    obj.isDestroyed = true;
                    break;
            }
        }

        static void EndComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.onEnabled) Deactivate(b);
                if (b.awoken) Call(b, "OnDestroy", new object[0]);
                behaviours.Remove(b);
            }
            StopCoroutines(co => ReferenceEquals(co.owner, c));
            CancelTimers(c, null);
            c.isDestroyed = true;
        }

        /// <summary>Sends a Unity message (OnApplicationPause, OnApplicationQuit, ...) to every live behaviour.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var b in behaviours.ToArray()) if (!b.isDestroyed) Call(b, message, args);
        }

        /// <summary>Calls a Unity message by name on a component, of any visibility, the most derived one.</summary>
        internal static object Call(object target, string method, object[] args)
        {
            var type = target.GetType();
            var key = (type, method, args.Length);
            if (!methodCache.TryGetValue(key, out var mi))
            {
                for (var t = type; t != null && mi == null; t = t.BaseType)
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                methodCache[key] = mi;
            }
            if (mi == null) return null;
            try
            {
                return mi.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner, GameObject linked, int loop)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(routine, owner, linked, loop);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.Where(match).ToArray()) c.Stop();
        }

        static void RunCoroutines(int phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.lastFrame == Frame && phase != 3) continue;
                if (co.linked != null && !co.linked.activeInHierarchy) { co.Stop(); continue; }
                if (co.owner != null && (co.owner.isDestroyed || !co.owner.go.activeInHierarchy)) { co.Stop(); continue; }
                if (co.Ready(phase)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Stop(); return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.Stop();
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.Wait(cur);
                return;
            }
        }

        /// <summary>Runs the action at the start of the next frame (the answer of an outside service).</summary>
        public static void NextFrame(Action action) => nextFrame.Add(action);

        // ---- timers (Invoke, delayed Destroy) ----

        internal static void At(float time, Action action, object owner = null, string name = null) =>
            timers.Add(new Timer { time = time, action = action, owner = owner, name = name });

        internal static void CancelTimers(object owner, string name) =>
            timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (name == null || t.name == name));

        static void RunTimers()
        {
            foreach (var t in timers.Where(t => t.time <= Time.time).ToArray())
            {
                timers.Remove(t);
                try { t.action(); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal readonly GameObject linked;
        /// <summary>0 = after Update, 1 = after LateUpdate (3 = end of frame, set while waiting for it).</summary>
        internal readonly int loop;
        internal bool done;
        internal int lastFrame;
        object waitFor;
        float resumeAt;
        internal IEnumerator Root { get; }

        internal Coroutine(IEnumerator routine, MonoBehaviour owner, GameObject linked, int loop)
        {
            Root = routine;
            stack.Push(routine);
            this.owner = owner;
            this.linked = linked;
            this.loop = loop;
        }

        public bool IsDone => done;
        internal void Stop() { done = true; stack.Clear(); }

        internal void Wait(object instruction)
        {
            waitFor = instruction;
            lastFrame = Host.Frame;
            if (instruction is WaitForSeconds w) resumeAt = Time.time + w.seconds;
            else if (instruction is WaitForSecondsRealtime r) resumeAt = Time.unscaledTime + r.waitTime;
        }

        internal bool Ready(int phase)
        {
            switch (waitFor)
            {
                case WaitForEndOfFrame _: return phase == 3;
                case WaitForSeconds _: return phase == loop && Time.time >= resumeAt - 1e-5f;
                case WaitForSecondsRealtime _: return phase == loop && Time.unscaledTime >= resumeAt - 1e-5f;
                case Coroutine other: return phase == loop && other.done;
                case CustomYieldInstruction custom: return phase == loop && !custom.keepWaiting;
                case AsyncOperation op: return phase == loop && op.isDone;
                default: return phase == loop;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        readonly float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }

    /// <summary>
    /// Neither this nor WaitWhile has a constructor, so the predicate is never set, unlike Unity,
    /// where both take a Func&lt;bool&gt; when created.
    /// </summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public override bool keepWaiting => predicate();
    }

    /// <summary>
    /// Only isDone and completed are kept here; Unity's AsyncOperation also has progress, priority
    /// and allowSceneActivation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
