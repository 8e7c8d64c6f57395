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
        public float orthographicSize = 5f;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Unlike Unity, which gives null when no camera is tagged MainCamera, the first camera
        /// found is taken here as a fallback.
        /// </summary>
        public static Camera main =>
            (Camera)Host.FindObjects(typeof(Camera)).FirstOrDefault(c => ((Camera)c).CompareTag("MainCamera"))
            ?? (Camera)Host.FindObjects(typeof(Camera)).FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // The camera's rotation is ignored here, so the view always looks along +z, unlike
            // Unity, which maps through the camera's full transform and projection.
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
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        /// <summary>The world box of the renderer: its sprite's size (or a unit square) scaled by the transform.</summary>
        public virtual Bounds bounds
        {
            get
            {
                // Rotation is ignored, so unlike Unity's bounds the box does not grow to hold a
                // rotated renderer.
                Vector3 s = transform.lossyScale;
                Vector3 size = LocalSize;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }
        protected virtual Vector3 LocalSize => new Vector3(1, 1, 0.2f);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
        protected override Vector3 LocalSize => sprite != null ? sprite.bounds.size : base.LocalSize;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.forward };
        public void SetPosition(int index, Vector3 p) => points[index] = p;
    }

    public enum ParticleSystemSimulationSpace { World }
    public enum ParticleSystemCustomData { Custom1 }
    public enum ParticleSystemStopBehavior { StopEmitting }

    /// <summary>Plays for main.duration seconds of game time (for ever when looping); it emits no particles.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int maxParticles = 100;
        public ParticleSystemSimulationSpace simulationSpace;
        public float simulationSpeed = 1f;
        float startedAt = -1f;
        bool playing;

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.simulationSpace; set => ps.simulationSpace = value; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        public MainModule main => new MainModule(this);

        /// <summary>
        /// Ends here once duration divided by simulationSpeed has passed; in Unity a non-looping
        /// system keeps playing until its last particles die.
        /// </summary>
        public bool isPlaying => playing && gameObject.activeInHierarchy && (loop || Time.time - startedAt < duration / Math.Max(simulationSpeed, 1e-3f));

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
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
        public void GetCustomParticleData(List<Vector4> data, ParticleSystemCustomData stream) => data.Clear();
        public void SetCustomParticleData(List<Vector4> data, ParticleSystemCustomData stream) { }

        void OnEnable() { if (playOnAwake && !playing) Play(false); }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float len, normalized;
        public float length => len;
    }

    /// <summary>
    /// States named by the game play for stateLength seconds (the clips are missing); parameters are held. The objects
    /// a state's clip would switch on are listed in the data as activateOnPlay, and are switched on when one plays.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public float stateLength = 1f;
        public List<GameObject> activateOnPlay = new List<GameObject>();
        int state;
        float stateStart;

        public static int StringToHash(string name) => name == null ? 0 : name.Aggregate(17, (h, ch) => h * 31 + ch);

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            state = stateNameHash;
            stateStart = Time.time - normalizedTime * stateLength;
            foreach (var go in activateOnPlay) if (go != null) go.SetActive(true);
        }
        /// <summary>
        /// The layer index is ignored and every state has the same stateLength.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { hash = state, len = stateLength, normalized = stateLength > 0 ? (Time.time - stateStart) * speed / stateLength : 1f };
        /// <summary>
        /// Does nothing here; Unity's steps the animator by deltaTime, while state time here
        /// follows Time.time alone.
        /// </summary>
        public void Update(float deltaTime) { }
    }

    /// <summary>Plays a clip for its length of unscaled time; nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake;
        float startedAt = -1f;
        bool playing;

        public bool isPlaying => playing && gameObject.activeInHierarchy && (loop || clip == null || Time.unscaledTime - startedAt < clip.length);

        public void Play() { playing = true; startedAt = Time.unscaledTime; }
        public void Stop() => playing = false;
    }

    public enum RenderMode { ScreenSpaceOverlay }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }
}
