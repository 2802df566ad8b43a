/*
 * Runs the boot-to-menu transition: once the GameLoaderController reports all components loaded,
 * it updates launch counters, the starter-pack alarm and offer state, then loads either the first
 * race or the main menu asynchronously while stretching a progress bar. Start sizes the fade
 * sprites and the bar's full width from the screen size and camera zoom. The load-finished
 * subscription exists only between OnEnable and OnDisable.
 */
using RC.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RC
{
    public sealed class Loader : MonoBehaviour
    {
        [SerializeField]
        private GameLoaderController gameLoaderController;

        [SerializeField]
        private tk2dSlicedSprite fadeSlicedSprite;
        [SerializeField]
        private tk2dSlicedSprite crossFadeSlicedSprite;
        [SerializeField]
        private tk2dSlicedSprite progressBar;

        /// <summary>
        /// Full bar width in world units. Start replaces the 625 default; for example, a width of
        /// 1280 at zoom 2 gives 640.
        /// </summary>
        private float maxSizeBar = 625f;

        private void OnEnable()
        {
            gameLoaderController.AllComponentsWasLoaded += startLoadMenu;
            progressBar.gameObject.SetActive(false);
        }

        private void Start()
        {
            // The fade sprites cover the whole visible area plus a 10-unit margin so their edges
            // never show; for example, 1280x720 at zoom 2 gives 650x370.
            fadeSlicedSprite.dimensions = new Vector2(Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor) + 10f, Mathf.Ceil(CameraConfig.ScreenHeight / CameraConfig.CameraZoomFactor) + 10f);
            crossFadeSlicedSprite.dimensions = new Vector2(Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor) + 10f, Mathf.Ceil(CameraConfig.ScreenHeight / CameraConfig.CameraZoomFactor) + 10f);
            maxSizeBar = Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor);
        }

        private void OnDisable()
        {
            gameLoaderController.AllComponentsWasLoaded -= startLoadMenu;
        }

        private void startLoadMenu()
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Loader.startLoadMenu (4b7eb7-0)");
            CoreData.gameState = CoreData.GameState.mainMenu;

            // The coroutine runs only up to its first wait here, so the counter and offer updates
            // below finish before getFirstScene is read a second later.
            StartCoroutine(loadLevel());

            if (CoreData.MainData.CountOfStartingGame == 0)
            {
                GlobalTimeCounter.AddNewAlarm("starterPackAlarm", TimerPresets.Starter_pack_alarm_time, false);
                CoreData.MainData.FirstLaunchDate = DateTime.UtcNow;
            }

            // On later launches the starter-pack alarm is re-armed when the pack is still offered,
            // not yet completed and its alarm is no longer active.
            if (PlayerPrefs.GetInt("StarterPackAvailable", 1) == 1 && PlayerPrefs.GetInt("StarterPackComplete", 0) == 0 &&
                !GlobalTimeCounter.AlarmIsActive("starterPackAlarm"))
            {
                GlobalTimeCounter.AddNewAlarm("starterPackAlarm", TimerPresets.Starter_pack_alarm_time, false);
            }

            CoreData.MainData.CountOfStartingGame++;
            ExperiencyByContentConvertor.CalculateUserXP();
            PlayerPrefs.DeleteKey("BigfootOfferInCurrentSession");
            PlayerPrefs.DeleteKey("DailyChallengeOfferInCurrentSession");

            CoreDataSocial.BigFootOfferIterator++;
            // Wraps the offer cycle: 12 steps to 13, which becomes 3, so after its first pass the
            // iterator cycles through 3 to 12.
            if (CoreDataSocial.BigFootOfferIterator > 12)
            {
                CoreDataSocial.BigFootOfferIterator = 3;
            }

            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Loader.startLoadMenu (4b7eb7-1) : end");
        }

        private SceneSwitcher.Scene getFirstScene()
        {
            // A player with no finished races skips the menu and goes straight into a race, with
            // splashes suppressed.
            if (CoreData.MainData.TotalRaceCount == 0)
            {
                SplashManager.IsSplashShowingAllowed = false;
                CoreData.gameMode = CoreData.GameModes.Normal;
                RC2.RC2Utill.SetCurrentLevelByMissionId(19, null);
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("Loader.getFirstScene (9317f3) : return SceneSwitcher.Scene.Game");
                return SceneSwitcher.Scene.Game;
            }

            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Loader.getFirstScene (9317f3) : return SceneSwitcher.Scene.MenuNew");
            return SceneSwitcher.Scene.MenuNew;
        }

        private IEnumerator loadLevel()
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Loader.loadLevel (4d6e7-0)");
            yield return new WaitForSeconds(1f);

            progressBar.gameObject.SetActive(true);
            CoreData.gameState = CoreData.GameState.startLoadingMenu;
            AsyncOperation async = SceneManager.LoadSceneAsync((int)getFirstScene());

            // Bar width follows async.progress; for example, progress 0.5 with a full width of 640
            // gives 320. The line after the loop snaps it to full width.
            while (!async.isDone)
            {
                progressBar.dimensions = new Vector2(maxSizeBar * async.progress, progressBar.dimensions.y);
                yield return null;
            }
            
            progressBar.dimensions = new Vector2(maxSizeBar, progressBar.dimensions.y);

            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Loader.loadLevel (4d6e7-1) : end");
        }
    }
}
