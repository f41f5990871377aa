// Stand-in for DOTween (DG.Tweening): a working replacement. A small tween runner driven by the
// engine frame loop: a hidden "[DOTween]" object's Update moves every playing tween on by
// Time.deltaTime. Tweens capture their start values when they start, ease, loop, sit in Sequences
// (Append/Insert/Join), call back on step and on complete, and are killed by target (DOKill).
// Like DOTween's safe mode, a tween whose target was destroyed is killed and a throwing callback
// is logged.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutQuad, InOutSine, InOutQuad, OutBack, OutElastic, InOutBounce }
    public enum LoopType { Restart, Incremental }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { DOTweenComponent.Create(); }
        public static Sequence Sequence() { return new Sequence(); }
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, position;
        internal int loops = 1, doneLoops;
        internal LoopType loopType;
        internal Ease ease;
        internal bool active = true, started, complete;
        internal TweenCallback onComplete, onStepComplete;

        protected Tween() { DOTweenComponent.Add(this); }

        internal abstract void Startup();
        /// <summary>Sets the animated value at eased progress t of loop number loop.</summary>
        internal abstract void Render(int loop, float t);

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && loops > 0) Goto(delay + duration * loops);
            active = false;
            DOTweenComponent.Remove(this);
        }

        internal void Rewind() { position = 0; doneLoops = 0; complete = false; if (started) Render(0, 0); }

        // Moves to time p since the tween began (its delay included) and fires the callbacks
        // passed on the way; true once all loops are done.
        internal bool Goto(float p)
        {
            position = p;
            if (p < delay) return false;
            if (!started) { started = true; Startup(); }
            float e = p - delay;
            int total = loops < 0 ? int.MaxValue : loops;
            int reached = duration > 0 ? (int)Math.Min(total, Math.Floor(e / duration)) : total;
            if (reached < doneLoops) { doneLoops = reached; complete = false; }
            while (doneLoops < reached)
            {
                Render(doneLoops, 1);
                doneLoops++;
                Call(onStepComplete);
                if (!active) return true;
            }
            if (doneLoops >= total)
            {
                if (!complete) { complete = true; Call(onComplete); }
                return true;
            }
            Render(doneLoops, e / duration - doneLoops);
            return false;
        }

        static void Call(TweenCallback c)
        {
            try { c?.Invoke(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        internal static float Eval(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) / 2;
                case Ease.OutBack: { float u = t - 1; return 1 + 2.70158f * u * u * u + 1.70158f * u * u; }
                case Ease.OutElastic: return t <= 0 || t >= 1 ? t : Mathf.Pow(2, -10 * t) * Mathf.Sin((10 * t - 0.75f) * 2 * Mathf.PI / 3) + 1;
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
                default: return t;
            }
        }
        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }

    /// <summary>A tween of one value: the start value is read when the tween starts.</summary>
    public class Tweener : Tween
    {
        readonly Func<Action<float>> m_Startup;
        Action<float> m_Set;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            ease = DOTween.defaultEaseType;
            m_Startup = startup;
        }
        internal override void Startup() { m_Set = m_Startup(); }
        // Incremental loops carry on from where the last loop ended.
        internal override void Render(int loop, float t)
        {
            float e = Eval(ease, t);
            m_Set(loopType == LoopType.Incremental ? loop + e : e);
        }
    }

    /// <summary>A timeline of tweens; its ease (Linear unless set) maps the whole timeline.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> m_Items = new List<Tween>();
        readonly List<float> m_Starts = new List<float>();
        float m_LastStart;
        int m_Loop = -1;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { return Insert(duration, t); }
        public Sequence Join(Tween t) { return Insert(m_LastStart, t); }
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTweenComponent.Remove(t);
            m_Items.Add(t);
            m_Starts.Add(atPosition);
            m_LastStart = atPosition;
            duration = Math.Max(duration, atPosition + t.delay + t.duration * Math.Max(1, t.loops));
            return this;
        }

        internal override void Startup() { }
        // A new loop first puts every nested tween back to its start, last one first.
        internal override void Render(int loop, float t)
        {
            float s = Eval(ease, t) * duration;
            if (loop != m_Loop)
            {
                m_Loop = loop;
                for (int i = m_Items.Count - 1; i >= 0; i--) m_Items[i].Rewind();
            }
            for (int i = 0; i < m_Items.Count; i++) m_Items[i].Goto(s - m_Starts[i]);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        /// <summary>Tweens play from the moment they are made and nothing pauses them, so there is nothing to resume.</summary>
        public static T Play<T>(this T t) where T : Tween { return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Action<float>> startup) { return new Tweener(target, duration, startup); }
        static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return To(target, duration, () => { Vector3 a = get(); return p => set(a + (end - a) * p); });
        }
        static Tweener To(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return To(target, duration, () => { float a = get(); return p => set(a + (end - a) * p); });
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, () => t.position, v => t.position = v, endValue, duration);
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return To(t, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, endValue, duration);
        }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }
        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            return To(t, () => t.localScale.x, v => { var s = t.localScale; s.x = v; t.localScale = s; }, endValue, duration);
        }
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return To(t, () => t.localScale.y, v => { var s = t.localScale; s.y = v; t.localScale = s; }, endValue, duration);
        }

        /// <summary>Fast: the short way round to the end angles; FastBeyond360: the whole way;
        /// LocalAxisAdd: endValue is a rotation added about the local axes.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(t, duration, () =>
            {
                Quaternion q = t.localRotation;
                if (mode == RotateMode.LocalAxisAdd) return p => t.localRotation = q * Quaternion.Euler(endValue * p);
                Vector3 a = q.eulerAngles, d = endValue - a;
                if (mode == RotateMode.Fast) for (int i = 0; i < 3; i++) d[i] = Mathf.Repeat(d[i] + 180, 360) - 180;
                return p => t.localEulerAngles = a + d * p;
            });
        }

        // A vibration about the start value that dies away and ends where it began; the swings
        // back are scaled by elasticity.
        static Tweener Vibrate(Transform t, float duration, Func<Vector3> amount, int vibrato, float elasticity)
        {
            return To(t, duration, () =>
            {
                Vector3 a = t.localScale, v = amount();
                return p =>
                {
                    float f = p - Mathf.Floor(p), w = Mathf.Sin(f * vibrato * Mathf.PI) * (1 - f);
                    t.localScale = a + v * (w < 0 ? w * elasticity : w);
                };
            });
        }
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Vibrate(t, duration, () => punch, vibrato, elasticity);
        }
        /// <summary>Shakes along a random direction picked when the tween starts.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            return Vibrate(t, duration, () => UnityEngine.Random.insideUnitSphere.normalized * strength, vibrato, 1);
        }

        /// <summary>Moves the local position from where it is through the points on a Catmull-Rom
        /// curve at even speed; the curve is measured in resolution steps per segment.</summary>
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            return To(t, duration, () =>
            {
                var pts = new[] { t.localPosition }.Concat(path).ToList();
                var line = new List<Vector3> { pts[0] };
                for (int i = 0; i + 1 < pts.Count; i++)
                {
                    Vector3 p0 = pts[Math.Max(i - 1, 0)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Math.Min(i + 2, pts.Count - 1)];
                    for (int k = 1; k <= resolution; k++)
                    {
                        float u = (float)k / resolution, u2 = u * u, u3 = u2 * u;
                        line.Add(0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u2 + (3 * p1 - p0 - 3 * p2 + p3) * u3));
                    }
                }
                float total = 0;
                for (int i = 1; i < line.Count; i++) total += Vector3.Distance(line[i - 1], line[i]);
                return p =>
                {
                    float d = Mathf.Clamp01(p) * total;
                    for (int i = 1; i < line.Count; i++)
                    {
                        float len = Vector3.Distance(line[i - 1], line[i]);
                        if (d <= len || i == line.Count - 1) { t.localPosition = Vector3.Lerp(line[i - 1], line[i], len > 0 ? d / len : 1); return; }
                        d -= len;
                    }
                };
            });
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return To(g, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, endValue, duration);
        }
        public static Tweener DOOrthoSize(this Camera cam, float endValue, float duration)
        {
            return To(cam, () => cam.orthographicSize, v => cam.orthographicSize = v, endValue, duration);
        }

        /// <summary>Kills the running tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var hit = DOTweenComponent.Tweens.Where(t => ReferenceEquals(t.target, target)).ToList();
            foreach (var t in hit) t.Kill(complete);
            return hit.Count;
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden object that runs the tweens; made when first needed, again after a scene reset.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Instance;

        internal static IEnumerable<Tween> Tweens { get { return s_Tweens.ToList(); } }
        internal static void Create()
        {
            if (s_Instance == null) s_Instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
        }
        internal static void Add(Tween t) { Create(); s_Tweens.Add(t); }
        internal static void Remove(Tween t) { s_Tweens.Remove(t); }

        void Update()
        {
            foreach (var t in s_Tweens.ToList())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null) t.Kill();
                else if (t.Goto(t.position + Time.deltaTime)) t.Kill();
            }
        }

        void OnDestroy()
        {
            if (s_Instance != this) return;
            foreach (var t in s_Tweens) t.active = false;
            s_Tweens.Clear();
        }
    }
}

namespace DG.Tweening.Plugins.Options { static class NamespaceMarker { } }
