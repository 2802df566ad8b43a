using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RC.Fx;
using UnityEngine;

/// <summary>
/// Comic-book bang: a word bubble picked at random for the effect type pops up at the given
/// place, holds a moment and disappears.
/// </summary>
public class BangFX : MonoBehaviour
{
    private const int PARTICLE_EMIT = 20;

    [SerializeField] private tk2dSprite bubble;
    [SerializeField] private ParticleSystem particles;
    [SerializeField] private float showTime = 0.6f;

    private Tweener scaleAnimationCache;

    /// <summary>
    /// A new bang kills the previous pop-up animation.
    /// </summary>
    private Tweener scaleAnimation
    {
        set
        {
            if (scaleAnimationCache != null)
                scaleAnimationCache.Kill();
            scaleAnimationCache = value;
        }
    }

    public void Show(FxConfig.EffectType type, Vector3 position)
    {
        transform.position = position;
        gameObject.SetActive(true);

        List<FxConfig.EffectsBooble> choices;
        if (bubble != null && FxConfig.VisualEffect.TryGetValue(type, out choices) && choices.Count > 0)
        {
            bubble.SetSprite((int)choices[Random.Range(0, choices.Count)]);
            bubble.gameObject.SetActive(true);
            bubble.transform.localScale = Vector3.zero;
            scaleAnimation = bubble.transform.DOScale(Vector3.one, showTime / 3f).SetEase(Ease.InOutBack);
        }

        if (particles != null)
            particles.Emit(PARTICLE_EMIT);

        StopAllCoroutines();
        StartCoroutine(hideAfterShow());
    }

    private IEnumerator hideAfterShow()
    {
        yield return new WaitForSeconds(showTime);
        if (bubble != null)
            bubble.gameObject.SetActive(false);
    }
}
