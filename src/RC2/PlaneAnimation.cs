using System;
using DG.Tweening;
using UnityEngine;

namespace RC2
{
    /// <summary>
    /// Scale animations of a lockable plane or button: the press feedback, the idle pulse of a
    /// plane ready to be unlocked and the unlock itself, which raises OnComplete when it ends.
    /// </summary>
    public class PlaneAnimation : MonoBehaviour
    {
        public enum Status { LOCKED, READY_TO_BE_UNLOCKED, UNLOCKING, UNLOCKED }

        /// <summary>
        /// The animated object; this one when not set.
        /// </summary>
        [SerializeField] protected Transform target;
        [SerializeField] protected float pressScale = 0.95f;
        [SerializeField] protected float pressDuration = 0.1f;
        [SerializeField] protected float readyScale = 1.05f;
        [SerializeField] protected float readyDuration = 0.5f;
        [SerializeField] protected float unlockScale = 1.2f;
        [SerializeField] protected float unlockDuration = 0.6f;

        public Action OnComplete;

        private Tween tweenCache;
        private Vector3 baseScale;
        private bool hasBaseScale;

        protected Transform Target
        {
            get { return target != null ? target : transform; }
        }

        /// <summary>
        /// The scale at rest, taken before the first animation changes it.
        /// </summary>
        private Vector3 BaseScale
        {
            get
            {
                if (!hasBaseScale)
                {
                    baseScale = Target.localScale;
                    hasBaseScale = true;
                }
                return baseScale;
            }
        }

        /// <summary>
        /// Swells and shrinks back once, then raises OnComplete.
        /// </summary>
        public void Unlock()
        {
            Vector3 scale = BaseScale;
            Sequence unlock = DOTween.Sequence()
                .Append(Target.DOScale(scale * unlockScale, unlockDuration * 0.5f))
                .Append(Target.DOScale(scale, unlockDuration * 0.5f));
            unlock.OnComplete(onUnlockComplete);
            play(unlock);
        }

        /// <summary>
        /// Pulses until Reset or another animation replaces it.
        /// </summary>
        public void ReadySync()
        {
            Target.localScale = BaseScale;
            play(Target.DOScale(BaseScale * readyScale, readyDuration).SetLoops(-1, LoopType.Yoyo));
        }

        /// <summary>
        /// Stops any animation without finishing it (an interrupted unlock raises no OnComplete)
        /// and puts the scale back.
        /// </summary>
        public void Reset()
        {
            play(null);
            Target.localScale = BaseScale;
        }

        public void Down()
        {
            play(Target.DOScale(BaseScale * pressScale, pressDuration));
        }

        public void Up()
        {
            play(Target.DOScale(BaseScale, pressDuration));
        }

        private void play(Tween tween)
        {
            DOEAnimation.SetTween(ref tweenCache, tween);
        }

        private void onUnlockComplete()
        {
            tweenCache = null;
            if (OnComplete != null)
                OnComplete();
        }

        protected virtual void OnDestroy()
        {
            play(null);
        }
    }
}
