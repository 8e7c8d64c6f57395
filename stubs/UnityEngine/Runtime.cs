// Stand-in for Unity's engine (UnityEngine): Time, Application, Screen, Input, Debug, PlayerPrefs, JsonUtility and
// the asset types whose art is missing (Sprite, AudioClip, Material, Texture: blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        static float scale = 1f;
        public static float timeScale
        {
            get => scale;
            set { if (value < 0) throw new ArgumentException("Time.timeScale is out of range. Needs to be between 0 and 100."); scale = value; }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * scale;
            unscaledTime += dt;
            time += deltaTime;
        }

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; scale = 1; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum SystemLanguage { English, Russian, Korean, Japanese, Portuguese, Vietnamese, Chinese, ChineseSimplified, Spanish, Unknown }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string version => "1.0";
        public static string identifier => "com.stickman.archer";
        public static bool runInBackground { get; set; }
        public static string persistentDataPath => PlayerPrefs.Folder;
        public static string dataPath => AppContext.BaseDirectory;
        /// <summary>The host ends its loop when this is set.</summary>
        public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
        public static event Action quitting;
        internal static void RaiseQuitting() => quitting?.Invoke();
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    /// <summary>A fixed landscape screen of 1920×1080 pixels.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public enum KeyCode
    {
        None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1
    }

    /// <summary>A key pressed by the host (Input.PressKey) reads as down during the next frame only.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static void PressKey(KeyCode key) => down.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;
        public static bool anyKeyDown => down.Count > 0;
        internal static void EndFrame() => down.Clear();
        internal static void Reset() => down.Clear();
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>Writes to standard error; Debug.Verbose off silences Log (not warnings and errors).</summary>
    public static class Debug
    {
        public static bool Verbose { get; set; } = true;
        public static event Action<LogType, string> Logged;
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Logged?.Invoke(type, text);
            if (type == LogType.Log && !Verbose) return;
            Console.Error.WriteLine("[" + type + "] " + text);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        public static void Assert(bool condition, object message = null) { if (!condition) Write(LogType.Assert, message ?? "Assertion failed"); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d = 0) { }
        public static void DrawRay(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c, float d = 0) { }
    }

    /// <summary>
    /// Kept in memory and written to prefs.json in PlayerPrefs.Folder by Save (and on quit), so a later start reads
    /// what an earlier one saved. The folder is $STICKMAN_SAVE_DIR, else ~/.stickman-archer.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string folder;

        public static string Folder
        {
            get => folder ?? (folder = Environment.GetEnvironmentVariable("STICKMAN_SAVE_DIR") is string s && s.Length > 0
                ? s : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".stickman-archer"));
            set { folder = value; values = null; }
        }

        static string FilePath => Path.Combine(Folder, "prefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        static void Set(string key, object v) => Values[key] = JsonSerializer.SerializeToElement(v);

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (v.TryGetInt32(out int i) ? i : (int)v.GetDouble()) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class JsonUtility
    {
        /// <summary>Reads public and [SerializeField] fields by name, as Unity's serializer does.</summary>
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON must not be empty");
            var obj = Activator.CreateInstance(type, true);
            using var doc = JsonDocument.Parse(json);
            Wiring.ApplyFields(obj, doc.RootElement, null, true);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object target)
        {
            using var doc = JsonDocument.Parse(json);
            Wiring.ApplyFields(target, doc.RootElement, null, true);
        }

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            var dict = new Dictionary<string, object>();
            foreach (var f in Wiring.SerializedFields(obj.GetType())) dict[f.Name] = Plain(f.GetValue(obj));
            return JsonSerializer.Serialize(dict, new JsonSerializerOptions { WriteIndented = prettyPrint, IncludeFields = true });
        }

        static object Plain(object v)
        {
            if (v == null || v is string || v.GetType().IsPrimitive) return v;
            if (v is Enum) return Convert.ToInt32(v);
            if (v is Object o) return new Dictionary<string, object> { ["instanceID"] = o.GetInstanceID() };
            if (v is System.Collections.IEnumerable e) return e.Cast<object>().Select(Plain).ToList();
            var d = new Dictionary<string, object>();
            foreach (var f in Wiring.SerializedFields(v.GetType())) d[f.Name] = Plain(f.GetValue(v));
            return d;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text ?? "");
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 100;
        public virtual int height { get; set; } = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture { }

    /// <summary>A blank placeholder of 100×100 pixels at 100 pixels per unit (1×1 world units).</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; } = new Texture2D(100, 100);
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        public Rect textureRect => rect;
        public float pixelsPerUnit => 100f;
        public Vector2 pivot => new Vector2(texture.width / 2f, texture.height / 2f);
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(texture.width / pixelsPerUnit, texture.height / pixelsPerUnit, 0.2f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    /// <summary>Holds the values the game sets on it; nothing is rendered.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { if (source != null) { name = source.name; shader = source.shader; foreach (var kv in source.props) props[kv.Key] = kv.Value; } }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get; set; }
        public void SetFloat(string n, float v) => props[n] = v;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public void SetInt(string n, int v) => props[n] = (float)v;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public void SetTexture(string n, Texture t) => props[n] = t;
        public bool HasProperty(string n) => true;
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples => (int)(length * frequency);
        public int frequency => 44100;
        public int channels => 2;
    }

    public class Mesh : Object { }
    public class Font : Object { }
}
