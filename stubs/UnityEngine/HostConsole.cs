// Stand-in for the phone's screen and fingers (UnityEngine host): text commands that tap, drag and press keys on the
// running scene, run game time, and print what the scene shows.
//   wait S | tap NAME | drag NAME X1 Y1 X2 Y2 | down NAME | up NAME | key NAME | pause | resume | show | quit
// NAME is an object's name, or names of its parents and its own joined by '/' (homePageScreen/buttonSinglePlay) when
// several objects share the name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class HostConsole
    {
        /// <summary>Runs one command line and returns what it prints; "quit" sends OnApplicationQuit and ends the host.</summary>
        public static string Execute(string line)
        {
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            try
            {
                switch (parts[0])
                {
                    case "wait":
                        Host.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                        return "";
                    case "tap":
                        return Tap(string.Join(" ", parts.Skip(1)));
                    case "drag":
                        var n = parts.Skip(parts.Length - 4).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                        return Drag(string.Join(" ", parts.Skip(1).Take(parts.Length - 5)), new Vector2(n[0], n[1]), new Vector2(n[2], n[3]));
                    case "down":
                        return Down(string.Join(" ", parts.Skip(1)));
                    case "up":
                        return Up(string.Join(" ", parts.Skip(1)));
                    case "pause":
                    case "resume":
                        Host.Broadcast("OnApplicationPause", parts[0] == "pause");
                        Host.Step();
                        return "";
                    case "key":
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
                        Host.Step();
                        return "";
                    case "show":
                        return Show();
                    case "quit":
                        Quit();
                        return "";
                    default:
                        return "unknown command: " + parts[0];
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                return "bad command: " + line + " (" + e.Message + ")";
            }
        }

        public static void Quit() => Application.Quit();

        static string PathOf(GameObject go) => Transform.PathOf(go.transform).TrimStart('/');

        /// <summary>
        /// The object has the last name of the path, and its parents have the others in that order, not necessarily
        /// next to each other: "singlePlayScreen/buttonAddSlot" names .../singlePlayScreen/buttonBuySlot/buttonAddSlot.
        /// </summary>
        static bool Named(GameObject g, string path)
        {
            var names = path.Split('/');
            if (g.name != names[names.Length - 1]) return false;
            var t = g.transform.parent;
            for (int i = names.Length - 2; i >= 0; i--)
            {
                while (t != null && t.name != names[i]) t = t.parent;
                if (t == null) return false;
                t = t.parent;
            }
            return true;
        }

        /// <summary>A graphic of the object that is switched off, or not a raycast target, hides it from the finger.</summary>
        static bool Hidden(GameObject g) => g.GetComponents<Graphic>().Any(x => !x.enabled || !x.raycastTarget);

        /// <summary>The active objects whose name, or path suffix, is the given one and that take input.</summary>
        public static List<GameObject> Find(string name) =>
            Host.AllObjects()
                .Where(g => g.activeInHierarchy && !Hidden(g) && Named(g, name))
                .Where(g => g.GetComponents<Component>().Any(c => c is Selectable || c is IPointerDownHandler || c is IPointerUpHandler
                    || c is IPointerClickHandler || c is IDragHandler || c is EventTrigger))
                .ToList();

        static GameObject One(string name, out string error)
        {
            var found = Find(name);
            error = found.Count == 0 ? "no active object to tap named " + name
                : found.Count > 1 ? "several objects named " + name + ": " + string.Join(", ", found.Select(PathOf)) : null;
            return found.Count == 1 ? found[0] : null;
        }

        static Vector2 ScreenPointOf(GameObject go)
        {
            var canvas = go.GetComponentInParent<Canvas>();
            var cam = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
        }

        /// <summary>A click on a Button or Toggle, else a press and release on the object's pointer handlers; then one frame runs.</summary>
        public static string Tap(string name)
        {
            var go = One(name, out var error);
            if (go == null) return error;
            string result = "";
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            Safely(() =>
            {
                if (button != null) result = button.Press() ? "" : name + " is not interactable";
                else if (toggle != null)
                {
                    if (!toggle.IsInteractable()) result = name + " is not interactable";
                    else toggle.OnPointerClick(new PointerEventData(EventSystem.current));
                }
                else
                {
                    var p = ScreenPointOf(go);
                    EventSystem.Pointer(go, p, p);
                }
            });
            Host.Step();
            return result;
        }

        /// <summary>A press at the first screen point, a drag over ten frames to the second and a release there.</summary>
        public static string Drag(string name, Vector2 from, Vector2 to)
        {
            var go = One(name, out var error);
            if (go == null) return error;
            Safely(() => EventSystem.Pointer(go, from, to, 10, Host.Step));
            Host.Step();
            return "";
        }

        static readonly Dictionary<GameObject, PointerEventData> held = new Dictionary<GameObject, PointerEventData>();
        static HostConsole() { Host.ResetStatics += held.Clear; }

        /// <summary>A finger pressed on the object and held there until "up" names it; then one frame runs.</summary>
        public static string Down(string name)
        {
            var go = One(name, out var error);
            if (go == null) return error;
            Safely(() => held[go] = EventSystem.Press(go, ScreenPointOf(go)));
            Host.Step();
            return "";
        }

        /// <summary>The held finger lifted from the object: up, then click; then one frame runs.</summary>
        public static string Up(string name)
        {
            var go = held.Keys.FirstOrDefault(g => Named(g, name));
            if (go == null) return "no finger is down on " + name;
            Safely(() => EventSystem.Release(go, held[go], true));
            held.Remove(go);
            Host.Step();
            return "";
        }

        /// <summary>As Unity's event system does, an exception in the game's handler is logged and the game goes on.</summary>
        static void Safely(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Each active object that shows something: its text, toggle state or bar value, and the active buttons.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (var go in Host.AllObjects().Where(g => g.activeInHierarchy && g.transform.parent == null))
                foreach (var g in GameObject.Walk(go, false))
                {
                    if (Hidden(g)) continue;
                    var shown = new List<string>();
                    foreach (var c in g.GetComponents<Component>())
                    {
                        if (c is Behaviour b && !b.enabled) continue;
                        switch (c)
                        {
                            case Text t when t.text.Length > 0: shown.Add("\"" + t.text + "\""); break;
                            case TMP_Text t when t.text.Length > 0: shown.Add("\"" + t.text + "\""); break;
                            case Toggle t: shown.Add(t.isOn ? "[toggle on]" : "[toggle off]"); break;
                            case Button bt: shown.Add(bt.interactable ? "[button]" : "[button, disabled]"); break;
                            case Slider s: shown.Add("[slider " + s.value.ToString("0.##", CultureInfo.InvariantCulture) + "]"); break;
                            case Image i when i.type == Image.Type.Filled: shown.Add("[fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + "]"); break;
                            case EnergyBar e: shown.Add("[bar " + e.valueCurrent + "/" + e.valueMax + "]"); break;
                        }
                    }
                    if (shown.Count > 0) sb.AppendLine(PathOf(g) + " " + string.Join(" ", shown));
                }
            return sb.ToString();
        }
    }
}
