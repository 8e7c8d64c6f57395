// Stand-in for Unity's engine (UnityEngine): Camera, renderers, particle systems, Animator and audio. Nothing is
// drawn or heard: they hold what the game sets, and time-based state (a particle system's or a clip's playing,
// an animator state's length) runs on the simulated clock.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera over the fixed Screen; the first one tagged MainCamera (else any) is main.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = Color.black;
        public int cullingMask = -1;
        public float depth;

        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera main =>
            (Camera)Host.FindObjects(typeof(Camera)).FirstOrDefault(c => ((Camera)c).CompareTag("MainCamera"))
            ?? (Camera)Host.FindObjects(typeof(Camera)).FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(((p.x - c.x) / w + 1) / 2 * Screen.width, ((p.y - c.y) / h + 1) / 2 * Screen.height, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), Vector3.forward);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public Plane(Vector3 inNormal, float d) { normal = inNormal.normalized; distance = d; }
        public bool Raycast(Ray ray, out float enter)
        {
            float a = Vector3.Dot(ray.direction, normal), num = -Vector3.Dot(ray.origin, normal) - distance;
            if (Mathf.Approximately(a, 0f)) { enter = 0; return false; }
            enter = num / a;
            return enter > 0;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public Material material { get => sharedMaterial ?? (sharedMaterial = new Material()); set => sharedMaterial = value; }
        public Material[] materials { get => new[] { material }; set => material = value.FirstOrDefault(); }
        public Material[] sharedMaterials { get => new[] { material }; set => material = value.FirstOrDefault(); }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        /// <summary>The world box of the renderer: its sprite's size (or a unit square) scaled by the transform.</summary>
        public virtual Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 size = LocalSize;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }
        protected virtual Vector3 LocalSize => new Vector3(1, 1, 0.2f);
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public SpriteDrawMode drawMode;
        public Vector2 size = Vector2.one;
        protected override Vector3 LocalSize => sprite != null ? sprite.bounds.size : base.LocalSize;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh; }

    public class LineRenderer : Renderer
    {
        public List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.forward };
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public bool useWorldSpace = true, loop;
        public int positionCount { get => points.Count; set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); } }
        public int numPositions { get => positionCount; set => positionCount = value; }
        public void SetPosition(int index, Vector3 p) => points[index] = p;
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] ps) { positionCount = ps.Length; for (int i = 0; i < ps.Length; i++) points[i] = ps[i]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetVertexCount(int count) => positionCount = count;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 1f;
        public bool emitting = true;
        public void Clear() { }
    }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemCustomData { Custom1, Custom2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    /// <summary>Plays for main.duration seconds of game time (for ever when looping); it emits no particles.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int maxParticles = 100;
        public ParticleSystemSimulationSpace simulationSpace;
        public float simulationSpeed = 1f;
        public Color startColor = Color.white;
        float startedAt = -1f;
        bool playing;

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float f) => new MinMaxCurve(f);
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.simulationSpace; set => ps.simulationSpace = value; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value.color; }
            public MinMaxCurve startLifetime { get => ps.duration; set { } }
            public MinMaxCurve startSpeed { get => 1f; set { } }
            public MinMaxCurve startSize { get => 1f; set { } }
        }

        public struct EmissionModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve rateOverTime { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public Color32 startColor { get; set; }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule { enabled = true };

        public bool isPlaying => playing && gameObject.activeInHierarchy && (loop || Time.time - startedAt < duration / Math.Max(simulationSpeed, 1e-3f));
        public bool isStopped => !isPlaying;
        public bool isPaused => false;
        public bool IsAlive(bool withChildren = true) => isPlaying;
        public int particleCount => 0;
        public float time => playing ? Time.time - startedAt : 0f;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = true;
            startedAt = Time.time;
            if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>(true)) if (c != this) c.Play(false);
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior behavior = ParticleSystemStopBehavior.StopEmitting)
        {
            playing = false;
            if (withChildren) foreach (var c in GetComponentsInChildren<ParticleSystem>(true)) if (c != this) c.Stop(false);
        }

        public void Pause(bool withChildren = true) => playing = false;
        public void Clear(bool withChildren = true) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public void Emit(int count) { }
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
        public void SetParticles(Particle[] particles) { }
        public void GetCustomParticleData(List<Vector4> data, ParticleSystemCustomData stream) => data.Clear();
        public void SetCustomParticleData(List<Vector4> data, ParticleSystemCustomData stream) { }

        void OnEnable() { if (playOnAwake && !playing) Play(false); }
    }

    public class ParticleSystemRenderer : Renderer { }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float len, normalized;
        public float length => len;
        public float normalizedTime => normalized;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
        public int shortNameHash => hash;
        public int fullPathHash => hash;
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>
    /// States named by the game play for stateLength seconds (the clips are missing); parameters are held. The objects
    /// a state's clip would switch on are listed in the data as activateOnPlay, and are switched on when one plays.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public float stateLength = 1f;
        public List<GameObject> activateOnPlay = new List<GameObject>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion;
        int state;
        float stateStart;
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        public static int StringToHash(string name) => name == null ? 0 : name.Aggregate(17, (h, ch) => h * 31 + ch);

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            state = stateNameHash;
            stateStart = Time.time - normalizedTime * stateLength;
            foreach (var go in activateOnPlay) if (go != null) go.SetActive(true);
        }

        public void CrossFade(string stateName, float t, int layer = -1) => Play(stateName, layer);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { hash = state, len = stateLength, normalized = stateLength > 0 ? (Time.time - stateStart) * speed / stateLength : 1f };

        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => parameters[id] = true;
        public void ResetTrigger(string name) => parameters.Remove(StringToHash(name));
        public void SetBool(string name, bool v) => parameters[StringToHash(name)] = v;
        public void SetBool(int id, bool v) => parameters[id] = v;
        public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out var v) && (bool)v;
        public void SetFloat(string name, float v) => parameters[StringToHash(name)] = v;
        public float GetFloat(string name) => parameters.TryGetValue(StringToHash(name), out var v) ? (float)v : 0f;
        public void SetInteger(string name, int v) => parameters[StringToHash(name)] = v;
        public int GetInteger(string name) => parameters.TryGetValue(StringToHash(name), out var v) ? (int)v : 0;
        public void Rebind() { }
        public void Update(float deltaTime) { }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying => false;
        public bool Play() => true;
        public bool Play(string name) => true;
        public void Stop() { }
    }

    /// <summary>Plays a clip for its length of unscaled time; nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake;
        float startedAt = -1f;
        bool playing;

        public bool isPlaying => playing && gameObject.activeInHierarchy && (loop || clip == null || Time.unscaledTime - startedAt < clip.length);
        public float time => playing ? Time.unscaledTime - startedAt : 0f;

        public void Play() { playing = true; startedAt = Time.unscaledTime; }
        public void Play(ulong delay) => Play();
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void UnPause() => playing = true;
        public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool overrideSorting;
        public float scaleFactor = 1f;
        public float planeDistance = 100f;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas => GetComponentsInParent<Canvas>().LastOrDefault() ?? this;
        public static void ForceUpdateCanvases() { }
    }

    public class SortingGroup : Behaviour { public int sortingOrder; public string sortingLayerName = "Default"; }
}
