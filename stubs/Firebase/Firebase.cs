// Stand-in for Firebase and Firebase Analytics (Firebase, Firebase.Analytics): analytics events are written to the
// log with their parameters.
using System.Linq;

namespace Firebase
{
    public enum DependencyStatus { UnavailableOther }
}

namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        public string Name { get; }
        public object Value { get; }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>Every event logged since the start, for a reader of the log.</summary>
        public static event System.Action<string, Parameter[]> Logged;

        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            UnityEngine.Debug.Log("Analytics event " + name + string.Concat(parameters.Select(p => " " + p.Name + "=" + p.Value)));
            Logged?.Invoke(name, parameters);
        }
    }
}
