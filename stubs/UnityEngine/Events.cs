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
        public int GetPersistentEventCount() => 0;
    }

    /// <summary>Runtime listeners only (the scenes' persistent ones are missing); they are not copied by Instantiate.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public int ListenerCount => listeners.Count;
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public int ListenerCount => listeners.Count;
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 a, T1 b) { foreach (var l in listeners.ToArray()) l(a, b); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
        public int buildIndex => 0;
    }

    /// <summary>Scenes are not written: a load rebuilds the root components the host registered for the name.</summary>
    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        static readonly List<(string, AsyncOperation)> waiting = new List<(string, AsyncOperation)>();

        public static Scene GetActiveScene() => new Scene(Host.ActiveSceneName);

        /// <summary>As in Unity, the load happens at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Host.RequestScene(sceneName);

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
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
