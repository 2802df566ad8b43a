/*
 * Plays the end-of-level pointer animation and then steps through the post-level splash screens.
 * Play activates and starts both animators. When the screen clip first completes, the handler
 * switches to the "ScreenPlayAnimation" clip and starts a coroutine. That coroutine stops the
 * control audio, waits 0.5 s, grants experience and begins opening splashes.
 */
using RC;
using RC.UI;
using System.Collections;
using UnityEngine;

public class PointerFinishAnimationController : MonoBehaviour
{
    [SerializeField] private tk2dSpriteAnimator screenAppSpriteAnimator;
    [SerializeField] private tk2dSpriteAnimator lightLampSpriteAnimator;

    private void OnEnable()
    {
        screenAppSpriteAnimator.AnimationCompleted += screenAppAnimationCompleteDelegate;
    }

    private void OnDisable()
    {
        screenAppSpriteAnimator.AnimationCompleted -= screenAppAnimationCompleteDelegate;
    }

    public void Play()
    {
        screenAppSpriteAnimator.gameObject.SetActive(true);
        lightLampSpriteAnimator.gameObject.SetActive(true);
        screenAppSpriteAnimator.Play();
        lightLampSpriteAnimator.Play();
    }

    private IEnumerator openSplashFinish()
    {
        RC.AudioManager.StopControlFxAudio();

        yield return new WaitForSeconds(0.5f);
        CoreData.gameMode.AddExperienceByLevel();
        tryOpenlSplashLevelUp();
    }

    /// <summary>
    /// Passes itself as the close callback of each level-up splash or trophy notification, so every
    /// pending one is shown in turn. Once neither can open, the level-ended splash is registered.
    /// </summary>
    private void tryOpenlSplashLevelUp()
    {
        var splashController = SplashController.Instance;
        SplashLevelUp splashLevelUp = splashController.splashLevelUp;

        TrophyActivityManager trophyActivityManager = TrophyActivityManager.Instance;
        if (splashLevelUp.CanOpenSplash() == true)
        {
            splashLevelUp.OnClose = tryOpenlSplashLevelUp;
            splashLevelUp.OpenSplash();
        }
        else if (trophyActivityManager.CanOpenNotification())
        {
            trophyActivityManager.OpenNotification(tryOpenlSplashLevelUp);
        }
        else
        {
            splashController.RegisterOpenedSplash(SplashController.SplashNames.SplashLevelEnded);
        } 
    }

    #region Events
    private void screenAppAnimationCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        // Unsubscribing here makes the handler run once per enable, so completions of the clip
        // started next do not restart the splash chain.
        screenAppSpriteAnimator.AnimationCompleted -= screenAppAnimationCompleteDelegate;
        screenAppSpriteAnimator.Play("ScreenPlayAnimation");
        StartCoroutine(openSplashFinish());
    }
    #endregion
}
