// Small working replacement for the DOTween tweening library (no registry serves it): the members
// the scripts call. Tweens play on the engine's frames, from the value at the moment they start.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutBack }
    public enum LoopType { Yoyo }

    public abstract class Tween
    {
        /// <summary>Moves the tween on by dt seconds; true once it has ended.</summary>
        internal abstract bool Step(float dt);
    }

    public class Sequence : Tween
    {
        readonly Queue<object> parts = new Queue<object>();
        public Sequence Append(Tween t)
        {
            DOTween.running.Remove(t);
            parts.Enqueue(t);
            return this;
        }
        public Sequence AppendCallback(TweenCallback callback)
        {
            parts.Enqueue(callback);
            return this;
        }
        internal override bool Step(float dt)
        {
            while (parts.Count > 0)
            {
                if (parts.Peek() is Tween t && !t.Step(dt)) return false;
                (parts.Dequeue() as TweenCallback)?.Invoke();
                dt = 0;
            }
            return true;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> running = new List<Tween>();
        public static Sequence Sequence() => Play(new Sequence());
        internal static T Play<T>(T t) where T : Tween
        {
            running.Add(t);
            return t;
        }
        internal static void Update(float dt)
        {
            foreach (Tween t in running.ToList())
                if (t.Step(dt)) running.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore DOScale(this Transform t, float to, float duration) => t.DOScale(new Vector3(to, to, to), duration);
        public static TweenerCore DOScale(this Transform t, Vector3 to, float duration) => DOTween.Play(new TweenerCore(
            () => new[] { t.localScale.x, t.localScale.y, t.localScale.z },
            v => t.localScale = new Vector3(v[0], v[1], v[2]),
            new[] { to.x, to.y, to.z }, duration));
        public static TweenerCore DOColor(this Image image, Color to, float duration) => DOTween.Play(new TweenerCore(
            () => new[] { image.color.r, image.color.g, image.color.b, image.color.a },
            v => image.color = new Color(v[0], v[1], v[2], v[3]),
            new[] { to.r, to.g, to.b, to.a }, duration));
        public static T SetEase<T>(this T t, Ease ease) where T : TweenerCore
        {
            t.ease = ease;
            return t;
        }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : TweenerCore
        {
            // loopType is ignored here: every second loop plays backwards, which matches DOTween
            // only for Yoyo.
            t.loops = loops;
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tween of one value, kept as its float parts.</summary>
    public class TweenerCore : Tween
    {
        readonly Func<float[]> get;
        readonly Action<float[]> set;
        readonly float[] to;
        readonly float duration;
        float[] from;
        float time;
        /// <summary>
        /// Left unset, the ease is Linear here, whereas DOTween's default ease is OutQuad.
        /// </summary>
        internal Ease ease;
        internal int loops = 1;

        internal TweenerCore(Func<float[]> get, Action<float[]> set, float[] to, float duration)
        {
            this.get = get;
            this.set = set;
            this.to = to;
            this.duration = duration;
        }

        internal override bool Step(float dt)
        {
            from ??= get();
            time = Math.Min(time + dt, duration * loops);
            int loop = Math.Min((int)(time / duration), loops - 1);
            float p = (time - loop * duration) / duration;
            if (loop % 2 == 1) p = 1 - p;
            if (ease == Ease.OutBack) p = 1 + 2.70158f * (p - 1) * (p - 1) * (p - 1) + 1.70158f * (p - 1) * (p - 1);
            set(from.Zip(to, (a, b) => a + (b - a) * p).ToArray());
            return time >= duration * loops;
        }
    }
}
