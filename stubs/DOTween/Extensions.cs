// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (settings and control).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.ease = Ease.INTERNAL_Custom;
            t.curve = animCurve;
            return t;
        }

        // -1 loops forever; 0 counts as one play.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return t.SetAutoKill(true);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Turns a TO tween into a FROM one: the target jumps to the given value and tweens back.
        public static T From<T>(this T t) where T : Tweener
        {
            if (t.active && !t.started)
            {
                t.SwapToFrom();
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t)
        {
            if (t.active && t.loops >= 0)
            {
                t.Goto(t.FullDuration);
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.complete)
            {
                t.playing = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            // includeDelay is ignored, since these tweens have no delay; DOTween's Restart replays
            // the delay when it is true.
            if (t.active)
            {
                t.Seek(0f, false);
                t.playing = true;
            }
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t.active)
            {
                t.Seek(0f, false);
                t.playing = false;
            }
        }

        public static bool IsActive(this Tween t)
        {
            return t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && t.playing;
        }

        // Stays true after an auto-kill, so callers can test a finished tween they still hold.
        public static bool IsComplete(this Tween t)
        {
            // DOTween instead answers false for a killed tween.
            return t.complete;
        }
    }
}
