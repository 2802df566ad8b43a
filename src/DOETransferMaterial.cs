/*
 * While enabled, scrolls the renderer material's texture offset toward offset over duration,
 * looping with loopType. A loops value of -1 makes DOTween loop forever.
 */
using DOE;
using UnityEngine;
using DG.Tweening;


#pragma warning disable 0108



public class DOETransferMaterial : MonoBehaviour {
    [SerializeField]
    private Vector2 offset;
    [SerializeField]
    private Ease easeType;

    [SerializeField]
    private float duration = 3;

    [SerializeField]
    private AnimationCurve easeCurve = new AnimationCurve(
        new Keyframe(0, 0),
        new Keyframe(1, 1)
    );

    [SerializeField]
    private LoopType loopType = LoopType.Yoyo;
    [SerializeField]
    private int loops = -1;

    Renderer render;
    
     Tween tween {
        get {
            return tweenCache;
        }
        set {
            DOEAnimation.SetTween(ref tweenCache, value);
        }
    }
     Tween tweenCache;
    public Vector2 output;

    void OnEnable() {
        render = GetComponent<Renderer>();

        // In Unity, render.material gives this renderer its own material instance, so the shared
        // material is not animated.
        tween = render.material.DOOffset(offset, duration).SetLoops(loops, loopType);

        if (easeType == Ease.INTERNAL_Custom) tween.SetEase(easeCurve);
        else tween.SetEase(easeType);
    }

    void OnDisable() {
        // Goes through the setter so that DOEAnimation.SetTween receives null for the stored
        // tween.
        tween = null;
    }
}
