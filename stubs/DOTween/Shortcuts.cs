// Stand-in for DOTween's shortcut extensions on Transform, Material and Component, the
// Physics2D module (Rigidbody2D) and the DOTween Pro tk2d module.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new TweenerOf<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, snapping ? LerpSnap : Lerp);
        }

        /// <summary>
        /// Unlike DOTween, this and DOLocalMoveX/Y take no snapping argument, so a call passing one
        /// will not compile.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerOf<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new TweenerOf<float>(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(x, p.y, p.z);
            }, endValue, duration, DOTween.Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new TweenerOf<float>(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration, DOTween.Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerOf<Vector3>(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, RotateLerp(mode));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerOf<Vector3>(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration, RotateLerp(mode));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerOf<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Blendable tweens add their change since the last step, so several can act at once.
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 last = Vector3.zero;
            return new TweenerOf<Vector3>(target, () => last, v =>
            {
                target.position += v - last;
                last = v;
            }, byValue, duration, Lerp);
        }

        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 last = Vector3.zero;
            return new TweenerOf<Vector3>(target, () => last, v =>
            {
                target.localScale += v - last;
                last = v;
            }, byValue, duration, Lerp);
        }

        public static Tweener DOOffset(this Material target, Vector2 endValue, float duration)
        {
            return new TweenerOf<Vector2>(target, () => target.mainTextureOffset, v => target.mainTextureOffset = v, endValue, duration, Lerp);
        }

        // Kills the tweens whose target is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float k)
        {
            return Vector3.LerpUnclamped(a, b, k);
        }

        static Vector3 LerpSnap(Vector3 a, Vector3 b, float k)
        {
            Vector3 v = Lerp(a, b, k);
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float k)
        {
            return Vector2.LerpUnclamped(a, b, k);
        }

        internal static Color Lerp(Color a, Color b, float k)
        {
            return Color.LerpUnclamped(a, b, k);
        }

        // Fast takes the shortest way to the end angles; FastBeyond360 runs the raw angle values.
        static Func<Vector3, Vector3, float, Vector3> RotateLerp(RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360)
            {
                return Lerp;
            }
            return (a, b, k) => Lerp(a, new Vector3(a.x + Delta(a.x, b.x), a.y + Delta(a.y, b.y), a.z + Delta(a.z, b.z)), k);
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }
    }

    public static class DOTweenModulePhysics2D
    {
        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerOf<Vector2>(target, () => target.position, v => target.MovePosition(snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v), endValue, duration, ShortcutExtensions.Lerp);
        }
    }

    public static class ShortcutExtensionsTk2d
    {
        public static Tweener DOColor(this tk2dBaseSprite target, Color endValue, float duration)
        {
            return new TweenerOf<Color>(target, () => target.color, c => target.color = c, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOFade(this tk2dBaseSprite target, float endValue, float duration)
        {
            return new TweenerOf<float>(target, () => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration, DOTween.Lerp);
        }

        public static Tweener DOScale(this tk2dBaseSprite target, Vector3 endValue, float duration)
        {
            return new TweenerOf<Vector3>(target, () => target.scale, v => target.scale = v, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static Tweener DOFade(this tk2dTextMesh target, float endValue, float duration)
        {
            return new TweenerOf<float>(target, () => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue, duration, DOTween.Lerp);
        }
    }
}
