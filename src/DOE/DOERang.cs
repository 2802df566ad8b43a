/*
 * Tween creators that build one DOTween animation on a MonoBehaviour's transform or tk2d sprite.
 * They cover rotation, fade and scale, either toward a fixed value or toward a value drawn at
 * random from a range. The abstract bases DOERangFloat and DOEFloat add their own values in
 * Translate after the base creator's data. Each concrete class reports its kind through Type and
 * builds its tween in createTween. Range values are sampled inside createTween, so every tween
 * built gets a fresh random target.
 */
using DG.Tweening;
using RC2;
using System;
using UnityEngine;

namespace DOE
{
    [Serializable]
    public class DOERangRotate : DOERangVector
    {
        public DOERangRotate() { }

        public override DOETweenCreatorTypes Type
        {
            get
            {
                return DOETweenCreatorTypes.RandRotate;
            }
        }

        protected override Tween createTween(MonoBehaviour obj)
        {
            // FastBeyond360 lets the tween turn through the whole angle difference, so a random
            // target beyond 360 degrees gives extra turns instead of the shortest path.
            return obj.transform.DORotate(RC2Utill.GetRandomVector3(from, to), Duration, RotateMode.FastBeyond360);
        }
    }

    [Serializable]
    public class DOERangLocalRotate : DOERangVector
    {
        public DOERangLocalRotate() { }

        public override DOETweenCreatorTypes Type
        {
            get
            {
                return DOETweenCreatorTypes.RandLocalRotate;
            }
        }

        protected override Tween createTween(MonoBehaviour obj)
        {
            return obj.transform.DOLocalRotate(RC2Utill.GetRandomVector3(from, to), Duration, RotateMode.FastBeyond360);
        }
    }

    [Serializable]
    public abstract class DOERangFloat : DOETweenCreator
    {
        protected float from, to;

        protected DOERangFloat() { }

        public override void Translate(DOEDataProcessor p)
        {
            base.Translate(p);
            // base.Translate runs first so the inherited creator data keeps its place ahead of the
            // range, which is passed by ref as a from/to pair under the key "Rang".
            p.RangFloat("Rang", ref from, ref to);
        }
    }

    [Serializable]
    public class DOERangFade : DOERangFloat
    {
        public DOERangFade() { }
        public override DOETweenCreatorTypes Type
        {
            get
            {
                return DOETweenCreatorTypes.RandFade;
            }
        }

        protected override Tween createTween(MonoBehaviour obj)
        {
            // Needs a tk2dBaseSprite on the same object; the alpha is drawn between from and to,
            // both ends included.
            var sprite = obj.GetComponent<tk2dBaseSprite>();
            return sprite.DOFade(UnityEngine.Random.Range(from, to), Duration);
        }
    }

    [Serializable]
    public class DOERangScale : DOERangFloat
    {
        public DOERangScale() { }
        public override DOETweenCreatorTypes Type
        {
            get
            {
                return DOETweenCreatorTypes.RandScale;
            }
        }

        protected override Tween createTween(MonoBehaviour obj)
        {
            // One random float scales all three axes alike, so a range of 0.8 to 1.2 might give
            // (1.05, 1.05, 1.05).
            return obj.transform.DOScale(
                UnityEngine.Random.Range(from, to),
                Duration);
        }
    }

    [Serializable]
    public abstract class DOEFloat : DOETweenCreator
    {
        protected float value;

        protected DOEFloat() { }

        public override void Translate(DOEDataProcessor p)
        {
            base.Translate(p);
            // Uses the same "Rang" key as the range creators, but stores a single value.
            p.Float("Rang", ref value);
        }
    }

    [Serializable]
    public class DOEFade : DOEFloat
    {
        public DOEFade() { }
        public override DOETweenCreatorTypes Type
        {
            get
            {
                return DOETweenCreatorTypes.Fade;
            }
        }

        protected override Tween createTween(MonoBehaviour obj)
        {
            var sprite = obj.GetComponent<tk2dBaseSprite>();
            return sprite.DOFade(value, Duration);
        }
    }

    [Serializable]
    public class DOEScale : DOEFloat
    {
        public DOEScale() { }
        public override DOETweenCreatorTypes Type
        {
            get
            {
                return DOETweenCreatorTypes.Scale;
            }
        }

        protected override Tween createTween(MonoBehaviour obj)
        {
            return obj.transform.DOScale(value, Duration);
        }
    }
}
