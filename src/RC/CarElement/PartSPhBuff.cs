/*
 * A buff part. On Start it registers its properties with RoverImpact.Boost and starts an endless
 * linear spin of its roller. Each buff action emits one gas particle.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;

namespace RC.CarElement
{
    public class PartSPhBuff : PartSpecialPhysics
    {
        private const int GAS_PARTICLE_EMIT = 1;
        [SerializeField]
        private PartSPrBuff partSPrBuff;
        private DG.Tweening.Tweener rotateAnimationCache;

        private DG.Tweening.Tweener rotateAnimation
        {
            get
            {
                return this.rotateAnimationCache;
            }
            set
            {
                // The previous tween is killed before it is replaced, so at most one rotation
                // tween runs per part. Kill(false) stops it without jumping to its end state.
                if (this.rotateAnimationCache != null)
                {
                    this.rotateAnimationCache.Kill(false);
                }
                this.rotateAnimationCache = value;
            }
        }

        protected override void Start()
        {
            base.Start();
            RoverImpact.Boost(this.partSPrBuff);
            this.startRotateAgain();
        }

        protected override void SpecialBuffAction()
        {
            this.partSPrBuff.GasParticle.Emit(1);
        }

        private void startRotateAgain()
        {
            // The roller turns to z = 180 over 10 seconds, looping 100 times. OnComplete then
            // calls this method again, so the spin continues for the object's lifetime.
            this.rotateAnimation = this.partSPrBuff.Roller.DORotate(new Vector3(0f, 0f, 180f), 10f, RotateMode.Fast).SetLoops<DG.Tweening.Tweener>(100, LoopType.Restart).SetEase<DG.Tweening.Tweener>(Ease.Linear).OnComplete<DG.Tweening.Tweener>(new TweenCallback(this.startRotateAgain));
        }
    }
}
