/*
 * Drives the main-menu carousel of level planes on top of PlaneGenerator. preGenerationInitialize
 * snapshots the shop's level infos and sorts them by LevelPositionInMenu, so plane index i matches
 * levelsInfo[i] in setContentOfPlane and CurrentPlaneChangedAction. OnEnable subscribes button and
 * game-state events and OnDisable removes the same set. Title, info text and arrow visibility
 * follow scrollManager's CurrentPlaneChanged, and four notification badges are recomputed from
 * game state. Unlock animations run as coroutines that hold scrollManager.isScrollingAllowed
 * false, and every button handler checks that flag before acting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RC.DataItem;
using RC.Level;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RC2
{
    public class NewMainMenuPlaneGenerator : PlaneGenerator<NewMainMenuPlane>
    {
        [Header("NewMainMenuPlaneGenerator")]
        [SerializeField]
        private Page page;

        [SerializeField]
        private RC.UI.SimpleBtn PlayBtn;
        [SerializeField]
        private RC.UI.SimpleBtn ChallengesBtn;
        [SerializeField]
        private RC.UI.SimpleBtn DailyChallengesBtn;
        [SerializeField]
        private RC.UI.SimpleBtn TrophiesBtn;
        [SerializeField]
        private RC.UI.SimpleBtn MinigamesBtn;
        [SerializeField]
        private RC.UI.SimpleBtn SettingsBtn;
        [SerializeField]
        private RC.UI.SimpleBtn ScrollLeftBtn;
        [SerializeField]
        private RC.UI.SimpleBtn ScrollRightBtn;

        [Header("CurrentPlaneInfo")]
        [SerializeField]
        private tk2dTextMesh planetTitleText;
        [SerializeField]
        private tk2dTextMesh planetTitleContourText;
        [SerializeField]
        private ShadowTextMesh planetInfoText;
        [SerializeField]
        private ShadowTextMesh planetUnlockedOnText;

        [Header("Notifications")]
        [SerializeField]
        private tk2dSprite ChallengesNotification;
        [SerializeField]
        private tk2dSprite DailyChallengesNotification;
        [SerializeField]
        private tk2dSprite TrophiesNotification;
        [SerializeField]
        private tk2dSprite MinigamesNotification;

        [Header("Configure of animations")]
        [SerializeField]
        private float startPauseTime;
        [SerializeField]
        private float intervalTime;
        [SerializeField]
        private float fastIntervalTime;
        [SerializeField]
        private GameObject xmasLogo;
        
        #region Singleton:NewMainMenuPlaneGenerator

        private static NewMainMenuPlaneGenerator _instance;

        public static NewMainMenuPlaneGenerator Instance
        {
            get 
            {
                // Resolved through RC2Utill.GetInstance by reference; preGenerationInitialize also
                // assigns _instance directly.
                return RC2Utill.GetInstance(ref _instance);
            }
        }

        #endregion

        #region Properties

        public bool scrollAllowed {
            get { return scrollManager.isScrollingAllowed; }
        }

        #endregion Properties 

        public static bool someTrophyTaskCompletedInThisSession = false;

        //in this session show daily chalanges notification
        private static bool needShoowDailyChallengesNotifications = true;

        private MainMenuPlane specialEventPlane;

        /// <summary>
        /// Seconds accumulated by Update between countdown ticks; updateTimer gates the whole
        /// countdown.
        /// </summary>
        private float realTime;//for countdowns avoiding cpu usage
        private bool updateTimer;//for countdowns avoiding cpu usage

        /// <summary>
        /// Static so the value outlives this instance; preGenerationInitialize hands it to
        /// saveScrollPosition together with a setter lambda.
        /// </summary>
        private static float oldScollPosition = 0;//for keep position when change screen and return 

        List<LevelInfo> levelsInfo = new List<LevelInfo>();

        private bool isOpening;
        private bool isClosing;

        /// <summary>
        /// The plane the Play button acts on; set by CurrentPlaneChangedAction and open.
        /// </summary>
        private NewMainMenuPlane selectedPlane;
        private NewMainMenuPlane newTournamentPlane;
        /// <summary>
        /// True while one IEAnimateUnlock is in its unlock phase, so other unlock coroutines wait
        /// their turn.
        /// </summary>
        private bool isAnyUnlocking;
        
        protected override void Awake()
        {
            base.Awake();

            // The two arrows are shifted by the device offset in opposite directions, one added
            // and one subtracted.
            ScrollLeftBtn.transform.localPosition += CameraConfig.GetDeviceOffset;
            ScrollRightBtn.transform.localPosition -= CameraConfig.GetDeviceOffset;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Unity stops coroutines when the object is disabled, so an unlock coroutine cut short
            // could leave scrolling off; enabling turns it back on.
            scrollManager.isScrollingAllowed = true;   

            if (MainMenuController.Instance != null) {                
                MainMenuController.Instance.ShowOffers();
            }

            xmasLogo.SetActive(RC.CoreDataShop.Xmas2016EventItem.IsActive);

            #region Checking Events

            // Every subscription here has a matching removal in OnDisable; a missing removal would
            // make handlers fire twice after the next enable.
            ChallengesBtn.OnButtonClick += ChallengesBtnClickAction;
            DailyChallengesBtn.OnButtonClick += DailyChallengesBtnClickAction;
            TrophiesBtn.OnButtonClick += TrophiesBtnClickAction;
            MinigamesBtn.OnButtonClick += MinigamesBtnClickAction;
            ScrollLeftBtn.OnButtonClick += ScrollLeft;
            ScrollRightBtn.OnButtonClick += ScrollRight;
            SettingsBtn.OnButtonClick += SettingsBtnClickAction;

            if (scrollManager != null)
            {
                scrollManager.CurrentPlaneChanged += CurrentPlaneChangedAction;
                // Called once directly so the title and arrows match the current plane without
                // waiting for a change event.
                CurrentPlaneChangedAction(scrollManager.CurrentPlane);
            }

            RC.CoreData.OnSpinsAvailableChanged += onSpinsAvailableChangedAction;
            // updateChallengeNotification takes an optional Timer argument, which lets it be used
            // as this event's handler.
            RC.GameModeDailyChallenges.Timer.OnTimeHasComeAction += updateChallengeNotification;
            ExperienceManager.OnLevelChanged += onPlayerLevelChangedAction;
            PlayBtn.OnButtonClick += onPlayAction;
            RC.GameModeChallenges.Self.ChallengeData.LivesWasChanged += OnAttemptsChangedAction;

            #endregion Checking Events

            // Badges and unlock checks run after subscribing, so state changes raised during them
            // are not missed.
            UpdateNotificfations();    
            checkForNeededUnlockingAnimation();
        }

        private void Start()
        {
            OnAttemptsChangedAction();
            // Hides the trophy badge and recomputes it, because CheckUnclaimedTrophies can only
            // turn the badge on.
            TrophiesNotification.gameObject.SetActive(false);
            CheckUnclaimedTrophies();
        }

        private void Update()
        {
            if (!updateTimer) return;

            // The check happens before accumulation, so a tick fires on the frame after realTime
            // reaches 1, and that frame's delta is not added. Subtracting 1 keeps the remainder:
            // 1.03 becomes 0.03 rather than 0.
            if (realTime >= 1) {
                updateRealTimeLeft();
                realTime--;
            } else {
                realTime += Time.deltaTime;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            #region OnDisable for Checking Events

            ChallengesBtn.OnButtonClick -= ChallengesBtnClickAction;
            DailyChallengesBtn.OnButtonClick -= DailyChallengesBtnClickAction;
            TrophiesBtn.OnButtonClick -= TrophiesBtnClickAction;
            MinigamesBtn.OnButtonClick -= MinigamesBtnClickAction;
            PlayBtn.OnButtonClick -= onPlayAction;
            SettingsBtn.OnButtonClick -= SettingsBtnClickAction;
            ExperienceManager.OnLevelChanged -= onPlayerLevelChangedAction;

            if (scrollManager != null)
            {
                scrollManager.CurrentPlaneChanged -= CurrentPlaneChangedAction;
            }

            ScrollLeftBtn.OnButtonClick -= ScrollLeft;
            ScrollRightBtn.OnButtonClick -= ScrollRight;
            RC.CoreData.OnSpinsAvailableChanged -= onSpinsAvailableChangedAction;
            RC.GameModeChallenges.Self.ChallengeData.LivesWasChanged -= OnAttemptsChangedAction;
            RC.GameModeDailyChallenges.Timer.OnTimeHasComeAction -= updateChallengeNotification;

            #endregion OnDisable for Checking Events
        }

        protected override void preGenerationInitialize()
        {
            _instance = this;
            // Works on a copy of the dictionary's values, so sorting reorders only this list. The
            // LevelInfo objects are the same references.
            levelsInfo = new List<LevelInfo>(RC.CoreDataShop.AllLevelsInfo.Values);

            if (RC.GameModeTournament.IsEnable) {
                if (RC.CoreDataShop.AllLevelsInfo.ContainsKey(RC.Level.Level.LevelName.Tournament)) {
                    var userPlayerLevel = ExperienceManager.Level;
                    var tournamentLevelUnlocked = RC.CoreDataShop.AllLevelsInfo[RC.Level.Level.LevelName.Tournament].UserLevelUnlocked;

                    if (userPlayerLevel >= tournamentLevelUnlocked) {
                        var tmp = new List<LevelInfo>(RC.CoreDataShop.AllLevelsInfo.Values);
                        LevelInfo tournament = tmp.Find((LevelInfo p) =>
                            p.LevelType == RC.Level.Level.LevelType.Tournament);

                        if (tournament != null) {
                        }
                    }
                }
            }
            //Sort plane list by field LevelPositionInMenu
            levelsInfo.Sort(((firstPair, nextPair) => firstPair.LevelPositionInMenu.CompareTo(nextPair.LevelPositionInMenu)));

            updateUserLevelUnlocked();
            

            // One plane per level info, with no dot pages.
            numberOfPlanes = levelsInfo.Count;
            numberOfDotPage = 0;

            saveScrollPosition(oldScollPosition, x => oldScollPosition = x);           
            visibleAreaLength = 0;
            // Entering the page opens the carousel, and starting to leave it calls Close.
            page.OnComeInStart = comeInThisPageStart;
            page.OnComeInEnd = comeInThisPageEnd;
            page.OnGoOutStart = Close;
        }

        protected override void postGenerationInitialize()
        {
            // Deactivates every plane, then activates only the inclusive range
            // LeftVisiblePlane..RightVisiblePlane. Example: with 8 planes, left 2 and right 4,
            // only planes 2, 3 and 4 stay active.
            for (var i = 0; i < planes.Count; i++)
            {
                planes[i].gameObject.SetActive(false);
            }
            for (var i = scrollManager.LeftVisiblePlane; i <= scrollManager.RightVisiblePlane; i++)
            {
                planes[i].gameObject.SetActive(true);
            }
            scrollManager.UpdateVisiblePlanes(enterAndExitAnimation, sensitivity, snapping, 10);
        }

        public LevelInfo[] GetLevelInfo()
        {
            // Returns a new array, so callers cannot reorder levelsInfo. The elements are still
            // the shared LevelInfo objects.
            var result = new LevelInfo[levelsInfo.Count];
            for (var i = 0; i < result.Length; i++) {
                result[i] = levelsInfo[i];
            }
            return result;
        }

        protected override void setContentOfPlane(NewMainMenuPlane plane, int index)
        {
            var levelInfo = levelsInfo[index];
            // The plane's name becomes the level name, which ScrollToPlanet later compares.
            plane.name = levelInfo.LevelName.ToString();
            plane.SetContent(levelInfo);
        }

        private void updateUserLevelUnlocked()
        {
            // Refreshes menu position and unlock level from the shop data by level name; entries
            // missing from the dictionary keep their current values.
            foreach (var planeLevelInfo in levelsInfo) {
                if (RC.CoreDataShop.AllLevelsInfo.ContainsKey( planeLevelInfo.LevelName)) {
                    planeLevelInfo.LevelPositionInMenu = RC.CoreDataShop.AllLevelsInfo[planeLevelInfo.LevelName].LevelPositionInMenu;
                    planeLevelInfo.UserLevelUnlocked = RC.CoreDataShop.AllLevelsInfo[planeLevelInfo.LevelName].UserLevelUnlocked;
                }
            }
         }
      

        private IEnumerator open()
        {
            // CurrentPlaneChangedAction below rewrites both text fields and clears the unlocked-on
            // text for available planes, so these settings are immediately superseded.
            selectedPlane = scrollManager.Planes[scrollManager.CurrentPlane];
            if (selectedPlane.isPanelAvalible) {
                planetInfoText.setText(selectedPlane.infoTextValue);
            } else {
                planetInfoText.setText(TextPresets.Get(TextPresets.LOCKED));
                planetUnlockedOnText.setText(selectedPlane.unlockedOnTextValue);
            }
            
            // Re-activates the visible range and clears its selection before the current plane is
            // selected again.
            for (var i = scrollManager.LeftVisiblePlane; i <= scrollManager.RightVisiblePlane; i++) {                
                planes[i].gameObject.SetActive(true); 
                planes[i].SetSelected(false);
            }
            CurrentPlaneChangedAction(scrollManager.CurrentPlane);
            scrollManager.UpdateVisiblePlanes(enterAndExitAnimation, sensitivity, snapping, 10);        
            yield return new WaitForSeconds(startPauseTime);
        }

        /// <summary>
        /// While the event is active it counts down to EndTime; otherwise it counts down to
        /// StartTime, both measured from NTP.Instance.DateNow. Example: EndTime minus now of 3725
        /// seconds shows the EndIn text followed by 3725 formatted by FormatTimeHhmmss. When the
        /// remaining time reaches zero or less, it clears the text, calls FindSpecialEvent and
        /// stops the timer; the start branch also shows the Xmas offer.
        /// </summary>
        private void updateRealTimeLeft()
        {
            if (specialEventPlane == null) {
                return;
            }

            if (RC.CoreDataShop.Xmas2016EventItem.IsActive) {

                float tillEndTime;

                var t = NTP.Instance.DateNow;
                tillEndTime = (float)(RC.CoreDataShop.Xmas2016EventItem.EndTime - t).TotalSeconds;

                if (tillEndTime <= 0) {
                    specialEventPlane.SetInfoText(string.Empty);

                    RC.CoreData.FindSpecialEvent();

                    updateTimer = false;
                    return;
                }

                specialEventPlane.SetInfoText(TextPresets.Get(TextPresets.EndIn) + TextFormatter.FormatTimeHhmmss(tillEndTime));
            } else {
                float tillStartTime;

                var t = NTP.Instance.DateNow;
                tillStartTime = (float)(RC.CoreDataShop.Xmas2016EventItem.StartTime - t).TotalSeconds;

                if (tillStartTime <= 0) {
                    specialEventPlane.SetInfoText(string.Empty);

                    RC.CoreData.FindSpecialEvent();

                    //show offer
                    RC.UI.XmasEventOffer.ShowXmasEventOffer();

                    updateTimer = false;
                    return;
                }

                // Unlike the EndIn text, the StartIn prefix is followed by a colon.
                specialEventPlane.SetInfoText(TextPresets.Get(TextPresets.StartIn) + ":" + TextFormatter.FormatTimeHhmmss(tillStartTime));
            }
        }

        public void Open()
        {

            StartCoroutine(open());
        }

        public void Close()
        {
            isClosing = true;

            for (var i = 0; i < planes.Count && isClosing; i++) { }

            isClosing = false;
        }

        /// <summary>
        /// Recomputes the minigame, challenge, daily-challenge and trophy badges in that order.
        /// </summary>
        public void UpdateNotificfations()
        { 
            onSpinsAvailableChangedAction();
            updateChallengeNotification();
            UpdateDailyChallengesNotifications();
            CheckUnclaimedTrophies();
        }

        private void updateChallengeNotification(RC.GlobalTimeCounter.Timer _ = null)
        {
            // The challenges badge is shown only while the daily-challenge timer is not active.
            if (RC.GameModeDailyChallenges.Timer.IsActive) {               
                ChallengesNotification.gameObject.SetActive(false);
            } else {
                ChallengesNotification.gameObject.SetActive(true);
            }        
        }

        private void UpdateDailyChallengesNotifications()
        {
            // The badge shows only while the session flag is set, and then only if attempts are at
            // their maximum or some tier is reachable by player level and still UNLOCKED. The loop
            // starts at tier 1: with LevelToUnlockTierCount 4, tiers 1, 2 and 3 are checked.
            bool haveSomethingToShow = false;

            if (RC.GameModeChallenges.Self.ChallengeData.Attempts >= RC.GameModeChallenges.Self.ChallengeData.MaxAttempts 
                && needShoowDailyChallengesNotifications) {
                haveSomethingToShow = true;
            }

            for (int i = 1; i < RC.GameModeChallenges.LevelToUnlockTierCount; i++) {
                if (ExperienceManager.Level >= RC.GameModeChallenges.GetLevelToUnlockTier(i) && needShoowDailyChallengesNotifications
                && RC.GameModeChallenges.Self.ChallengeData.GetTierStatus(i) == RC.ChallengeData.ChallengeStatus.UNLOCKED) {
                    haveSomethingToShow = true;
                }
            }

            DailyChallengesNotification.gameObject.SetActive(haveSomethingToShow);
        }

        private void comeInThisPageStart()
        {
            // Shows the bars and the play-button controller for this page, then starts open.
            BarController.Show(this);
            KTplayButtonController.Show(this);
            Open();
        }

        private void comeInThisPageEnd()
        {
        }
        #region Events

        private void ChallengesBtnClickAction(object sender)
        {
            // Ignored while scrolling is disallowed, which includes the whole run of an unlock
            // animation.
            if (!scrollManager.isScrollingAllowed) 
                return;

            SplashController.Instance.RegisterOpenedSplash( SplashController.SplashNames.DailyChallengeOffer );            
        }

        private void DailyChallengesBtnClickAction(object sender)
        {
            if (!scrollManager.isScrollingAllowed) 
                return;

            // Clearing the static flag hides the badge for the rest of the session, until a level
            // change or full attempts set it again.
            if (needShoowDailyChallengesNotifications) {
                DailyChallengesNotification.gameObject.SetActive(false);
                needShoowDailyChallengesNotifications = false;
            }

            PageController.MoveToPageFunc( Pages.Instance.TiersOfChallengesMenu );
        }

        private void TrophiesBtnClickAction(object sender)
        {
            if (!scrollManager.isScrollingAllowed) 
                return;

            // Removing the persistent key stops CheckUnclaimedTrophies from showing the badge
            // because of it; COMPLETE trophies still show it.
            if (PlayerPrefs.HasKey("SomeTrophyTaskCompleted")) {
                PlayerPrefs.DeleteKey("SomeTrophyTaskCompleted");
            }

            TrophiesNotification.gameObject.SetActive(false);
            PageController.MoveToPageFunc( Pages.Instance.TrophyMenu );
        }

        private void MinigamesBtnClickAction(object sender)
        {
            if (!scrollManager.isScrollingAllowed) 
                return;
            
            PageController.MoveToPageFunc( Pages.Instance.MiniGamesRoulette );
        }

        private void SettingsBtnClickAction(object sender)
        {
            if (!scrollManager.isScrollingAllowed)
                return;

            PageController.MoveToPageFunc(Pages.Instance.Settings);
        }

        private void onSpinsAvailableChangedAction() 
        {
            // With spins available the badge pops from zero scale to 1.5 over 0.5 s. DOKill first
            // stops any running tween, so repeated events restart the pop rather than stacking.
            if (RC.CoreData.SpinsAvailable > 0) {

                MinigamesNotification.gameObject.SetActive(true);
                MinigamesNotification.scale = Vector3.zero;

                MinigamesNotification.DOKill();
                MinigamesNotification.DOScale(Vector3.one * 1.5f, 0.5f);

            } else {

                MinigamesNotification.gameObject.SetActive(false);

            }
        } 

        /// <summary>
        /// Setup title text and info text for current plane   
        /// </summary>
        private void CurrentPlaneChangedAction(int planeNumber)
        {
            // planeNumber indexes both scrollManager.Planes and levelsInfo, which relies on both
            // being in generation order and on the index being in range.
            selectedPlane = scrollManager.Planes[planeNumber];
            LevelInfo levelInfo = levelsInfo[planeNumber];
            
            planetTitleText.text = levelInfo.LevelMenuPlaneName;
            planetTitleText.color = levelInfo.TextColor;
            planetTitleContourText.text = levelInfo.LevelMenuPlaneName;
            planetTitleContourText.color = levelInfo.TextOutlineColor;

            // Clears the selection on all planes so that only the current one ends up selected.
            foreach (NewMainMenuPlane pn in scrollManager.Planes) {
                pn.SetSelected(false);
            }      
                    
            scrollManager.Planes[planeNumber].SetSelected(true);
            scrollManager.Planes[planeNumber].SetSelected(true);

            if (selectedPlane.isPanelAvalible) {
                planetInfoText.setText(selectedPlane.infoTextValue);
                planetUnlockedOnText.setText(string.Empty);
            } else {
                planetInfoText.setText(TextPresets.Get(TextPresets.LOCKED));
                planetUnlockedOnText.setText(selectedPlane.unlockedOnTextValue);
            }
            
            // The left arrow is hidden on plane 0 and the right arrow on the last plane; with a
            // single plane both are hidden.
            ScrollLeftBtn.gameObject.SetActive(true);
            ScrollRightBtn.gameObject.SetActive(true);
            if (scrollManager.CurrentPlane == 0)
            {
                ScrollLeftBtn.gameObject.SetActive(false);
            }
            if (scrollManager.CurrentPlane == scrollManager.Planes.Count - 1)
            {
                ScrollRightBtn.gameObject.SetActive(false);
            }
        }

        private void onAlarmAction(string alarmID) 
        {
            const string challengeTimerID = "DailyChallengeTimer";
            if (alarmID.Contains(challengeTimerID)) {
                updateChallengeNotification();
            }
        }

        private void onPlayerLevelChangedAction() 
        {
            // Re-arms the daily badge, then stops every coroutine on this behaviour, including
            // unlock runs. That would leave isAnyUnlocking and scrolling stuck, so both are reset
            // before the unlock check starts over.
            needShoowDailyChallengesNotifications = true;
            UpdateDailyChallengesNotifications();
            StopAllCoroutines();
            isAnyUnlocking = false;
            scrollManager.isScrollingAllowed = true;
            Debug.Log("NewMainMenuPlaneGenerator.onPlayerLevelChangedAction : IEAnimateUnlock coroutine stopped");
            checkForNeededUnlockingAnimation();
        }

        private void OnAttemptsChangedAction() 
        {
            // Only ever turns the badge on; when attempts are below the maximum the badge is left
            // as it is.
            if (RC.GameModeChallenges.Self.ChallengeData.Attempts >= RC.GameModeChallenges.Self.ChallengeData.MaxAttempts) {
                needShoowDailyChallengesNotifications = true;
                DailyChallengesNotification.gameObject.SetActive(true);
                return;
            }
        }

        public void onPlayAction(object e) {
            if (!scrollManager.isScrollingAllowed)
                return;

            // Does nothing until a plane has been selected.
            if (selectedPlane!=null)
                selectedPlane.OnPlanetClickAction();
        }

        /// <summary>
        /// Set notification for "Trophies" button
        /// </summary>
        private void CheckUnclaimedTrophies()
        {
            // Only turns the badge on, either for the first COMPLETE trophy found or when the
            // persistent key exists; Start and the trophies button turn it off.
            foreach (var t in RC.CoreDataShop.AllTrophies) {
                if (t.Value.State == TrophyData.TrophyState.COMPLETE ) {
                    TrophiesNotification.gameObject.SetActive(true);
                    return;
                }
            }

            if (PlayerPrefs.HasKey("SomeTrophyTaskCompleted")) {
                TrophiesNotification.gameObject.SetActive(true);
            }  
        }

        private bool notSimpleLevel(LevelInfo levelInfo) 
        {
            return !(levelInfo.LevelType == RC.Level.Level.LevelType.Simple);
        }

        #endregion Events

        #region Scrolling

        public void ScrollToPlanet(NewMainMenuPlane _plane)
        {            
            if (!scrollManager.isScrollingAllowed ) 
                return;
            
            // Reacts only when the given plane is the leftmost or rightmost visible plane, matched
            // by name; any other plane is ignored.
            if (_plane.name == planes[scrollManager.LeftVisiblePlane].name) {
                scrollManager.FindeCurrentPlane(scrollManager.LeftVisiblePlane, true);
                return;
            }
            if (_plane.name == planes[scrollManager.RightVisiblePlane].name) {
                scrollManager.FindeCurrentPlane(scrollManager.RightVisiblePlane, true);
                return;
            }
        }

        private void ScrollLeft(object e)
        {
            if (!scrollManager.isScrollingAllowed) {
                return;
            }
            // The hidden arrows at either end stop the UI from asking for an index before 0 or
            // past the last plane.
            scrollManager.FindeCurrentPlane(scrollManager.CurrentPlane - 1, true);
        }

        private void ScrollRight(object e)
        {
            if (!scrollManager.isScrollingAllowed) {
                return;
            }
            scrollManager.FindeCurrentPlane(scrollManager.CurrentPlane + 1, true);
        }

        /// <summary>
        /// If PlanetData have unlocked level go to this planet and play animation.
        /// </summary>
        private void checkForNeededUnlockingAnimation()
        {
            // Refreshes each plane's content from shop data by levelName. Each plane flagged for
            // unlocking is prepared and gets its own coroutine; isAnyUnlocking makes those
            // coroutines run one after another.
            for (int i = 0; i < planes.Count; i++) {
                if (RC.CoreDataShop.AllLevelsInfo.ContainsKey(planes[i].levelName)) {
                    planes[i].SetContent(RC.CoreDataShop.AllLevelsInfo[planes[i].levelName]);
                    if (planes[i].needAnimationUnlocking) {
                        planes[i].PrepareAnimationState();    
                        StartCoroutine(IEAnimateUnlock(i));
                    }
                }
            }
        }

        IEnumerator IEAnimateUnlock(int i) {
            // Waits 0.5 s, then until no unlock is running, MainMenu is the current page and no
            // splash is open. It waits another 0.5 s and checks again, because these conditions
            // may have changed during the pause.
            scrollManager.isScrollingAllowed = false;
            yield return new WaitForSeconds(0.5f);
            while (!(!isAnyUnlocking && PageController.CurrentPage == Pages.Id.MainMenu && !SplashController.Instance.HasOpenedSplases)) {
                scrollManager.isScrollingAllowed = false;
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);

            while (!(!isAnyUnlocking && PageController.CurrentPage == Pages.Id.MainMenu && !SplashController.Instance.HasOpenedSplases)) {
                scrollManager.isScrollingAllowed = false;
                yield return null;
            }

            // Nothing yields between the last check and this assignment, so a second coroutine
            // resuming later in the same frame sees true and keeps waiting.
            isAnyUnlocking = true;
            scrollManager.FindeCurrentPlane(i, true);
            planes[i].AnimateUnlocking();
            // The plane becomes available only after the 1.6 s animation, then the texts are
            // refreshed to its unlocked state.
            yield return new WaitForSeconds(1.6f);
            planes[i].isPanelAvalible = true;
            CurrentPlaneChangedAction(i);

            planes[i].needAnimationUnlocking = false;
            yield return new WaitForSeconds(0.5f);
            scrollManager.UpdateVisiblePlanes(enterAndExitAnimation, sensitivity, snapping, 10);
            
            isAnyUnlocking = false;
            // Each unlock holds scrolling off for at least 5.1 s in total (0.5 + 0.5 + 1.6 + 0.5 +
            // 2). A waiting coroutine may start during the last 2 s and set scrolling off again.
            yield return new WaitForSeconds(2);
            scrollManager.isScrollingAllowed = true;
        }

        #endregion Scrolling
    }
}
