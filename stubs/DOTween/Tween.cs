// Stand-in for DOTween's Tween, Tweener, Sequence and the DOTween static class: tweens run on
// the engine frame loop (Engine.Updated), advanced by Time.deltaTime * DOTween.timeScale.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal AnimationCurve curve;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal bool active = true, playing = true, started, complete;
        internal float elapsed;
        internal Sequence owner;

        protected Tween()
        {
            TweenManager.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal abstract void Startup();

        // Draws the tween at `pos` seconds into the current loop.
        internal abstract void Render(float pos, bool backwards);

        internal bool TargetGone
        {
            get
            {
                UnityEngine.Object o = target as UnityEngine.Object;
                return target is UnityEngine.Object && o == null;
            }
        }

        internal void Advance(float dt)
        {
            if (!active)
            {
                return;
            }
            if (TargetGone)
            {
                Kill(false);
                return;
            }
            if (playing)
            {
                Goto(elapsed + dt);
            }
        }

        // Moves to a total time (all loops); reaching the end completes the tween.
        internal void Goto(float time)
        {
            bool end = duration <= 0f || time >= FullDuration;
            Seek(end ? FullDuration : time, end);
            if (end && !complete && active)
            {
                complete = true;
                playing = false;
                Call(onComplete);
                if (autoKill && owner == null)
                {
                    Kill(false);
                }
            }
        }

        internal void Seek(float time, bool atEnd)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            if (!atEnd)
            {
                complete = false;
            }
            elapsed = time;
            int loop;
            float pos;
            if (atEnd)
            {
                loop = Math.Max(loops, 1) - 1;
                pos = duration;
            }
            else
            {
                loop = duration > 0f ? (int)(time / duration) : 0;
                pos = time - loop * duration;
            }
            Render(pos, loopType == LoopType.Yoyo && loop % 2 == 1);
        }

        // An instance method, not DOTween's extension: src/RC/Voltmeter.cs calls it without
        // `using DG.Tweening`.
        public void Kill(bool complete = false)
        {
            if (complete && active && loops >= 0)
            {
                Goto(FullDuration);
            }
            if (!active)
            {
                return;
            }
            active = false;
            playing = false;
            OnKilled();
        }

        internal virtual void OnKilled()
        {
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: an error inside a tween callback: " + e);
            }
        }

        internal float Eased(float k)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return k;
                case Ease.INTERNAL_Custom:
                    return curve != null ? curve.Evaluate(k) : k;
                // InQuart runs as cubic here, where DOTween uses the fourth power.
                case Ease.InCubic:
                case Ease.InQuart:
                    return k * k * k;
                // OutSine and OutExpo share the out-cubic curve here instead of their own DOTween
                // shapes.
                case Ease.OutSine:
                case Ease.OutCubic:
                case Ease.OutExpo:
                case 0:
                    k = 1f - k;
                    return 1f - k * k * k;
                default:
                    // One in-out curve serves every InOut ease.
                    return k < 0.5f ? 4f * k * k * k : 1f - 4f * (1f - k) * (1f - k) * (1f - k);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SwapToFrom();
    }

    // A value tween: reads the start through the getter on first play, writes through the setter.
    internal sealed class TweenerOf<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        T start, end;
        bool hasStart;

        internal TweenerOf(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal TweenerOf<T> StartAt(T value)
        {
            start = value;
            hasStart = true;
            return this;
        }

        internal override void Startup()
        {
            if (!hasStart)
            {
                start = getter();
                hasStart = true;
            }
        }

        internal override void SwapToFrom()
        {
            T current = getter();
            StartAt(end);
            end = current;
            setter(start);
        }

        internal override void Render(float pos, bool backwards)
        {
            if (TargetGone)
            {
                Kill(false);
                return;
            }
            float k = duration > 0f ? pos / duration : 1f;
            if (backwards)
            {
                k = 1f - k;
            }
            try
            {
                setter(lerp(start, end, Eased(k)));
            }
            catch (Exception e)
            {
                // As DOTween's safe mode: a target that broke stops its tween.
                Debug.LogWarning("DOTween: tween killed, its target failed: " + e.Message);
                Kill(false);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
        }

        public Sequence Append(Tween t)
        {
            t.owner = this;
            items.Add(new KeyValuePair<float, Tween>(duration, t));
            duration += t.loops < 0 ? t.duration : t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Render(float pos, bool backwards)
        {
            if (backwards)
            {
                pos = duration - pos;
            }
            foreach (KeyValuePair<float, Tween> item in items)
            {
                Tween t = item.Value;
                if (!t.active)
                {
                    continue;
                }
                if (pos >= item.Key)
                {
                    // A finished child is left alone, so it does not fight later ones.
                    if (!t.complete || pos - item.Key < t.FullDuration)
                    {
                        t.Goto(pos - item.Key);
                    }
                }
                else if (t.started)
                {
                    t.Seek(0f, false);
                }
            }
        }

        internal override void OnKilled()
        {
            foreach (KeyValuePair<float, Tween> item in items)
            {
                item.Value.Kill(false);
            }
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.Updated += Update;
            Engine.Resetting += Clear;
        }

        // Touching the class subscribes it to the frame loop.
        internal static void Init()
        {
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        static void Update()
        {
            float dt = Time.deltaTime * DOTween.timeScale;
            // Tweens made during this pass (e.g. in OnComplete) start on the next frame.
            foreach (Tween t in tweens.ToArray())
            {
                if (t.owner == null)
                {
                    t.Advance(dt);
                }
            }
            tweens.RemoveAll(t => !t.active || t.owner != null);
        }

        static void Clear()
        {
            foreach (Tween t in tweens)
            {
                t.active = false;
            }
            tweens.Clear();
            DOTween.timeScale = 1f;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.owner == null && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }
    }

    public static class DOTween
    {
        public static float timeScale = 1f;

        public static void Init()
        {
            TweenManager.Init();
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerOf<float>(null, getter, setter, endValue, duration, Lerp);
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new TweenerOf<float>(null, () => startValue, setter, endValue, duration, Lerp).StartAt(startValue);
        }

        internal static float Lerp(float a, float b, float k)
        {
            return a + (b - a) * k;
        }
    }
}
