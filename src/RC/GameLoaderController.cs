/*
 * Drives the loader scene. In Awake it initializes the HockeyAppSDK asset, records privacy
 * acceptance, starts the log writer and the main-thread queue, and runs a one-time prefs
 * migration. OnEnable subscribes to config completion and calls OkPrivacyBtnClick, which starts a
 * coroutine that activates the game-system initializer and then the extension initializer on
 * separate frames. Two static flags track config completion and component activation.
 * AllComponentsWasLoaded is raised by whichever of the coroutine and the config handler finishes
 * last. After a cooldown, the coroutine raises it anyway if either flag is still false.
 */
using System;
using System.Collections;
using RC.SDK;
using RC.UI;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Контроллер gameLoader сцены
    /// </summary>
    public class GameLoaderController : MonoBehaviour
    {
        [SerializeField]
        private BaseSDK HockeyAppSDK;

        [SerializeField]
        private GameSystemInitializer gameSystemInitializer;
        [SerializeField]
        private ExtentionsInitializer extentionsInitializer;
        [SerializeField]
        private GameObject privacySplash;

        /// <summary>
        /// These static flags outlive scene reloads and are shared by the coroutine and the
        /// completion handler. Each side checks the other's flag to decide which one raises
        /// AllComponentsWasLoaded.
        /// </summary>
        public static bool LoadingConfigWasCompleteState;
        public static bool AllComponentsWasLoadedState;
        /// <summary>
        /// Number of seconds the coroutine waits before forcing the loaded event.
        /// </summary>
        public static readonly float COOLDOWN_LOADER_TIME = 10;

        private static bool LockLoadingGame;

        //event
        public Action AllComponentsWasLoaded = () => { };


        /// <summary>
        /// A per-instance guard, so the coroutine starts at most once per controller even if
        /// OkPrivacyBtnClick runs again.
        /// </summary>
        private bool componentWasLoaded = false;

        //------------------------------------------------
        private void Awake()
        {
            // A failing HockeyAppSDK init is logged by message only and does not stop the rest of
            // Awake.
            try
            {
                HockeyAppSDK.Init();
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            // The privacy flag is written as accepted before OnEnable reads it, so
            // OkPrivacyBtnClick proceeds on this path.
            PlayerPrefs.SetInt("PrivacyPolicy", Convert.ToInt32(true));

            RCDebug.StartLogWriter();

            MainThreadQueue.Init();

            // Runs once, while the "AndroidIntVer" key is absent: a nonzero last sync ID is reset
            // to 1 and the key is written, so later launches skip this block.
            if (!PlayerPrefs.HasKey("AndroidIntVer"))
            {
                if (CoreDataSync.service_lastSyncID != 0)
                    CoreDataSync.service_lastSyncID = 1;
                PlayerPrefs.SetInt("AndroidIntVer", 140000);
            }
        }

        //--------------------------------
        private void OnEnable()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoaderController.OnEnable (6ace42) : componentWasLoaded:" + componentWasLoaded);

            CoreDataConfigLoader.LoadingCompleted += loadingConfigWasCompleteAction;

            OkPrivacyBtnClick();
        }
        //--------------------------------
        private void OnDisable()
        {
            CoreDataConfigLoader.LoadingCompleted -= loadingConfigWasCompleteAction;
            if (SplashPrivacy.OKPolicyBtnClick != null)
            {
                SplashPrivacy.OKPolicyBtnClick -= OkPrivacyBtnClick;
            }
        }
        //--------------------------------
        private void OkPrivacyBtnClick()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoaderController.OkPrivacyBtnClick");

            if (Convert.ToBoolean(PlayerPrefs.GetInt("PrivacyPolicy", Convert.ToInt32(false))))
            {
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameLoaderController.OkPrivacyBtnClick componentWasLoaded:" + componentWasLoaded);

                LockLoadingGame = false;
                if (!componentWasLoaded)
                {
                    componentWasLoaded = true;
                    StartCoroutine("turnOnComponents");
                }
            }
        }
        //--------------------------------
        private IEnumerator turnOnComponents()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoaderController.turnOnComponents (18d825-0) : start");

            // Each yield null waits one frame. The game-system initializer activates one frame
            // after the start, the extension initializer on the next frame, and the state flag is
            // set one frame later.
            yield return null;

            gameSystemInitializer.gameObject.SetActive(true);

            yield return null;

            extentionsInitializer.gameObject.SetActive(true);

            yield return null;

            AllComponentsWasLoadedState = true;

            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoaderController.turnOnComponents (18d825-1) : LoadingConfigWasCompleteState:" + LoadingConfigWasCompleteState);

            // If the config completed first, the event is raised here. Otherwise
            // loadingConfigWasCompleteAction raises it when the config completes.
            if (LoadingConfigWasCompleteState)
            {
                AllComponentsWasLoaded();
            }

            yield return new WaitForSeconds(COOLDOWN_LOADER_TIME);
            
            if (SplashDevMenu.isLogDebugInfo)
                Debug.LogFormat("GameLoaderController.turnOnComponents (18d825-2) : LoadingConfigWasCompleteState:{0}, AllComponentsWasLoadedState:{1}", LoadingConfigWasCompleteState, AllComponentsWasLoadedState);

            // After the cooldown, if the config has still not completed, the flag is forced and
            // the event raised. For example, if the config never completes, the event fires 10
            // seconds after the components load. If both flags are already true, nothing happens.
            if (!LoadingConfigWasCompleteState || !AllComponentsWasLoadedState)
            {
                LoadingConfigWasCompleteState = true;
                AllComponentsWasLoaded();
            }

            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoaderController.turnOnComponents (18d825-3) : end");
        }
        //--------------------------------
        private void loadingConfigWasCompleteAction(bool configWasApply)
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoaderController.loadingConfigWasCompleteAction : configWasApply " + configWasApply);

            // Once the components are loaded, the event fires here only on the first config
            // completion. Before that, only the flag is recorded, and the coroutine raises the
            // event.
            if (AllComponentsWasLoadedState)
            {
                if (!LoadingConfigWasCompleteState)
                {
                    LoadingConfigWasCompleteState = true;
                    AllComponentsWasLoaded();
                }
            }
            else
            {
                LoadingConfigWasCompleteState = true;
            }
        }
    }//end of class GameLoaderController
}//end of namespace
