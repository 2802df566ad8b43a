/*
 * Boots the game when enabled. It loads asset content, sets the frame rate and the invariant
 * culture, loads saved data, starts a config load and handles received notifications. It then
 * listens for application activity changes and for config loading start and completion. An
 * activity state of 0 resets the notification guard and refreshes local notifications. Any other
 * state re-checks notifications and, if a config was loaded earlier and the "CanLoadedNewConfig"
 * alarm is not active, starts a config reload. Only that self-started reload opens the update
 * splash, and it reloads the Splash scene if the new config was applied.
 */
using UnityEngine;
using RC.SDK;
using RC.UI;
using RC.Level;
using UnityEngine.SceneManagement;

namespace RC
{
    /// <summary>
    /// Контроллер логики GameLoader
    /// </summary>
    public class GameLoader : MonoBehaviour
    {
        /// <summary>
        /// Guards initNotificationAction so received notifications are handled once per activation.
        /// It is set on the first call and cleared when the activity state is 0.
        /// </summary>
        private bool alreadyLoaded = false;     //notification load

        /// <summary>
        /// True only while a config reload started by onApplicationActive is running. It makes the
        /// splash and scene-reload handlers react to that load and not to the first load started in
        /// OnEnable.
        /// </summary>
        private bool startLoadConfigFromThisScript;

        //--------------------------------
        private void OnEnable()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoader.OnEnable.");

            // On each enable the steps run in a fixed order: asset content, frame rate, culture,
            // saved data, config load, then notifications. Subscriptions are added last.
            loadAssetContent();

            setTargetFrameRate();
            setCurrentCulture();
            
            loadDataFromPrefs();

            // This first load runs with startLoadConfigFromThisScript false. Even if its events
            // reach the handlers subscribed below, they neither open the splash nor reload the
            // scene.
            CoreDataConfigLoader.LoadParametrs();
            initNotificationAction();

            //ApplicationFocus
            GlobalTimeCounter.OnApplicationActive += onApplicationActive;            
            CoreDataConfigLoader.LoadingStarted += loadingConfigWasStartedAction;
            CoreDataConfigLoader.LoadingCompleted += loadingConfigWasCompleteAction;
        }
        //--------------------------------
        private void OnDisable()
        {
            // Removes the same three handlers added in OnEnable, so a disabled loader no longer
            // receives the static events.
            GlobalTimeCounter.OnApplicationActive -= onApplicationActive;
            CoreDataConfigLoader.LoadingStarted -= loadingConfigWasStartedAction;
            CoreDataConfigLoader.LoadingCompleted -= loadingConfigWasCompleteAction;
        }
        //--------------------------------
        private void onApplicationActive(int activeState)
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoader.onApplicationActive : " + activeState);
            // State 0 clears the guard so the next non-zero state reads received notifications
            // again. It also clears and reschedules local notifications. Every other value is
            // handled as activation below.
            if (activeState == 0)
            {
                alreadyLoaded = false;
                NotificationManager.ClearReceivedLocalNotifications();
                NotificationManager.UpdateLocalNotifications();
                return ;
            }


            initNotificationAction();

            // A reload is attempted only after an earlier config load has completed.
            // SetConfigNotLoaded clears that state before the new load, and the local flag routes
            // the start and completion events to the splash logic.
            if (CoreDataConfigLoader.ConfigWasLoaded)
            {//Одноразовая загрузка конфига 
                // While this alarm is active the reload is skipped and nothing is logged.
                if (!GlobalTimeCounter.AlarmIsActive("CanLoadedNewConfig"))
                {
                    CoreDataConfigLoader.SetConfigNotLoaded();
                    startLoadConfigFromThisScript = true;                    
                    CoreDataConfigLoader.LoadParametrs();
                }
            }
            else
            {
                // Reached whenever ConfigWasLoaded is false, including while the first load is
                // still in progress.
                Debug.LogWarning("GameLoader.onApplicationActive : Config not started loading; prev ConfigWasLoaded: " + CoreDataConfigLoader.ConfigWasLoaded);
            }
        }
        //--------------------------------
        private void loadingConfigWasStartedAction()
        {
            // The splash opens only for loads started by onApplicationActive, and only when a
            // SplashController exists.
            if (startLoadConfigFromThisScript && SplashController.Instance != null)
            {
                SplashController.Instance.splashUpdateScreen.OpenSplash();
            }
        }
        //--------------------------------
        private void loadingConfigWasCompleteAction(bool configWasApply)
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoader.loadingConfigWasCompleteAction : configWasApply " + configWasApply);
            // The flag is cleared first so later completions of other loads are ignored. The
            // splash closes whether or not the config applied, and only an applied config reloads
            // the Splash scene.
            if (startLoadConfigFromThisScript)
            {
                startLoadConfigFromThisScript = false;

                if (SplashController.Instance != null)
                {
                    SplashController.Instance.splashUpdateScreen.CloseSplash();
                }

                if (configWasApply)
                {
                    SceneManager.LoadScene((int)SceneArrangement.Splash);
                }

            }
        }

        //--------------------------------
        private void loadAssetContent()
        {
            //Загрузка ассетов
            CoreDataLoader.LoadContentFromAsset();
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoader.loadAssetContent : loadAssetContent complete.");
        }
        //--------------------------------
        private void setTargetFrameRate()
        {
            // Uses 60 fps when the option reports forced frame rate support, otherwise 30.
            if (CoreDataOptions.ForceFrameRateSupported)
            {
                Application.targetFrameRate = 60;
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameLoader.setTargetFrameRate: targetFrameRate was changed to 60fps");
            }
            else
            {
                Application.targetFrameRate = 30;
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameLoader.setTargetFrameRate: targetFrameRate was changed to 30fps");
            }
        }
        //--------------------------------
        private void setCurrentCulture()
        {

            // With the invariant culture on this thread, number and date formatting and parsing do
            // not depend on the device locale. For example, "1.5" parses with a dot as the decimal
            // separator everywhere.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoader.setCurrentCulture: CurrentCulture was changed.");
        }
        //--------------------------------
        private void loadDataFromPrefs()
        {
            //Загрузка настроек
            CoreDataLoader.LoadAllData();

            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoader.loadDataFromPrefs : loadAllData complete.");
        }
        //--------------------------------

        private void initNotificationAction()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoader.initNotificationAction : start");
            // Later calls in the same activation return at once, even if the first call left early
            // because the game was not in the main menu.
            if (alreadyLoaded)
            {
                return;
            }
            alreadyLoaded = true;

            // Notifications are only acted on from the main menu. The guard is already set, so
            // they are not retried until an activity state of 0 resets it.
            if (CoreData.gameState != CoreData.GameState.mainMenu)
                return;

            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoader.initNotificationAction : initNotificationAction active; Load notifications");
            string[] notifiactionID = NotificationManager.GetAllReceivedNotifiactionID();
            //------------------------------
            Analytics.Instance.LogEventNotification(notifiactionID);
            //------------------------------
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoader.initNotificationAction : initNotificationAction receivedNotifID count: " + notifiactionID.Length);
            foreach (string notifId in notifiactionID)
            {
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameLoader.initNotificationAction : initNotificationAction notifID <" + notifId + "> PrefsPresets.DailyLives: MoonAttempts");
                // Empty IDs are skipped and the scan moves on to the next ID.
                if (notifId.Length <= 0 || notifId.Equals(string.Empty))
                {
                    if (SplashDevMenu.isLogDebugInfo)
                        Debug.Log("GameLoader.initNotificationAction : notification: <" + notifId + "> is empty");
                    continue;
                }
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameLoader.initNotificationAction : notification: <" + notifId + "> not empty");

                // The first ID that matches either keyword decides the outcome and returns. A
                // daily challenge notification starts a random daily challenge unless its timer is
                // active, and clears received notifications in both cases.
                if (notifId.Contains("DailyChallengeTimer"))
                {
                    if (SplashDevMenu.isLogDebugInfo)
                        Debug.Log("GameLoader.initNotificationAction : initNotificationAction is valid");
                    if (!GameModeDailyChallenges.Timer.IsActive)
                    {
                        CoreData.gameMode = CoreData.GameModes.DailyChallenges;
                        (CoreData.gameMode as GameModeDailyChallenges).ChallengeId = ChallengeData.GetNextRandomDailyChallenge;
                        // CurrentLevel is given a fresh LevelParam with level 1 and zeroed
                        // records. Its fields are filled after the assignment; this works because
                        // CoreData holds the same object.
                        SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);

                        //задаем параметры для LevelController'a
                        LevelParam curLevelParam = new LevelParam();
                        CoreData.CurrentLevel = curLevelParam;
                        curLevelParam.levelID = 1;
                        curLevelParam.recordMileage = 0;
                        curLevelParam.recordFlightTime = 0;
                        curLevelParam.userLevel = 0;
                    }

                    NotificationManager.ClearReceivedLocalNotifications();
                    return;
                }else if (notifId.Contains("GameSpecialEvent"))
                {
                    if (SplashDevMenu.isLogDebugInfo)
                        Debug.Log("GameLoader.initNotificationAction : initNotificationAction of GameSpecialEvent is valid");
                    SceneManager.LoadScene((int)SceneArrangement.Splash);
                    return;
                }

            }
            // Reached when no ID matched either keyword, or when there were no IDs.
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameLoader.initNotificationAction : end");
        }
    }//end of class GameLoader

}//end of namespace
