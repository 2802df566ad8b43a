/*
 * Slowly spins a glow sprite only while the object is on screen. Becoming visible starts a linear
 * 15-second rotation to 180° on z, repeated 100 times and then restarted from its own completion
 * callback. Becoming invisible kills the rotation.
 */
using UnityEngine;

using DG.Tweening;

public class GlowLoot : MonoBehaviour
{
    [SerializeField] protected tk2dSprite glow;

    Tweener rotateAnimationCache;
    /// <summary>
    /// Setting a new tween kills the previous one, so repeated visibility events leave at most one
    /// rotation running.
    /// </summary>
    Tweener rotateAnimation
    {
        get { return rotateAnimationCache; }
        set
        {
            if (rotateAnimationCache != null)
                rotateAnimationCache.Kill();
            rotateAnimationCache = value;
        }
    }

    Transform glowTransformCache;
    Transform glowTransform
    {
        get
        {
            if (glowTransformCache == null)
                glowTransformCache = glow.transform;
            return glowTransformCache;
        }
        set { glowTransformCache = value; }
    }
    
    void OnBecameVisible()
    {
        rotateAnimation = glowTransform.DORotate(new Vector3(0, 0, 180), 15, RotateMode.Fast).SetLoops(100, LoopType.Restart).SetEase(Ease.Linear).OnComplete(startRotateAgain);
    }

    void OnBecameInvisible()
    {
        if (rotateAnimation != null)
            rotateAnimation.Kill();
    }

    void startRotateAgain()
    {
        rotateAnimation = glowTransform.DORotate(new Vector3(0, 0, 180), 15, RotateMode.Fast).SetLoops(100, LoopType.Restart).SetEase(Ease.Linear).OnComplete(startRotateAgain);
    }
}
