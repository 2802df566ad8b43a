/*
 * Drives a screen-sized overlay around scene changes through static methods callable from
 * anywhere. The overlay is made of a fade sprite, a vignette sprite, a spaceship sprite, a
 * progress bar and a box collider. Awake copies the serialized references into static caches, so
 * the static methods act on the most recently awoken instance. OnEnable sizes the overlay to the
 * screen, and Update keeps it on the camera position. SwitchToScene tweens the overlay opaque,
 * then loads the scene asynchronously while widening the progress bar. StartFadeInAnimation tweens
 * it clear and, when the fade sprite finishes, deactivates all overlay parts. CrossFadeActive is
 * set true at the start of either fade and false whenever the overlay is turned off.
 */
using DG.Tweening;
using RC;

using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSwitcher : MonoBehaviour
{
    #region unity editor fields

    [SerializeField]
    private tk2dSlicedSprite fadeSceneSlicedSprite;
    [SerializeField]
    private tk2dSlicedSprite fadeVinetteSceneSlicedSprite;
    [SerializeField]
    private tk2dSprite spaceship;
    [SerializeField]
    private tk2dSlicedSprite progressBar;
    [SerializeField]
    private BoxCollider fadeBoxCollider;
    [SerializeField]
    private Transform mainCameraPosition;

    #endregion

    #region const values
    
    //fade to fade + Vignette
    private const float timeOfAnumation = 0.35f;

    #endregion    

    #region private fields

    /// <summary>
    /// Transform cached in Awake and used on every Update.
    /// </summary>
    private Transform thisTransform;

    /// <summary>
    /// True before any fade has run.
    /// </summary>
    public static bool CrossFadeActive = true;

    /// <summary>
    /// Created once, on the first fade-in, and reused as the OnComplete callback of every later
    /// fade-in.
    /// </summary>
    private static TweenCallback _onCompleteTween;
    
    #endregion

    #region cache variables

    /// <summary>
    /// These statics are overwritten by each instance's Awake.
    /// </summary>
    private static tk2dSlicedSprite fadeSceneSlicedSpriteCache;
    private static tk2dSlicedSprite fadeVinetteSceneSlicedSpriteCache;
    private static tk2dSlicedSprite progressBarCache;
    private static tk2dSprite spaceshipCache;
    private static BoxCollider fadeBoxColliderCache;

    #endregion

    /// <summary>
    /// SwitchToScene passes the member name as the scene name, so each name must match a scene
    /// exactly.
    /// </summary>
    public enum Scene
    {
        MainLoader,
        Game,
        MenuNew
    }
    
    #region unity methods

    private void Awake()
    {
        // DOTween is initialised before any tween in this class is created.
        DOTween.Init();
        fadeSceneSlicedSpriteCache = fadeSceneSlicedSprite;
        fadeVinetteSceneSlicedSpriteCache = fadeVinetteSceneSlicedSprite;
        progressBarCache = progressBar;
        fadeBoxColliderCache = fadeBoxCollider;
        spaceshipCache = spaceship;
        thisTransform = transform;
        
        if (mainCameraPosition != null)
        {
            thisTransform.position = mainCameraPosition.position;
        }
    }

    private void OnEnable()
    {
        // The progress bar starts at zero width and keeps its height.
        progressBarCache.dimensions = new Vector2(0f, progressBarCache.dimensions.y);
        
        // The overlay is 10 units larger than the visible area. For example, width 1080 at zoom 2
        // gives ceil(540) + 10 = 550.
        var safeZoneGameScreenDimensions = new Vector2
        (
            Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor) + 10, 
            Mathf.Ceil(CameraConfig.ScreenHeight / CameraConfig.CameraZoomFactor) + 10
        );
        
        fadeSceneSlicedSprite.dimensions = safeZoneGameScreenDimensions;
        fadeVinetteSceneSlicedSprite.dimensions = safeZoneGameScreenDimensions;

        // Pixel sizes are converted to world units. For example, 1080 / (2 × 100) = 5.4 wide, with
        // a thin depth of 0.05.
        fadeBoxCollider.size = new Vector3
        (
            CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter), 
            CameraConfig.ScreenHeight / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter), 
            0.05f
        );
    }

    private void Update()
    {
        // The overlay follows the camera every frame.
        if (mainCameraPosition != null)
        {
            thisTransform.position = mainCameraPosition.position;
        }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Shows the overlay, tweening it opaque over 0.0875 s. It does not set CrossFadeActive and
    /// loads no scene.
    /// </summary>
    public static void TurnOnCrossFadeElement()
    {
        turnOnCollider();
        fadeVinetteSceneSlicedSpriteCache.color = ColorPresets.TRANSPARENT;
        spaceshipCache.DOColor(ColorPresets.NORMAL, 0.0875f).SetEase(Ease.OutCubic);
        fadeSceneSlicedSpriteCache.DOColor(ColorPresets.NORMAL, 0.0875f).SetEase(Ease.OutCubic);
    }

    /// <summary>
    /// Hides the overlay at once with no tweens. turnOffCollider also clears CrossFadeActive.
    /// </summary>
    public static void TurnOffCrossFadeElement()
    {
        turnOffCollider();
        fadeVinetteSceneSlicedSpriteCache.color = ColorPresets.TRANSPARENT;
        spaceshipCache.color = ColorPresets.TRANSPARENT;
        fadeSceneSlicedSpriteCache.color = ColorPresets.TRANSPARENT;
    }

    public static void StartFadeInAnimation()
    {
        fadeInAnum();
    }

    public static void SwitchToScene(Scene scene, MonoBehaviour instance)
    {
        // The enum member name becomes the scene name passed to LoadSceneAsync.
        fadeOutAnum(scene.ToString(), instance);
    }

    #endregion


    #region private methods

    private static void startLoadLevel(string sceneName, MonoBehaviour instance)
    {
        // The coroutine belongs to instance, so it only keeps running while that behaviour is
        // active.
        instance.StartCoroutine(loadLevel(sceneName));
    }
    
    private static void fadeInAnum()
    {
        // The vignette goes to half transparent, and the spaceship and fade sprite go clear over
        // 0.35 s. Only the fade sprite's completion turns the overlay off. Without that sprite,
        // the overlay stays active and CrossFadeActive stays true.
        CrossFadeActive = true;
        turnOnCollider();

        if (fadeVinetteSceneSlicedSpriteCache != null)
        {
            fadeVinetteSceneSlicedSpriteCache.DOColor(ColorPresets.TRANSPARENT_0_5, timeOfAnumation)
                .SetEase(Ease.OutCubic);
            
        }

        if (spaceshipCache != null)
        {
            spaceshipCache.DOColor(ColorPresets.TRANSPARENT, timeOfAnumation)
                .SetEase(Ease.OutCubic);
        }

        if (fadeSceneSlicedSpriteCache != null)
        {
            // A cached delegate avoids creating a new one on each fade-in.
            if (_onCompleteTween == null)
            {
                _onCompleteTween = turnOffCollider;
            }

            fadeSceneSlicedSpriteCache.DOColor(ColorPresets.TRANSPARENT, timeOfAnumation)
                .SetEase(Ease.OutCubic)
                .OnComplete(_onCompleteTween);
        }
    }

    private static void fadeOutAnum(string sceneName, MonoBehaviour instance)
    {
        // This is the reverse of fadeInAnum, over half the time (0.175 s). The fade sprite and
        // spaceship become opaque and the vignette clears. The scene load starts only from the
        // fade sprite's OnComplete, so without that sprite no scene is loaded.
        CrossFadeActive = true;
        turnOnCollider();

        if (fadeVinetteSceneSlicedSpriteCache != null)
        {   
           fadeVinetteSceneSlicedSpriteCache.DOColor(ColorPresets.TRANSPARENT, timeOfAnumation * 0.5f)
               .SetEase(Ease.OutCubic);
           
        }
        
        if (spaceshipCache != null)
        {   
            spaceshipCache.DOColor(ColorPresets.NORMAL, timeOfAnumation * 0.5f)
                .SetEase(Ease.OutCubic);
        }

        if (fadeSceneSlicedSpriteCache != null)
        {
            fadeSceneSlicedSpriteCache.DOColor(ColorPresets.NORMAL, timeOfAnumation * 0.5f)
                .SetEase(Ease.OutCubic)
                .OnComplete(() => { startLoadLevel(sceneName, instance); } );
        }
    }

    /// <summary>
    /// Deactivates every overlay object, not only the collider, and then clears CrossFadeActive.
    /// </summary>
    private static void turnOffCollider()
    {
        if (spaceshipCache != null)
        {
            spaceshipCache.gameObject.SetActive(false);
        }

        if (progressBarCache != null)
        {
            progressBarCache.gameObject.SetActive(false);
        }
        
        if (fadeSceneSlicedSpriteCache != null)
        {
            fadeSceneSlicedSpriteCache.gameObject.SetActive(false);
        }

        if (fadeVinetteSceneSlicedSpriteCache != null)
        {
            fadeVinetteSceneSlicedSpriteCache.gameObject.SetActive(false);
        }

        if (fadeBoxColliderCache != null)
        {
            fadeBoxColliderCache.enabled = false;
        }
        
        CrossFadeActive = false;
    }

    /// <summary>
    /// Activates everything turnOffCollider hides. It leaves CrossFadeActive to its callers.
    /// </summary>
    private static void turnOnCollider()
    {
        if (spaceshipCache != null)
        {
            spaceshipCache.gameObject.SetActive(true);
        }

        if (progressBarCache != null)
        {
            progressBarCache.gameObject.SetActive(true);
        }

        if (fadeSceneSlicedSpriteCache != null)
        {
            fadeSceneSlicedSpriteCache.gameObject.SetActive(true);
        }

        if (fadeVinetteSceneSlicedSpriteCache != null)
        {
            fadeVinetteSceneSlicedSpriteCache.gameObject.SetActive(true);
        }

        if (fadeBoxColliderCache != null)
        {
            fadeBoxColliderCache.enabled = true;
        }
    }
    
    private static System.Collections.IEnumerator loadLevel(string sceneName)
    {
        progressBarCache.gameObject.SetActive(true);
        var async = SceneManager.LoadSceneAsync(sceneName);
        // The bar width is screen width divided by zoom, multiplied by progress. For example, 1080
        // / 2 × 0.5 = 270. A null operation skips straight to the full-width bar.
        while (async != null && !async.isDone)
        {
            progressBarCache.dimensions = new Vector2(
                CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor * async.progress,
                progressBarCache.dimensions.y
            );
            yield return null;
        }

        // Once loading finishes, the bar is set to the full rounded screen width.
        progressBarCache.dimensions = new Vector2(
            Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor),
            progressBarCache.dimensions.y
        );
    }

    #endregion
}
