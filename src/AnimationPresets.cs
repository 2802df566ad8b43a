/*
 * Scales, fades and slides objects in and out with DOTween. The instance presets use editable
 * curves, run on the single persistent instance, and kill any tween passed in before starting a
 * new one. They return the new tween so the caller can pass it back next time. The static
 * coroutines start a linear tween and then wait its duration, so a caller that yields on them
 * resumes when the motion ends.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class AnimationPresets : MonoBehaviour {
  public const string ScreenPlayAnimation = "ScreenPlayAnimation";

  [SerializeField]
  float pulseAnimAmplitude = 0.1f;
  [SerializeField]
  float pulseAnimDuration = 1;
  [Header("Pulse animation")]
  [SerializeField]
  AnimationCurve pulseAnimationCurve;

  [SerializeField]
  float hideAnimDuration = 0.3f;
  [Header("Hide animation")]
  [SerializeField]
  AnimationCurve hideAnimationCurve;

  [SerializeField]
  float showAnimDuration = 0.3f;
  [Header("Show animation")]
  [SerializeField]
  AnimationCurve showAnimationCurve;

  /// <summary>
  /// Scale resets to 1 on each start, so with amplitude 0.1 it grows to 1.1, then restarts from 1
  /// on every cycle, with no loop limit.
  /// </summary>
  public Tween Pulse(Transform transform, Tween tween = null, TweenCallback onComplete = null) {
    if (tween != null) {
      tween.Kill();
    }

    transform.transform.localScale = Vector3.one;
    return transform.transform.DOScale(1 + pulseAnimAmplitude, pulseAnimDuration)
      .SetEase(pulseAnimationCurve)
      .SetLoops(-1)
      .OnComplete(onComplete);
  }

  public Tween Hide(Transform transform, Tween tween = null, TweenCallback onComplete = null) {
    if (tween != null) {
      tween.Kill();
    }

    // The object is deactivated before the caller's callback runs, and its scale stays at 0 until
    // Show resets it.
    return transform.DOScale(0, hideAnimDuration)
      .SetEase(hideAnimationCurve)
      .OnComplete(() => {
        transform.gameObject.SetActive(false);
        if (onComplete != null) {
          onComplete();
        }
      });
  }

  public Tween Show(Transform transform, Tween tween = null, TweenCallback onComplete = null) {
    if (tween != null) {
      tween.Kill();
    }

    transform.gameObject.SetActive(true);
    // Starting from zero makes the object grow from nothing to full size, even if a Hide was cut
    // off partway.
    transform.localScale = Vector3.zero;
    return transform.DOScale(1, showAnimDuration)
      .SetEase(showAnimationCurve)
      .OnComplete(onComplete);
  }

  static AnimationPresets instanceCache = null;

  public static AnimationPresets Instance {
    get {
      return instanceCache;
    }
  }

  /// <summary>
  /// The first instance persists across scene loads and any later copy destroys itself, so Instance
  /// is null until one has woken.
  /// </summary>
  void Awake() {
    if (instanceCache != null) {
      Destroy(gameObject);
      return;
    }

    instanceCache = this;
    DontDestroyOnLoad(gameObject);
  }

  public static IEnumerator ShowWithZoom(Transform transform, float duration = 0.2f) {
    transform.gameObject.SetActive(true);
    // From() plays from scale 0 up to the object's current scale.
    transform.DOScale(0, duration)
      .SetEase(Ease.Linear)
      .From();
    yield return new WaitForSeconds(duration);
  }
  
  public static IEnumerator ShowWithFade(tk2dBaseSprite sprite, float duration = 0.2f) {
    sprite.gameObject.SetActive(true);
    sprite.DOFade(0, duration)
      .SetEase(Ease.Linear)
      .From();
    yield return new WaitForSeconds(duration);
  }
  
  public static IEnumerator ShowWithFade(tk2dTextMesh sprite, float duration = 0.2f) {
    sprite.gameObject.SetActive(true);
    sprite.DOFade(0, duration)
      .SetEase(Ease.Linear)
      .From();
    yield return new WaitForSeconds(duration);
  }
  
  public static IEnumerator ShowMoveX(Transform transform, float fromX, float duration = 0.2f) {
    transform.gameObject.SetActive(true);
    transform.DOLocalMoveX(fromX, duration)
      .SetEase(Ease.Linear)
      .From();
    yield return new WaitForSeconds(duration);
  }
  
  public static IEnumerator HideWithZoom(Transform transform, float duration = 0.2f) {
    Vector3 scaleCache = transform.localScale;
    transform.DOScale(0, duration)
      .SetEase(Ease.Linear);
    yield return new WaitForSeconds(duration);
    transform.gameObject.SetActive(false);
    // Restoring the saved scale after deactivation lets a later ShowWithZoom grow to the original
    // size instead of from 0 to 0.
    transform.localScale = scaleCache;
  }
}
