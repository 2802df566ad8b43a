/*
 * Runs the rover build area and the race flow of one scene. It wires the buttons, currency,
 * altitude and mileage events to handlers, and turns each CoreData game-state change into a
 * per-state handler. That handler calls into CoreData.gameMode and sets car-control visibility,
 * multi-touch, screen sleep and video recording. Some handlers set gameState again themselves,
 * such as startGame moving on to gameRuning, so the dispatcher runs again on a later frame.
 * Pilot-down, empty fuel, time-over and critical altitude each start a delayed coroutine. That
 * coroutine shows level-up and trophy popups one at a time before the level-end splash. Event
 * subscriptions are added in OnEnable and removed in OnDisable, while Start builds the yes/no box
 * and picks the startup splash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RC;
using RC.DataItem;
using RC.UI;
using UnityEngine;
using RC.Currency;
using RC.SDK;

/// <summary>
/// Scene singleton for the build area and the race, reached through the static Instance property.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Both delegates start as empty lambdas, so invoking them (GameIsRunning in
    /// gameStateStartGame, ClearConstructorZone in clearConstructorZone) does not throw when
    /// nothing has subscribed.
    /// </summary>
    public static System.Action GameIsRunning = () => { };
    public static System.Action ClearConstructorZone = () => { };
    /// <summary>
    /// In this class the flag is only ever set to false: on return to the game and when
    /// showLevelEnd finishes or bails out.
    /// </summary>
    public static bool needActiveSplashEnd = false;

    [SerializeField] private GameObject LevelManager;
    [SerializeField] private GameObject LevelManagerUIElement;
    [SerializeField] private GameObject MainCamera;
    [SerializeField] private GameObject BackgroundCamera;
    [SerializeField] private GameObject UICarControls;
    [SerializeField] private GameObject CarContainer;
    [SerializeField] private GameObject CarContainerSavedCopy;
    [SerializeField] private GameObject messageBoxObj;

    [Header("Dev")]
    [SerializeField] private SimpleBtn btnDvelopMenu;
    [SerializeField] private tk2dTextMesh versionText;

    [Header("Buttons")]
    [SerializeField] public SimpleBtn BtnPlay;
    [SerializeField] public SimpleBtn BtnMainMenu;
    [SerializeField] public SimpleBtn BtnReset;
    [SerializeField] public SimpleBtn BtnClear;
    [SerializeField] public SimpleBtn BtnGarage;
    [SerializeField] public SimpleBtn BtnShare;
    [SerializeField] public SimpleBtn BtnPause;
    [SerializeField] public SimpleBtn btnShop;
    [SerializeField] public SimpleBtn btnWatchDailyReplays;
    [SerializeField] public BtnSpecialEventTimer btnSpecialEventTimer;
    [SerializeField] public BtnGameEventTimer btnGameEventTimer;

    [SerializeField] public tk2dTextMesh ShopAvalibleFlag;

    [SerializeField] public ShadowTextMesh OdometrMesh;
    [SerializeField] public NewLevelBooble newLevelBooble;
    [SerializeField] public tk2dSprite criticalAltitudeBooble;
    [SerializeField] public MessageBooble messageBooble;

    [SerializeField] public RateMe rateMeSplash;
    [SerializeField] public RoverDataModel roverDataModel;
    [SerializeField] public BuildAreaUIView buildAreaUIView;
    [SerializeField] public PartManager partManager;

    [Header("For share video")] [SerializeField]
    private Camera cameraPlanet;

    [SerializeField] private Camera cameraBG;

    /// <summary>
    /// Assigned from CarContainer in Start, so it is null for any code that reads it before this
    /// controller's Start has run.
    /// </summary>
    public static Transform carContainerTransform;

    private static GameController _instance;

    /// <summary>
    /// Lazy lookup: the first access searches the scene with FindObjectOfType and caches the
    /// result. If none is found, the field stays null and the next access searches again.
    /// </summary>
    public static GameController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameController>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Seconds of out-of-range altitude allowed before the game switches to the criticalAltitude
    /// state.
    /// </summary>
    private float maxAltitudeTime = 2f;
    /// <summary>
    /// Record mileage taken in Start and passed by ref to the game mode on each mileage change, so
    /// the mode can compare against it and update it.
    /// </summary>
    public float oldRecordMileage;
    public YesNoMessageBox yesNoMessageBox;

    private Tweener criticalAltitudeTweenerCache;

    /// <summary>
    /// Assigning a new tween kills the stored one first (Kill(false), so it does not jump to its
    /// end). This keeps at most one blink tween alive; the two properties below follow the same
    /// pattern.
    /// </summary>
    private Tweener criticalAltitudeTweener
    {
        get { return criticalAltitudeTweenerCache; }
        set
        {
            if (criticalAltitudeTweenerCache != null) criticalAltitudeTweenerCache.Kill(false);
            criticalAltitudeTweenerCache = value;
        }
    }

    private Tweener uiCarControlsTweenerCache;

    private Tweener uiCarControlsTweener
    {
        get { return uiCarControlsTweenerCache; }
        set
        {
            if (uiCarControlsTweenerCache != null) uiCarControlsTweenerCache.Kill(false);
            uiCarControlsTweenerCache = value;
        }
    }

    private Tweener additionalUITweenerCache;

    private Tweener additionalUITweener
    {
        get { return additionalUITweenerCache; }
        set
        {
            if (additionalUITweenerCache != null) additionalUITweenerCache.Kill(false);
            additionalUITweenerCache = value;
        }
    }

    private Coroutine levelEndCoroutineCache;

    /// <summary>
    /// Write-only. Assigning stops the coroutine stored before, so a second level-end trigger
    /// cancels a pending one. For example, pilotDown and then fuelEmpty within 3 s leave only the
    /// fuelEmpty coroutine running.
    /// </summary>
    private Coroutine levelEndCoroutine
    {
        set
        {
            if (levelEndCoroutineCache != null)
            {
                StopCoroutine(levelEndCoroutineCache);
            }

            levelEndCoroutineCache = value;
        }
    }

    /// <summary>
    /// Seconds accumulated while altitude stays out of range; reset when the limit is hit or
    /// altitude returns to range.
    /// </summary>
    private float altitudeTimer = 0;

    /// <summary>
    /// Opens the rate-me splash and the message box object first, then initialises DOTween. The
    /// shop, main-menu and pause buttons are shifted by the device offset and the play button by
    /// its negative.
    /// </summary>
    void Awake()
    {
        instanceNeededGUIObjects();

        DOTween.Init();

        btnShop.transform.localPosition += CameraConfig.GetDeviceOffset;
        BtnMainMenu.transform.localPosition += CameraConfig.GetDeviceOffset;
        BtnPause.transform.localPosition += CameraConfig.GetDeviceOffset;
        BtnPlay.transform.localPosition -= CameraConfig.GetDeviceOffset;
    }

    /// <summary>
    /// Every subscription made here has a matching removal in OnDisable.
    /// </summary>
    void OnEnable()
    {
        BtnPlay.OnButtonClick += playBtnClick;
        BtnClear.OnButtonClick += clearAllBtnClick;
        BtnGarage.OnButtonClick += garageBtnClick;
        BtnPause.OnButtonClick += pauseBtnClick;
        BtnMainMenu.OnButtonClick += mainMenuBtnClick;
        btnShop.OnButtonClick += shopCategoriesBtnClick;
        btnWatchDailyReplays.OnButtonClick += btnVatchDailyReplaysClick;

        // The version text and the dev-menu button are hidden on every enable.
        versionText.gameObject.SetActive(false);
        btnDvelopMenu.gameObject.SetActive(false);

        CoreData.GameStateChanged += gameSateChangeAction;
        CarBlackBox.altitudeWasChanged += altitudeChangingAction;
        CurrencyManager.GetCurrency(CurrencyType.COINS).onBalanceChange += currencyChangedAction;
        CurrencyManager.GetCurrency(CurrencyType.CRYSTALS).onBalanceChange += currencyChangedAction;
        CoreData.CurrentLevel.mileageWasChanged += mileageChangedAction;

        GlobalTimeCounter.OnApplicationActive += onApplicationPause;

        TutorialMenuSplash.TutorialSplashClosedByClick += tutorialSplashCloseReaction;
    }

    void Start()
    {
        // The yes/no box confirms clearing the build zone; its Yes handler is removed in
        // OnDisable.
        yesNoMessageBox = YesNoMessageBox.Instantiate(new Vector3(0, 1, -21), null);
        yesNoMessageBox.onYesButtonClick += clearConstructorZone;

        yesNoMessageBox.transform.position = new Vector3(0, 1, -21);

        GameController.carContainerTransform = CarContainer.transform;

        // The scene always opens in the builder menu, with car controls hidden and the level UI
        // shown.
        CoreData.gameState = CoreData.GameState.roverBuilderMenu;
        UICarControls.SetActive(false);
        LevelManagerUIElement.SetActive(true);

        setElementPositions();

        enableSpecialEventTimerButton();
        enableGameEventButton();

        // Only the first matching branch runs. The tutorial branch needs at least one race,
        // tutorial mode and tutorial_1 not yet shown, and it may queue tutorial_2 ahead of
        // tutorial_1. PlayerPrefs keys make the tutorial and info splashes one-time. Rate-me has
        // no key and is limited by how often it has been closed.
        if (CoreData.MainData.TotalRaceCount >= 1 && CoreData.gameMode.TutorialEnable
            && !PlayerPrefs.HasKey("splashTutorial_1"))
        {
            if (!PlayerPrefs.HasKey("splashTutorial_2"))
            {
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashTutorial_2);
                PlayerPrefs.SetInt("splashTutorial_2", 1);
            }

            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashTutorial_1);
            PlayerPrefs.SetInt("splashTutorial_1", 1);
        }
        else if (CoreData.MainData.TotalRaceCount >= CoreData.HELPSHIFT_INFO_COUNT
        && !PlayerPrefs.HasKey("splashHelpshiftInfo"))
        {
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashHelpshiftInfo);
            PlayerPrefs.SetInt("splashHelpshiftInfo", 1);
        }
        else if (CoreData.MainData.CountOfRacing >= CoreData.RATE_ME_COUNT
        && CoreData.MainData.CountOfClosingRateMeSplash < CoreData.RATE_ME_CLOSING_LIMIT)
        {
            rateMeSplash.showRateMeBox();
        }

        // The shop "!" flag is computed once at startup; currency changes recompute it later.
        StartCoroutine(calculateMaxShopPurchase());

        oldRecordMileage = CoreData.CurrentLevel.recordMileage;
    }

    /// <summary>
    /// Polled every frame; on Android, Unity reports the back button as KeyCode.Escape.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            androidEscapeButtonClick();
        }

        if (Input.GetKeyDown(KeyCode.Menu))
        {
            androidMenuButtonClick();
        }
    }

    void OnDisable()
    {
        BtnPlay.OnButtonClick -= playBtnClick;
        BtnClear.OnButtonClick -= clearAllBtnClick;
        BtnGarage.OnButtonClick -= garageBtnClick;
        BtnPause.OnButtonClick -= pauseBtnClick;
        BtnMainMenu.OnButtonClick -= mainMenuBtnClick;
        btnShop.OnButtonClick -= shopCategoriesBtnClick;
        btnWatchDailyReplays.OnButtonClick -= btnVatchDailyReplaysClick;

        CoreData.GameStateChanged -= gameSateChangeAction;
        CarBlackBox.altitudeWasChanged -= altitudeChangingAction;
        CurrencyManager.GetCurrency(CurrencyType.COINS).onBalanceChange -= currencyChangedAction;
        CurrencyManager.GetCurrency(CurrencyType.CRYSTALS).onBalanceChange -= currencyChangedAction;
        CoreData.CurrentLevel.mileageWasChanged -= mileageChangedAction;

        // Also removes the Yes handler that Start added.
        yesNoMessageBox.onYesButtonClick -= clearConstructorZone;

        GlobalTimeCounter.OnApplicationActive -= onApplicationPause;

        TutorialMenuSplash.TutorialSplashClosedByClick -= tutorialSplashCloseReaction;
    }

    /// <summary>
    /// The stopwatch is saved before it is deleted, so the save still sees its value.
    /// </summary>
    void OnApplicationQuit()
    {
        CoreDataSaver.SaveGameStopwatch();
        GlobalTimeCounter.DeleteStopwatch("GameStopwatch");
    }

    private void instanceNeededGUIObjects()
    {
        if (rateMeSplash != null)
        {
            rateMeSplash.OpenSplash();
        }

        if (messageBoxObj != null)
        {
            messageBoxObj.SetActive(true);
        }
    }

    /// <summary>
    /// Moves LevelManager to the main camera's height, keeping its x and z.
    /// </summary>
    private void setElementPositions()
    {
        LevelManager.transform.position = new Vector3(
            LevelManager.transform.position.x, MainCamera.transform.position.y, LevelManager.transform.position.z);
    }

    #region Event methods

    /// <summary>
    /// Only closing the second tutorial splash triggers a forced sync.
    /// </summary>
    private void tutorialSplashCloseReaction(SplashController.SplashNames splashName)
    {
        if (splashName == SplashController.SplashNames.SplashTutorial_2)
        {
            SyncManager.StartForceSync();
        }
    }

    /// <summary>
    /// A state of 0 pauses the game (subject to setGameOnPause's checks) and writes PlayerPrefs to
    /// disk. Any other value re-evaluates the game-event timer button.
    /// </summary>
    private void onApplicationPause(int state)
    {
        if (state == 0)
        {
            setGameOnPause();
            PlayerPrefs.Save();
        }
        else
        {
            enableGameEventButton();
        }
    }

    /// <summary>
    /// Both bounds are inclusive. On the first out-of-range call the bubble is shown and blinks
    /// forever by yoyoing to transparent every 0.5 s. The timer checks before it adds, so the state
    /// switch happens on the call after it reaches 2. At 60 fps that is about 0.0167 s per call, or
    /// about 121 calls. The count is in calls, so it matches real seconds only if the event fires
    /// once per frame.
    /// </summary>
    private void altitudeChangingAction()
    {
        if (CarBlackBox.altitude >= CarBlackBox.TopCriticalAltitude ||
            CarBlackBox.altitude <= CarBlackBox.BottomCriticalAltitude)
        {
            if (!criticalAltitudeBooble.gameObject.activeSelf)
            {
                criticalAltitudeBooble.gameObject.SetActive(true);
                criticalAltitudeTweener = criticalAltitudeBooble.DOColor(ColorPresets.TRANSPARENT, 0.5f)
                    .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }

            if (altitudeTimer >= maxAltitudeTime)
            {
                CoreData.gameState = CoreData.GameState.criticalAltitude;
                altitudeTimer = 0;
            }
            else
            {
                altitudeTimer += Time.deltaTime;
            }
        }
        else
        {
            // The reset runs only while the bubble is visible. The bubble is shown on the first
            // out-of-range call, so any non-zero timer is cleared here.
            if (criticalAltitudeBooble.gameObject.activeSelf)
            {
                criticalAltitudeBooble.gameObject.SetActive(false);
                if (criticalAltitudeTweener != null) criticalAltitudeTweener.Kill(false);
                altitudeTimer = 0;
            }
        }
    }

    #endregion

    /// <summary>
    /// Called by the yes/no box's Yes button. Subscribers clear the zone first, then the
    /// center-of-mass view is recomputed for the emptied zone.
    /// </summary>
    public void clearConstructorZone()
    {
        ClearConstructorZone();
        buildAreaUIView.UpdateCenterOfMass();
    }

    #region Button Calbacks

    /// <summary>
    /// Sets carBuild before asking the game mode to run, then updates the race counters and saves
    /// the constructed rovers. A CountOfRacing of -1 stays -1 and is never incremented.
    /// </summary>
    private void playBtnClick(object sender)
    {
        CoreData.gameState = CoreData.GameState.carBuild;
        CoreData.gameMode.TryRunGame();
        CoreData.MainData.TotalRaceCount += 1;
        CoreData.MainData.CountOfRaceInCurrentSession += 1;
        CoreData.MainData.AddUniqueRover(CoreData.CarConstructor.ConstructionZone);
        CoreDataSaver.SaveConstructedRovers();
        if (CoreData.MainData.CountOfRacing != -1)
        {
            CoreData.MainData.CountOfRacing += 1;
        }
    }

    private void mainMenuBtnClick(object sender)
    {
        CoreData.gameState = CoreData.GameState.mainMenu;
    }

    private void clearAllBtnClick(object sender)
    {
        yesNoMessageBox.ShowMessageBox(TextPresets.Get(TextPresets.RESET_MESSAGE), 3);
    }

    private void garageBtnClick(object sender)
    {
        SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashGarage);
    }

    /// <summary>
    /// Pausing is ignored while the mediation GUI or the tutorial splash is up, or after the level
    /// has finished.
    /// </summary>
    private void pauseBtnClick(object sender)
    {
        if (MobMediationSDK.GUIActive)
        {
            return;
        }

        if (TutorialMenuSplash.TutorialSplashWasActive)
        {
            return;
        }

        if (CoreData.gameState == CoreData.GameState.finish)
        {
            return;
        }

        CoreData.gameState = CoreData.GameState.pause;
    }

    private void shopCategoriesBtnClick(object sender)
    {
        SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashCategoryShop);
    }

    /// <summary>
    /// Builds the replay URL by putting a challenge id in place of the TextPresets.NUM placeholder.
    /// Daily-challenge mode uses its own id and every other mode uses the Moon mode's id; the view
    /// is then logged to analytics.
    /// </summary>
    private void btnVatchDailyReplaysClick(object sender)
    {
	    if (CoreData.gameMode == CoreData.GameModes.DailyChallenges)
	    {
		    Application.OpenURL(URLPresets.EveryplayDailyRequest.Replace(TextPresets.NUM, CoreData.GameModes.DailyChallenges.ChallengeId.ToString()));
	    }
	    else
	    {
		    Application.OpenURL(URLPresets.EveryplayDailyRequest.Replace(TextPresets.NUM, CoreData.GameModes.Moon.ChallengeId.ToString()));
	    }
	    Analytics.Instance.LogEventWatchReplay("InBuildArea");
    }

    #endregion

    private void newLevelMessageIsActive(object sender)
    {
        newLevelBooble.showBooble();
    }

    #region GameSateChange
    /// <summary>
    /// Stops any pending dispatch by name and starts a new one. Several state changes in one frame
    /// then collapse into one dispatch of the latest state. Starting by string is what lets
    /// StopCoroutine(string) find it. It is skipped on an inactive object, where StartCoroutine
    /// cannot run.
    /// </summary>
    private void gameSateChangeAction(object sender, EventArgs e)
    {
        StopCoroutine("IEgameSateChange");
        if (gameObject.activeSelf)
            StartCoroutine("IEgameSateChange");
    }

    /// <summary>
    /// Reads CoreData.gameState after the end-of-frame wait, not at the moment of the event. Screen
    /// sleep is locked only for startGame and returnToGame. gameRuning leaves the setting alone, so
    /// a running race keeps NeverSleep.
    /// </summary>
    private IEnumerator IEgameSateChange(){
        yield return new WaitForEndOfFrame();

        if (SplashDevMenu.isLogDebugInfo) Debug.Log("GameController.IEgameStateChange : GameState: " + CoreData.gameState);

        switch (CoreData.gameState)
        {
            case CoreData.GameState.roverBuilderMenu:
                {
                    gameStateRoverBuilderMenu();
                    lockScreenSleep(false);
                }
                break;
            case CoreData.GameState.carBuild:
                {
                    gameStateCarBuild();
                    lockScreenSleep(false);
                }
                break;
            case CoreData.GameState.startGame:
                {
                    gameStateStartGame();
                    lockScreenSleep(true);
                }
                break;
            case CoreData.GameState.returnToGame:
                {
                    gamestateReturnToGame();
                    lockScreenSleep(true);
                }
                break;
            case CoreData.GameState.gameRuning:
                {
                    gameStateGameRuning();
                }
                break;
            case CoreData.GameState.pause:
                {
                    gameStatePause();
                    lockScreenSleep(false);
                }
                break;
            case CoreData.GameState.pilotDown:
                {
                    gameStatePilotDown();
                    lockScreenSleep(false);
                }
                break;
            case CoreData.GameState.fuelEmpty:
                {
                    gameStateFuelEmpty();
                    lockScreenSleep(false);
                }
                break;
            case CoreData.GameState.timeIsOwer:
                {
                    gameStateTimeIsOwer();
                    lockScreenSleep(false);
                }
                break;
            case CoreData.GameState.restart:
                {
                    gameStateRestart();
                    lockScreenSleep(false);
                }
                break;
            case CoreData.GameState.mainMenu:
                {
                    gameStateMainMenu();
                    lockScreenSleep(false);
                }
                break;
            case CoreData.GameState.criticalAltitude:
                {
                    gameStateCriticalAltitude();
                    lockScreenSleep(false);
                }
                break;
            case CoreData.GameState.finish:
                {
                    gameStateFinish();
                    lockScreenSleep(false);
                }
                break;
        }
    }

    //--------------Methods for GameStates

    private void gameStateRoverBuilderMenu()
    {
        // If no race has ever been run (TotalRaceCount 0), Play is pressed automatically.
        // playBtnClick increments the count, so this happens at most once.
        CoreData.gameMode.CarBuild();
        Input.multiTouchEnabled = false;
        if (tk2dUIManager.Instance != null)
        {
            tk2dUIManager.Instance.UseMultiTouch = false;
        }

        if (CoreData.MainData.TotalRaceCount == 0)
        {
            playBtnClick(this);
        }
    }

    private void gameStateCarBuild()
    {
        CoreData.gameMode.CarBuild();
        Input.multiTouchEnabled = false;
        if (tk2dUIManager.Instance != null)
        {
            tk2dUIManager.Instance.UseMultiTouch = false;
        }
    }

    private void gameStateStartGame()
    {
        // Any existing video buffer is stopped and a fresh recording started. Setting gameRuning
        // here causes a later dispatch to gameStateGameRuning.
        CoreData.gameMode.StartGame();

        GameIsRunning();

        UICarControls.SetActive(true);
        LevelManagerUIElement.SetActive(false);

        CoreData.gameState = CoreData.GameState.gameRuning;
        Input.multiTouchEnabled = true;
        if (tk2dUIManager.Instance != null)
        {
            tk2dUIManager.Instance.UseMultiTouch = true;
        }

        CarBlackBox.ClearAllStats();

        // Start video capture 
        if (EveryplaySDK.VideoBufferIsActive)
        {
            EveryplaySDK.StopRecording();
        }

        EveryplaySDK.StartRecording();

        // Renders the background and planet cameras at screen size into an RGB texture and stores
        // it as the level's GamePhoto when done.
        CameraShot.MakeShot(new CameraShot.Parameters
        {
            cameras = new[]{cameraBG, cameraPlanet },
            width = (int)CameraConfig.ScreenWidth,
            height = (int)CameraConfig.ScreenHeight,
            renderTextureFormat = RenderTextureFormat.ARGB32,
            readerDepth = 24,
            textureFormat = TextureFormat.RGB24,

            onDone = (texture => CoreData.CurrentLevel.GamePhoto = texture),
        });
    }

    private void gamestateReturnToGame()
    {
        // Drops straight into gameRuning, whose handler resumes or starts recording.
        CoreData.gameMode.ReturnToGame();

        needActiveSplashEnd = false;

        CoreData.gameState = CoreData.GameState.gameRuning;
    }

    private void gameStateGameRuning()
    {
        // Kills any car-control shrink tween left from a level end, then restores the controls'
        // scale and visibility. Recording resumes if a buffer exists, otherwise it starts.
        CoreData.gameMode.GameRuning();

        if (uiCarControlsTweener != null)
        {
            uiCarControlsTweener.Kill(false);
        }

        UICarControls.gameObject.SetActive(true);
        UICarControls.transform.localScale = ScalePresets.NORMAL;

        // Start/Resume video capture 
        if (!EveryplaySDK.VideoBufferIsActive)
        {
            EveryplaySDK.StartRecording();
        }
        else
        {
            EveryplaySDK.ResumeRecording();
        }
    }

    private void gameStatePause()
    {
        // The pause splash is opened only when the mediation GUI is not active; recording is
        // paused in either case.
        CoreData.gameMode.Pause();

        if (!MobMediationSDK.GUIActive)
        {
            // Pause video capture 
            EveryplaySDK.PauseRecording();
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashPause);
        }

        // Pause video capture 
        EveryplaySDK.PauseRecording();
    }

    private void gameStatePilotDown()
    {
        // All four level-ending states share showSplashLevelEnd, and assigning through
        // levelEndCoroutine cancels any earlier one.
        CoreData.gameMode.PilotDown();

        levelEndCoroutine = StartCoroutine(showSplashLevelEnd());
    }

    private void gameStateFuelEmpty()
    {
        CoreData.gameMode.FuelEmpty();

        levelEndCoroutine = StartCoroutine(showSplashLevelEnd());
    }


    private void gameStateTimeIsOwer()
    {
        CoreData.gameMode.TimeIsOwer();

        levelEndCoroutine = StartCoroutine(showSplashLevelEnd());
    }

    private void gameStateCriticalAltitude()
    {
        CoreData.gameMode.CriticalAltitude();

        levelEndCoroutine = StartCoroutine(showSplashLevelEnd());
    }

    private void gameStateRestart()
    {
        CoreData.gameMode.Restart();
    }

    private void gameStateMainMenu()
    {
        // Stops recording before leaving for the menu scene and saves the construction zone.
        CoreData.gameMode.ToMainMenu();

        // Stop video capture 
        EveryplaySDK.StopRecording();

        SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.MenuNew, this);

        CoreDataSaver.SaveConstructionZone();
    }

    private void gameStateFinish()
    {
        CoreData.gameMode.Finish();
    }

    /// <summary>
    /// true keeps the screen awake with NeverSleep; false restores the system sleep setting.
    /// </summary>
    private void lockScreenSleep(bool setLocked)
    {
        Screen.sleepTimeout = setLocked ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
    }

    #endregion gameSates

    /// <summary>
    /// Exits at once if the level-end splash is already on top. After 3 s it goes on only if the
    /// state is still critical altitude, fuel empty or pilot down. timeIsOwer, or a state changed
    /// during the wait, ends it with no experience and no splash. Otherwise experience is added and
    /// the popup chain starts, and control sound effects stop 3 s later.
    /// </summary>
    public IEnumerator showSplashLevelEnd()
    {
        var topSplash = SplashController.Instance.GetTopSplash();

        if (topSplash != null && topSplash.splashName == SplashController.SplashNames.SplashLevelEnded)
        {
            yield break;
        }

        yield return new WaitForSeconds(3);

        if (CoreData.IsGameStateOneOfThese(CoreData.GameState.criticalAltitude
                                           | CoreData.GameState.fuelEmpty
                                           | CoreData.GameState.pilotDown))
        {
            CoreData.gameMode.AddExperienceByLevel();
            tryShowLevelEnd();
        }
        else
        {
            yield break;
        }

        yield return new WaitForSeconds(3);

        AudioManager.StopControlFxAudio();
    }

    /// <summary>
    /// Popup chain: a level-up splash is opened with OnClose pointing back here, otherwise a trophy
    /// notification with this method as its callback. Each step re-checks both, so queued popups
    /// show one at a time. Only when neither can open does the level-end splash appear.
    /// </summary>
    private void tryShowLevelEnd()
    {
        var splashLevelUp = SplashController.Instance.splashLevelUp;
        var trophyActivityManager = TrophyActivityManager.Instance;

        if (splashLevelUp.CanOpenSplash())
        {
            splashLevelUp.OnClose = tryShowLevelEnd;
            splashLevelUp.OpenSplash();
        }
        else if (trophyActivityManager.CanOpenNotification())
        {
            trophyActivityManager.OpenNotification(tryShowLevelEnd);
        }
        else
        {
            showLevelEnd();
        }
    }

    private void showLevelEnd()
    {
        // Guards against opening the level-end splash twice, since the chain can end here more
        // than once.
        var splash = SplashController.Instance.GetTopSplash();

        if (splash != null && splash.splashName == SplashController.SplashNames.SplashLevelEnded)
        {
            return;
        }

        // Records the cause: critical altitude zeroes flight time and clears the black-box stats,
        // and fuel and pilot deaths are counted. Any other state, reached if the state changed
        // while popups were open, ends without a splash.
        if (CoreData.gameState == CoreData.GameState.criticalAltitude)
        {
            CoreData.CurrentLevel.flightTime = 0;
            CarBlackBox.ClearAllStats();
        }
        else if (CoreData.gameState == CoreData.GameState.fuelEmpty)
        {
            CoreData.CurrentLevel.totalDeathsByGazoline += 1;
        }
        else if (CoreData.gameState == CoreData.GameState.pilotDown)
        {
            CoreData.CurrentLevel.totalDeathsByPilotDown += 1;
        }
        else
        {
            needActiveSplashEnd = false;
            return;
        }

        SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashLevelEnded);

        // Shrinks the car controls to scale 0 over 0.4 s and then deactivates them;
        // gameStateGameRuning undoes this.
        uiCarControlsTweener = UICarControls.transform.DOScale(0, 0.4f).SetEase(Ease.Linear).OnComplete(closeUICarControls).SetAutoKill();

        needActiveSplashEnd = false;
    }

    private void currencyChangedAction()
    {
        // The shop flag is not recomputed during a race.
        if (CoreData.gameState != CoreData.GameState.gameRuning)
        {
            StartCoroutine(calculateMaxShopPurchase());
        }
    }

    private void mileageChangedAction(object sender, EventArgs e)
    {
        CoreData.gameMode.OnMileageChanged(ref oldRecordMileage);
    }

    #region Android

    /// <summary>
    /// Back first closes the top splash if there is one. Only when nothing was closed does it
    /// change state: running goes to pause, builder menu to main menu, and pause back to running.
    /// Other states ignore it.
    /// </summary>
    private void androidEscapeButtonClick()
    {
        var backEnabled = SplashController.Instance.HideTopSplash();

        if (backEnabled == true)
        {
            return;
        }

        switch (CoreData.gameState)
        {
            case CoreData.GameState.gameRuning:
                CoreData.gameState = CoreData.GameState.pause;
                break;
            case CoreData.GameState.roverBuilderMenu:
                CoreData.gameState = CoreData.GameState.mainMenu;
                break;
            case CoreData.GameState.pause:
                CoreData.gameState = CoreData.GameState.gameRuning;
                break;
        }
    }

    private void androidMenuButtonClick()
    {
        setGameOnPause();
    }

    /// <summary>
    /// Pauses only in fuelEmpty, gameRuning, pilotDown or startGame, and only when neither the
    /// pause nor the level-end splash is on top. The mediation GUI and the tutorial splash block it
    /// entirely.
    /// </summary>
    private void setGameOnPause()
    {
        if (MobMediationSDK.GUIActive)
        {
            return;
        }

        if (TutorialMenuSplash.TutorialSplashWasActive)
        {
            return;
        }

        if (CoreData.gameState == CoreData.GameState.fuelEmpty ||
            CoreData.gameState == CoreData.GameState.gameRuning ||
            CoreData.gameState == CoreData.GameState.pilotDown ||
            CoreData.gameState == CoreData.GameState.startGame)
        {
            // An empty splash stack is mapped to SplashNames.Null so the comparisons below need no
            // null check.
            var topSplashName = SplashController.Instance.GetTopSplash() == null
                ? SplashController.SplashNames.Null
                : SplashController.Instance.GetTopSplash().splashName;

            if (topSplashName != SplashController.SplashNames.SplashPause
                && topSplashName != SplashController.SplashNames.SplashLevelEnded)
            {
                // In a special event whose window has passed or not begun, local time strictly
                // outside StartTime..EndTime sends the player to the main menu instead of pausing.
                // A time equal to a bound still counts as inside.
                if (CoreData.gameMode.Id == CoreData.GameModeId.SpecialEvent && CoreData.CurrentLevel.SpecialEvent != null)
                {
                    var now = DateTime.Now;

                    if (now < CoreData.CurrentLevel.SpecialEvent.StartTime
                    || now > CoreData.CurrentLevel.SpecialEvent.EndTime)
                    {
                        CoreData.gameState = CoreData.GameState.mainMenu;
                        return;
                    }
                }

                CoreData.gameState = CoreData.GameState.pause;
            }
        }
    }

    #endregion

    private void closeUICarControls()
    {
        UICarControls.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the timer button for the first shop special event that has a click handler and whose
    /// name is in CoreData.ActiveSpecialEvents; with no match the button is hidden.
    /// </summary>
    private void enableSpecialEventTimerButton()
    {
        var activeEventName = CoreData.ActiveSpecialEvents;

        var currentSpecialEvent = CoreDataShop.SpecialEvents.Find(x =>
            x.OnSpecialEventTimerButtonClick != null && activeEventName.Contains(x.EventName));

        if (currentSpecialEvent != null)
        {
            btnSpecialEventTimer.gameObject.SetActive(true);
            btnSpecialEventTimer.SetContent(currentSpecialEvent);
        }
        else
        {
            btnSpecialEventTimer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The button may be unassigned, in which case nothing is done.
    /// </summary>
    private void enableGameEventButton()
    {
        if (btnGameEventTimer != null)
        {
            if (GameEventsData.SomeGameEventIsActive)
            {
                var currentGameEvent = GameEventsData.ActiveGameEvent;
                btnGameEventTimer.gameObject.SetActive(true);
                btnGameEventTimer.SetContent(currentGameEvent);
            }
            else
            {
                btnGameEventTimer.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Commit is needed after changing the text so the tk2d mesh is rebuilt.
    /// </summary>
    private void setFlagOnShopButton(bool isAvalible)
    {
        if (isAvalible)
        {
            ShopAvalibleFlag.gameObject.SetActive(true);
            ShopAvalibleFlag.text = "!";
            ShopAvalibleFlag.Commit();
        }
        else
        {
            ShopAvalibleFlag.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Waits to the end of the frame before counting. The flag is shown when either the equipment
    /// or the parts count is non-zero.
    /// </summary>
    private IEnumerator calculateMaxShopPurchase()
    {
		yield return new WaitForEndOfFrame();

		SplashController.Instance.splashCategoryShop.CalculateCount();

        setFlagOnShopButton(SplashController.Instance.splashCategoryShop.equipAvailableCount != 0
                        ||  SplashController.Instance.splashCategoryShop.partsAvailableCount != 0);
    }
}
