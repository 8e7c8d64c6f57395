// Stand-in for DOTween (DG.Tweening): tweens that advance with the host's frame loop (scaled time, or unscaled with
// SetUpdate(true)), interpolate their values, honour delays, loops and speed-based durations, and call OnStart,
// OnUpdate, OnStepComplete, OnComplete and OnKill. Eases are computed; sequences are not used by the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, OutSine, OutQuad, InOutQuad, OutBack, InOutBack, InBounce, InOutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
    public enum AxisConstraint { None = 0, Z = 8 }

    public abstract class Tween
    {
        internal object target;
        internal object id;
        public float timeScale = 1f;
        internal float duration, delay, elapsed, delayElapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, speedBased, playing = true, started, active = true;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;

        /// <summary>Captures the start value (and, when speed-based, turns the speed into a duration).</summary>
        internal abstract void Begin();
        /// <summary>Sets the value at the eased position t of loop number loop.</summary>
        internal abstract void Apply(float t, int loop);

        internal void Tick(float dt)
        {
            if (!active || !playing) return;
            dt *= timeScale;
            if (delayElapsed < delay) { delayElapsed += dt; if (delayElapsed < delay) return; dt = delayElapsed - delay; }
            if (!started)
            {
                started = true;
                Begin();
                onStart?.Invoke();
                if (!active) return;
            }
            elapsed += dt;
            while (active && elapsed >= duration)
            {
                Apply(Evaluate(1f), completedLoops);
                completedLoops++;
                onStepComplete?.Invoke();
                if (loops >= 0 && completedLoops >= loops)
                {
                    onUpdate?.Invoke();
                    active = false;
                    onComplete?.Invoke();
                    DOTween.Remove(this);
                    return;
                }
                elapsed = duration > 0 ? elapsed - duration : 0;
                if (duration <= 0) return;
            }
            if (!active) return;
            Apply(Evaluate(elapsed / duration), completedLoops);
            onUpdate?.Invoke();
        }

        float Evaluate(float t)
        {
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1 - t;
            return Eases.Apply(ease, Mathf.Clamp01(t));
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) { if (!started) Begin(); Apply(1f, loops > 0 ? loops - 1 : completedLoops); }
            active = false;
            DOTween.Remove(this);
            if (complete) onComplete?.Invoke();
            onKill?.Invoke();
        }
        public void Pause() => playing = false;
        public void Play() => playing = true;
        public void TogglePause() => playing = !playing;
        public bool IsPlaying() => active && playing;
    }

    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float, int> apply;
        internal override void Begin() => begin?.Invoke();
        internal override void Apply(float t, int loop) => apply(t, loop);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Host.FrameUpdate += Update;
            Host.ResetStatics += () => tweens.Clear();
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.target is UnityEngine.Object o && !o) { t.Kill(); continue; }
                try { t.Tick(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); Remove(t); }
            }
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, Func<T, T> end, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance = null)
        {
            T start = default, endValue = default;
            var tw = new Tweener { target = target, duration = duration };
            tw.begin = () =>
            {
                start = getter();
                endValue = end(start);
                if (tw.speedBased && distance != null) tw.duration = duration > 0 ? distance(start, endValue) / duration : 0;
            };
            tw.apply = (t, loop) =>
            {
                float k = tw.loopType == LoopType.Incremental ? loop + t : t;
                setter(lerp(start, endValue, k));
            };
            tweens.Add(tw);
            return tw;
        }

        internal static Tweener Make(object target, float duration, Action begin, Action<float> apply)
        {
            var tw = new Tweener { target = target, duration = duration, begin = begin, apply = (t, loop) => apply(t) };
            tweens.Add(tw);
            return tw;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(null, getter, setter, _ => endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => Math.Abs(b - a));
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            Make(null, getter, setter, _ => endValue, duration, Vector2.LerpUnclamped, Vector2.Distance);

        internal static Color ColorLerp(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

        static bool Matches(Tween t, object targetOrId) => Equals(t.target, targetOrId) || t.id != null && Equals(t.id, targetOrId);

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) =>
            tweens.Any(t => t.active && Matches(t, targetOrId) && (!alsoCheckIfIsPlaying || t.playing));

        public static int Kill(object targetOrId, bool complete = false)
        {
            var list = tweens.Where(t => Matches(t, targetOrId)).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }
        public static int Pause(object targetOrId) { var list = tweens.Where(t => Matches(t, targetOrId)).ToList(); list.ForEach(t => t.Pause()); return list.Count; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// Both axis constraints are ignored and the tweener is returned unchanged, unlike DOTween,
        /// which holds the locked axes fixed during the tween.
        /// </summary>
        public static Tweener SetOptions(this Tweener t, AxisConstraint lockPosition, AxisConstraint lockRotation = AxisConstraint.None) => t;
    }

    public static class ShortcutExtensions
    {
        static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            DOTween.Make(target, () => get(), v => set(v), _ => end, duration, Vector3.LerpUnclamped, Vector3.Distance);

        static Tweener F(object target, Func<float> get, Action<float> set, float end, float duration) =>
            DOTween.Make(target, () => get(), v => set(v), _ => end, duration, (a, b, t) => a + (b - a) * t, (a, b) => Math.Abs(b - a));

        static Tweener Fade(object target, Func<Color> get, Action<Color> set, float alpha, float duration) =>
            DOTween.Make(target, () => get(), v => set(v), c => new Color(c.r, c.g, c.b, alpha), duration, DOTween.ColorLerp);

        /// <summary>
        /// The snapping flag here and on the other move shortcuts is ignored, unlike DOTween, which
        /// rounds each tweened value to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) => V3(t, () => t.position, v => t.position = v, end, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) => V3(t, () => t.localPosition, v => t.localPosition = v, end, duration);
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) => F(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, duration);
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) => V3(t, () => t.localScale, v => t.localScale = v, end, duration);
        public static Tweener DOScale(this Transform t, float end, float duration) => V3(t, () => t.localScale, v => t.localScale = v, new Vector3(end, end, end), duration);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            // Angles are taken the short way round in Fast mode, as DOTween does, and the raw way in the others.
            Vector3 from = default;
            // Make is given no distance function here, so SetSpeedBased leaves the duration as it
            // was, unlike DOTween, which turns a speed-based rotation's duration into degrees per
            // second.
            return DOTween.Make(t, () => from = t.localEulerAngles, v => t.localEulerAngles = v,
                s => mode == RotateMode.Fast ? s + new Vector3(Mathf.DeltaAngle(s.x, end.x), Mathf.DeltaAngle(s.y, end.y), Mathf.DeltaAngle(s.z, end.z)) : end,
                duration, Vector3.LerpUnclamped);
        }
        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion end, float duration)
        {
            Quaternion start = Quaternion.identity;
            return DOTween.Make(t, duration, () => start = t.localRotation, k => t.localRotation = SlerpUnclamped(start, end, k));
        }

        static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float k = t - Mathf.Floor(t);
            var q = Quaternion.Slerp(a, b, k);
            return Mathf.Floor(t) % 2 == 0 ? q : Quaternion.Slerp(b, a, 1 - k);
        }

        /// <summary>
        /// Elasticity is ignored: the punch is always a sine that fades linearly to the start
        /// value, unlike DOTween, where elasticity changes how far the motion swings back past the
        /// start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) => Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato);
        /// <summary>
        /// Randomness and fadeOut are ignored, and both shakes follow the same fixed sine as a
        /// punch, unlike DOTween, whose shakes move in random directions.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) => Punch(t, () => t.localScale, v => t.localScale = v, Vector3.one * strength, duration, vibrato);
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) => Punch(t, () => t.localEulerAngles, v => t.localEulerAngles = v, new Vector3(0, 0, strength), duration, vibrato);

        /// <summary>An oscillation around the start value that dies out and ends on it.</summary>
        static Tweener Punch(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 amount, float duration, int vibrato)
        {
            Vector3 start = Vector3.zero;
            var tw = DOTween.Make(t, duration, () => start = get(), k => set(start + amount * (Mathf.Sin(k * Mathf.PI * Math.Max(1, vibrato)) * (1 - k))));
            tw.ease = Ease.Linear;
            return tw;
        }

        public static Tweener DOLocalJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Make(t, duration, () => start = t.localPosition,
                k => t.localPosition = Vector3.LerpUnclamped(start, end, k) + Vector3.up * jumpPower * Mathf.Abs(Mathf.Sin(k * Mathf.PI * Math.Max(1, numJumps))));
        }

        /// <summary>Moves along the points (straight between them) from the current position; speed-based turns the duration into a speed.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            Path(t, () => t.position, v => t.position = v, path, duration);

        /// <summary>
        /// Every path type gives straight segments, since pathType, pathMode, resolution and
        /// gizmoColor never reach this method, unlike DOTween, which draws a curve through the
        /// points for CatmullRom.
        /// </summary>
        static Tweener Path(Transform tr, Func<Vector3> get, Action<Vector3> set, Vector3[] path, float duration)
        {
            var points = new List<Vector3>();
            Tweener tw = null;
            tw = DOTween.Make(tr, duration, () =>
            {
                points.Clear();
                points.Add(get());
                points.AddRange(path);
                if (tw.speedBased) tw.duration = duration > 0 ? Length(points) / duration : 0;
            }, k => set(PointAt(points, k)));
            return tw;
        }

        static float Length(List<Vector3> p) { float l = 0; for (int i = 1; i < p.Count; i++) l += Vector3.Distance(p[i - 1], p[i]); return l; }

        static Vector3 PointAt(List<Vector3> p, float k)
        {
            float total = Length(p), d = Mathf.Clamp01(k) * total;
            for (int i = 1; i < p.Count; i++)
            {
                float seg = Vector3.Distance(p[i - 1], p[i]);
                if (d <= seg && seg > 0) return Vector3.Lerp(p[i - 1], p[i], d / seg);
                d -= seg;
            }
            return p[p.Count - 1];
        }

        public static int DOKill(this Component c, bool complete = false) => DOTween.Kill(c, complete);

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) => Fade(r, () => r.color, c => r.color = c, end, duration);
        public static Tweener DOFade(this Graphic g, float end, float duration) => Fade(g, () => g.color, c => g.color = c, end, duration);
        public static Tweener DOFillAmount(this Image i, float end, float duration) => F(i, () => i.fillAmount, v => i.fillAmount = v, end, duration);
        public static Tweener DOFloat(this Material m, float end, string property, float duration) => F(m, () => m.GetFloat(property), v => m.SetFloat(property, v), end, duration);
        public static Tweener DOAnchorPos3D(this RectTransform t, Vector3 end, float duration, bool snapping = false) =>
            DOTween.Make(t, () => t.anchoredPosition3D, v => t.anchoredPosition3D = v, _ => end, duration, Vector3.LerpUnclamped, Vector3.Distance);
    }

    internal static class Eases
    {
        public static float Apply(Ease e, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
                case Ease.OutBack: return 1 + (s + 1) * Mathf.Pow(t - 1, 3) + s * Mathf.Pow(t - 1, 2);
                case Ease.InOutBack:
                    return t < 0.5f ? Mathf.Pow(2 * t, 2) * ((s2 + 1) * 2 * t - s2) / 2 : (Mathf.Pow(2 * t - 2, 2) * ((s2 + 1) * (t * 2 - 2) + s2) + 2) / 2;
                case Ease.InBounce: return 1 - Bounce(1 - t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
                default: return t;
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
}
