// Stand-in for Spine and Spine-Unity (Spine, Spine.Unity). The skeleton art is missing, so every animation is a blank
// one of a fixed length (SkeletonAnimation.defaultDuration, 1 s) with no events, unless the prefab's data lists it in
// `animations` with its own duration and an event. Start fires when an animation is set, Complete after its length
// (each loop for a looping one), scaled by the time scales. Skeleton colour, skin, bones and followers hold their values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
    }

    public class Event
    {
        public Event(float time, EventData data) { Time = time; Data = data; }
        public EventData Data { get; }
        public float Time { get; }
        public override string ToString() => Data.Name;
    }

    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; set; }
        internal string eventName;
        internal float eventTime;
        public override string ToString() => Name;
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }
        public float Delay { get; set; }
        internal int completions;
        public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Complete, Dispose;
        public event AnimationState.TrackEntryEventDelegate Event;
        internal void OnStart() => Start?.Invoke(this);
        internal void OnComplete() => Complete?.Invoke(this);
        internal void OnEnd() { Interrupt?.Invoke(this); End?.Invoke(this); Dispose?.Invoke(this); }
        internal void OnEvent(Event e) => Event?.Invoke(this, e);
        public override string ToString() => Animation?.Name ?? "<none>";
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
        public event TrackEntryDelegate Start, Interrupt, End, Complete, Dispose;
        public event TrackEntryEventDelegate Event;

        readonly Func<string, Animation> find;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly List<TrackEntry> queued = new List<TrackEntry>();
        public float TimeScale { get; set; } = 1f;

        public AnimationState(Func<string, Animation> find) { this.find = find; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // The finders here give a blank animation for any non-empty name (SkeletonGraphic's
            // for any name at all), so unlike Spine an unknown name does not throw; only a null or
            // empty name does, through SkeletonRenderer.Find.
            var anim = find(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            ClearTrack(trackIndex);
            queued.RemoveAll(q => q.TrackIndex == trackIndex);
            var entry = new TrackEntry { Animation = anim, TrackIndex = trackIndex, Loop = loop };
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            Start?.Invoke(entry);
            entry.OnStart();
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public void ClearTrack(int trackIndex)
        {
            var old = GetCurrent(trackIndex);
            if (old == null) return;
            tracks[trackIndex] = null;
            Interrupt?.Invoke(old); End?.Invoke(old); Dispose?.Invoke(old);
            old.OnEnd();
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            queued.Clear();
        }

        /// <summary>Advances every track; fires its event when its time is crossed and Complete at each end of its length.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var t = tracks[i];
                if (t == null) continue;
                float d = t.Animation.Duration, before = t.TrackTime;
                t.TrackTime += delta * TimeScale * t.TimeScale;
                for (int k = d > 0 ? (int)(before / d) : 0; !string.IsNullOrEmpty(t.Animation.eventName) && (t.Loop || k == 0); k++)
                {
                    float at = k * d + t.Animation.eventTime;
                    if (at > t.TrackTime || d <= 0 && k > 0) break;
                    if (at < before || at == before && before > 0) continue;
                    var e = new Event(t.Animation.eventTime, new EventData(t.Animation.eventName));
                    Event?.Invoke(t, e);
                    t.OnEvent(e);
                    if (tracks[i] != t) break;
                }
                while (tracks[i] == t && (t.Loop ? d > 0 && t.TrackTime >= (t.completions + 1) * d : t.completions == 0 && t.TrackTime >= d))
                {
                    t.completions++;
                    Complete?.Invoke(t);
                    t.OnComplete();
                }
                var next = queued.FirstOrDefault(q => q.TrackIndex == i);
                if (next != null && tracks[i] == t && t.completions > 0 && t.TrackTime >= d + next.Delay)
                {
                    queued.Remove(next);
                    SetAnimation(i, next.Animation.Name, next.Loop);
                }
            }
        }
    }

    public class Bone
    {
        public Bone(string name) { Data = new BoneData(name); }
        public BoneData Data { get; }
        public float Rotation { get; set; }
    }

    public class BoneData
    {
        public BoneData(string name) { Name = name; }
        public string Name { get; }
    }

    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
    }

    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        public float R { get; set; } = 1f;
        public float G { get; set; } = 1f;
        public float B { get; set; } = 1f;
        public float A { get; set; } = 1f;
        public Skin Skin { get; private set; }
        /// <summary>
        /// Any name is accepted here; Spine throws when the skeleton data has no skin of that name.
        /// </summary>
        public void SetSkin(string skinName) { Skin = new Skin(skinName); }
        /// <summary>
        /// Unlike Spine, which gives null for a bone the skeleton lacks, any non-null name gives a
        /// bone here, made on the first call and then kept, with rotation 0 until set.
        /// </summary>
        public Bone FindBone(string boneName) => boneName == null ? null : bones.TryGetValue(boneName, out var b) ? b : bones[boneName] = new Bone(boneName);
    }
}

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)] public class SpineSkin : Attribute { }

    /// <summary>One animation of the missing art, as a prefab's data may describe it.</summary>
    [Serializable]
    public class BlankAnimation
    {
        public string name;
        public float duration = 1f;
        public string eventName;
        public float eventTime;
    }

    public abstract class SkeletonRenderer : MonoBehaviour
    {
        public float defaultDuration = 1f;
        public List<BlankAnimation> animations = new List<BlankAnimation>();
        Skeleton skeleton;
        public Skeleton Skeleton => skeleton ?? (skeleton = new Skeleton());
        /// <summary>
        /// Overwriting only drops the skeleton, so the next access makes a fresh one with white
        /// colour, no skin and no bones; Spine rebuilds it from the skeleton data asset.
        /// </summary>
        public virtual void Initialize(bool overwrite) { if (overwrite) skeleton = null; }

        internal Animation Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var spec = animations.FirstOrDefault(a => a.name == name);
            return new Animation(name, spec?.duration ?? defaultDuration) { eventName = spec?.eventName, eventTime = spec?.eventTime ?? 0 };
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        public bool loop;
        public bool clearStateOnDisable;
        Spine.AnimationState state;

        public Spine.AnimationState AnimationState => state ?? (state = new Spine.AnimationState(Find));

        public void ClearState() => AnimationState.ClearTracks();
        public override void Initialize(bool overwrite) { base.Initialize(overwrite); if (overwrite) state = null; }
        void Update() => AnimationState.Update(Time.deltaTime * timeScale);
        void OnDisable() { if (clearStateOnDisable) ClearState(); }
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public float timeScale = 1f;
        public bool freeze;
        public float defaultDuration = 1f;
        public List<BlankAnimation> animations = new List<BlankAnimation>();
        Spine.AnimationState state;

        public Spine.AnimationState AnimationState => state ?? (state = new Spine.AnimationState(Find));

        Animation Find(string name)
        {
            var spec = animations.FirstOrDefault(a => a.name == name);
            return new Animation(name, spec?.duration ?? defaultDuration) { eventName = spec?.eventName, eventTime = spec?.eventTime ?? 0 };
        }

        void Update() { if (!freeze) AnimationState.Update(Time.deltaTime * timeScale); }
    }

    public class SkeletonUtilityBone : MonoBehaviour
    {
        /// <summary>
        /// Nothing reads these fields here; in Spine this component moves its transform with the
        /// bone or drives the bone from the transform, by mode.
        /// </summary>
        public enum Mode { Follow, Override }
        public Mode mode;
        public string boneName;
        public bool position = true, rotation = true;
    }

    /// <summary>Keeps its transform where the named bone is (the bones hold no motion: the art is missing).</summary>
    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string boneName;
        public bool followBoneRotation = true;
        /// <summary>
        /// Only the bone's rotation is copied here; Spine's follower also moves the transform to
        /// the bone's position.
        /// </summary>
        public void DoLateUpdate()
        {
            if (skeletonRenderer == null || string.IsNullOrEmpty(boneName)) return;
            var bone = skeletonRenderer.Skeleton.FindBone(boneName);
            if (followBoneRotation) transform.localEulerAngles = new Vector3(0, 0, bone.Rotation);
        }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.R = color.r; skeleton.G = color.g; skeleton.B = color.b; skeleton.A = color.a;
        }

        public static Color GetColor(this Skeleton skeleton) => new Color(skeleton.R, skeleton.G, skeleton.B, skeleton.A);
    }
}
