/*
 * Raises a bomb and then throws nearby physics bodies away from it. On enable, trElement rises by
 * endPositionOy and grows to scale 1.2, both over moveTime. When the rise completes, the bang
 * effect is shown and a coroutine starts. After a short wait, that coroutine hides the mesh and
 * pushes every rigidbody within radius 7 outward from the bomb.
 */
using RC.Fx;
using System.Collections;

using DG.Tweening;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    [SerializeField] Transform trElement;
    [SerializeField] MeshRenderer meshRenderer;
    [SerializeField] BangFX bangFx;
    [SerializeField] float moveTime = 1.0f;
    [SerializeField] float endPositionOy = 2.0f;

    Tweener moveAnimationCache;
    /// <summary>
    /// Assigning a new tween kills the running one first, so re-enabling restarts the rise instead
    /// of stacking two moves.
    /// </summary>
    Tweener moveAnimation
    {
        get { return moveAnimationCache; }
        set
        {
            if (moveAnimationCache != null)
                moveAnimationCache.Kill();
            moveAnimationCache = value;
        }
    }

    Tweener scaleAnimationCache;
    Tweener scaleAnimation
    {
        get { return scaleAnimationCache; }
        set
        {
            if (scaleAnimationCache != null)
                scaleAnimationCache.Kill();
            scaleAnimationCache = value;
        }
    }

    void OnEnable()
    {
        Vector3 endPos = trElement.position + new Vector3(0, endPositionOy, 0);
        moveAnimation = trElement.DOMove(endPos, this.moveTime, false).SetEase(Ease.Linear).OnComplete(activateBomb);
        scaleAnimation = trElement.DOScale(new Vector3(1.2f, 1.2f, 1.2f), this.moveTime).SetEase(Ease.Linear);
    }

    void activateBomb()
    {
        bangFx.Show(FxConfig.EffectType.Bomb, trElement.position);
        StartCoroutine(bombReaction());
    }

    IEnumerator bombReaction()
    {
        // The mesh stays visible for 0.2 s after the effect starts, and then the push is applied.
        yield return new WaitForSeconds(0.2f);
        meshRenderer.enabled = false;
        Collider[] colliders = Physics.OverlapSphere(trElement.position, 7);
        for (int i = 0; i < colliders.Length; i++)
        {
            // A collider exactly at the bomb's position normalizes to zero and gets no push.
            // Example: offset (3,4,0) becomes (0.6,0.8,0), and mass 2 gives force (5400,7200,0). A
            // body with several colliders in range is pushed once for each collider.
            Vector3 offset = colliders[i].transform.position - trElement.position;
            offset.Normalize();
            if (colliders[i].attachedRigidbody != null)
            {
                // Scaling by mass gives every body the same acceleration; the force is applied
                // in world axes.
                colliders[i].attachedRigidbody.AddForce(offset * colliders[i].attachedRigidbody.mass * 4500);
            }
        }

    }
}
