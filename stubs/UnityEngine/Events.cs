// Stand-in for Unity's engine (UnityEngine.Events and UnityEngine.SceneManagement): UnityEvent listeners and scene loads.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
    }

    /// <summary>
    /// Runtime listeners, which Instantiate does not copy, and the persistent ones that the scene editor sets (given in
    /// the data), which it copies and RemoveAllListeners leaves in place. An invoke calls the persistent ones first.
    /// </summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>A persistent listener: the target object and the name of a no-argument method of its component.</summary>
        [Serializable] public class PersistentCall { public GameObject target; public string method; }
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            foreach (var call in persistentCalls.ToArray())
                foreach (var c in call.target.GetComponents<Component>()) Host.Call(c, call.method, new object[0]);
            foreach (var l in listeners.ToArray()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    /// <summary>Scenes are not written: a load rebuilds the root components the host registered for the name.</summary>
    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        static readonly List<(string, AsyncOperation)> waiting = new List<(string, AsyncOperation)>();

        public static Scene GetActiveScene() => new Scene(Host.ActiveSceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Host.RequestScene(sceneName);
            waiting.Add((sceneName, op));
            return op;
        }

        internal static void RaiseLoaded(string name)
        {
            var done = waiting.FindAll(w => w.Item1 == name);
            waiting.RemoveAll(w => w.Item1 == name);
            sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single);
            foreach (var (_, op) in done) op.Complete();
        }

        internal static void Reset() { sceneLoaded = null; waiting.Clear(); }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute { }
}
