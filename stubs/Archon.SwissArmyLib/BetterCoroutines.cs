// Stand-in for Archon SwissArmyLib (Archon.SwissArmyLib.Coroutines / .Utils): BetterCoroutines run on the engine
// stand-in's coroutine runner in the update loop named; a linked coroutine stops when its object is disabled or
// destroyed, an unlinked one runs on its own until it ends or is stopped.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Archon.SwissArmyLib.Utils
{
    public enum UpdateLoop { Update, LateUpdate }
}

namespace Archon.SwissArmyLib.Coroutines
{
    using Archon.SwissArmyLib.Utils;

    public static class BetterCoroutines
    {
        static int nextId;
        static readonly Dictionary<int, Coroutine> running = new Dictionary<int, Coroutine>();

        /// <summary>Yield it to wait until the end of the frame.</summary>
        public static readonly WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();

        /// <summary>Waits for the seconds of game time (scaled), or of real time when scaled is false.</summary>
        public static IEnumerator WaitForSeconds(float seconds, bool scaled = true)
        {
            if (scaled) yield return new UnityEngine.WaitForSeconds(seconds);
            else yield return new WaitForSecondsRealtime(seconds);
        }

        public static int Start(IEnumerator enumerator, UpdateLoop updateLoop = UpdateLoop.Update) => Start(enumerator, null, updateLoop);

        public static int Start(IEnumerator enumerator, GameObject linkedObject, UpdateLoop updateLoop = UpdateLoop.Update)
        {
            int id = ++nextId;
            running[id] = Host.StartCoroutine(enumerator, null, linkedObject, updateLoop == UpdateLoop.LateUpdate ? 1 : 0);
            return id;
        }

        public static bool Stop(int id)
        {
            if (!running.TryGetValue(id, out var c)) return false;
            running.Remove(id);
            bool was = !c.IsDone;
            Host.StopCoroutines(x => ReferenceEquals(x, c));
            return was;
        }

        public static void StopAll()
        {
            foreach (var c in running.Values) Host.StopCoroutines(x => ReferenceEquals(x, c));
            running.Clear();
        }

        public static bool IsRunning(int id) => running.TryGetValue(id, out var c) && !c.IsDone;
    }

    public static class BetterCoroutinesExtensions
    {
        public static int StartBetterCoroutine(this MonoBehaviour parent, IEnumerator enumerator, UpdateLoop updateLoop = UpdateLoop.Update) =>
            BetterCoroutines.Start(enumerator, updateLoop);

        public static int StartBetterCoroutineLinked(this MonoBehaviour parent, IEnumerator enumerator, UpdateLoop updateLoop = UpdateLoop.Update) =>
            BetterCoroutines.Start(enumerator, parent.gameObject, updateLoop);
    }
}
