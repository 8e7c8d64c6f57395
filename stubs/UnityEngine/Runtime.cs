// Stand-in for Unity's engine (UnityEngine): Time, Application, Screen, Input, Debug, PlayerPrefs, JsonUtility and
// the asset types whose art is missing (Sprite, AudioClip, Material, Texture: blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Unlike Unity, where this is wall-clock time since startup, it is the sum of the frame
        /// steps the host advances, so it stops when frames stop.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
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

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>The game gets OnApplicationQuit, the prefs are saved, and the host ends its loop.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.Broadcast("OnApplicationQuit");
            quitting?.Invoke();
            PlayerPrefs.Save();
            Host.QuitRequested = true;
        }
        /// <summary>
        /// Only logs the address; unlike Unity, no browser or other application is opened.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
        public static event Action quitting;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    /// <summary>A fixed landscape screen of 1920×1080 pixels.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; }
    }

    public enum KeyCode { Escape = 27, Q = 113 }

    /// <summary>A key pressed by the host (Input.PressKey) reads as down during the next frame only.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static void PressKey(KeyCode key) => down.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        internal static void EndFrame() => down.Clear();
        internal static void Reset() => down.Clear();
    }

    public enum LogType { Error, Warning, Log, Exception }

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
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
    }

    /// <summary>
    /// Kept in memory and written to prefs.json in PlayerPrefs.Folder by Save (and on quit), so a later start reads
    /// what an earlier one saved. The folder is $STICKMAN_SAVE_DIR, else ~/.stickman-archer.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string folder;
        static PlayerPrefs() { Host.ResetStatics += () => values = null; }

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
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (v.TryGetInt32(out int i) ? i : (int)v.GetDouble()) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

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
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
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

    /// <summary>A blank placeholder of 100×100 pixels at 100 pixels per unit (1×1 world units).</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; } = new Texture2D(100, 100);
        public float pixelsPerUnit => 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(texture.width / pixelsPerUnit, texture.height / pixelsPerUnit, 0.2f));
    }

    public class Shader : Object
    {
    }

    /// <summary>Holds the values the game sets on it; nothing is rendered.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public void SetFloat(string n, float v) => props[n] = v;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0f;
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class Mesh : Object { }
    public class Font : Object { }
}
