// Stand-in for DOTween (DG.Tweening): a small tween engine driven by the Unity stand-in's frame loop; not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<T>(T value);
    /// <summary>
    /// Only four eases exist in this stub, far fewer than DOTween's Ease. Apply treats any unlisted
    /// value as OutQuad.
    /// </summary>
    public enum Ease { Linear, OutQuad, InBack, OutBack }

    public abstract class Tween
    {
        internal float delay, dur, pos;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool done, killed;
        internal UnityEngine.Object target;
        internal Tween() { DOTween.live.Add(this); }
        internal abstract void Apply(float t);
        internal static float L(float a, float b, float f) { return a + (b - a) * f; }

        // Moves to local time p (delay included); true once finished or its target is destroyed.
        internal bool To(float p)
        {
            pos = p;
            if ((object)target != null && target == null) return killed = true;
            if (p < delay) return false;
            Apply(Math.Min(p - delay, dur));
            if (p - delay < dur) return false;
            done = true;
            onComplete?.Invoke();
            return true;
        }
    }

    public class Tweener : Tween
    {
        Func<Action<float>> init; Action<float> set;
        internal Tweener(UnityEngine.Object o, float d, Func<Action<float>> i) { target = o; dur = d; init = i; }
        internal override void Apply(float t)
        {
            if (init == null) return;
            if (set == null) set = init();
            float x = dur > 0 ? t / dur : 1, s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: break;
                case Ease.InBack: x = x * x * ((s + 1) * x - s); break;
                case Ease.OutBack: x -= 1; x = x * x * ((s + 1) * x + s) + 1; break;
                default: x = x * (2 - x); break;
            }
            set(x);
        }
    }

    public sealed class Sequence : Tween
    {
        List<float> at = new List<float>(); List<Tween> kids = new List<Tween>();
        internal Sequence Add(float a, Tween t)
        {
            DOTween.live.Remove(t);
            at.Add(a); kids.Add(t);
            dur = Math.Max(dur, a + t.delay + t.dur);
            return this;
        }
        internal override void Apply(float t)
        {
            for (int i = 0; i < kids.Count; i++)
                if (!kids[i].done && !kids[i].killed && t >= at[i]) kids[i].To(t - at[i]);
        }
    }

    public static class DOTween
    {
        internal static List<Tween> live = new List<Tween>();
        static DOTween() { Host.Frame += Tick; Host.Cleared += KillAll; }
        public static Sequence Sequence() { return new Sequence(); }
        /// <summary>
        /// This stub returns nothing and never completes tweens. DOTween's KillAll can complete
        /// them and returns how many it killed.
        /// </summary>
        public static void KillAll()
        {
            foreach (var t in live) t.killed = true;
            live.Clear();
        }
        static void Tick(float dt)
        {
            foreach (var t in live.ToArray())
                if (!t.killed && t.To(t.pos + dt)) live.Remove(t);
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float a, float b, float d, TweenCallback<float> cb)
        {
            return new Tweener(null, d, () => f => cb(Tween.L(a, b, f)));
        }
        public static Tweener DelayedCall(float d, TweenCallback cb) { return new Tweener(null, 0, null) { delay = d, onComplete = cb }; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 v, float d)
        {
            return new Tweener(t, d, () =>
            {
                var a = t.localScale;
                return f => t.localScale = new Vector3(Tween.L(a.x, v.x, f), Tween.L(a.y, v.y, f), Tween.L(a.z, v.z, f));
            });
        }
    }

    public static class DOTweenModuleUI
    {
        static Tweener C(Graphic g, Func<Color, Color> end, float d)
        {
            return new Tweener(g, d, () =>
            {
                Color a = g.color, b = end(a);
                return f => g.color = new Color(Tween.L(a.r, b.r, f), Tween.L(a.g, b.g, f), Tween.L(a.b, b.b, f), Tween.L(a.a, b.a, f));
            });
        }
        public static Tweener DOColor(this Image i, Color c, float d) { return C(i, x => c, d); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease e) where T : Tween { t.ease = e; return t; }
        public static T SetDelay<T>(this T t, float d) where T : Tween { t.delay = d; return t; }
        public static T OnComplete<T>(this T t, TweenCallback c) where T : Tween { t.onComplete = c; return t; }
        public static Sequence Append(this Sequence s, Tween t) { return s.Add(s.dur, t); }
        public static Sequence Insert(this Sequence s, float at, Tween t) { return s.Add(at, t); }
        public static Sequence AppendCallback(this Sequence s, TweenCallback c) { return s.Add(s.dur, DOVirtual.DelayedCall(0, c)); }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete && !t.killed && !t.done) t.To(t.delay + t.dur);
            t.killed = true;
            DOTween.live.Remove(t);
        }
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new Waiter { t = t }; }
        class Waiter : CustomYieldInstruction
        {
            internal Tween t;
            public override bool keepWaiting { get { return !t.done && !t.killed; } }
        }
    }
}
