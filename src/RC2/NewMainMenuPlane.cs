/*
 * Drives one planet card in the scrolling main menu. SetContent reads a level's shop info and
 * saved progress, decides whether the level is locked, unlocked or complete, may save and sync a
 * new unlock, and then fills the title, percent and info labels. Each frame, Update turns the
 * card's viewport x into a -1..1 offset that fades the labels and scales the planet, and about
 * once a second it refreshes the tournament countdown. Clicks go through clickPanel, which scrolls
 * an unselected planet into view and launches the level only once the card is selected and
 * available. AnimateUnlocking tweens a locked card to its unlocked look and finishes the layout in
 * its completion callback.
 */
using DG.Tweening;
using RC;
using RC.Level;
using RC.UI;
using System;
using UnityEngine;

namespace RC2
{
    /// <summary>
    /// RequireComponent guarantees a tk2dUIItem on the same GameObject.
    /// </summary>
    [AddComponentMenu("RC2/Planets/NewMainMenuPlane")]
    [RequireComponent(typeof(tk2dUIItem))]
    public class NewMainMenuPlane : RC2.RC2StandartPlane
    {
        [Header("PlaneNormalLevel")]
        [SerializeField]
        private tk2dSprite iconSprite;
        [SerializeField]
        private tk2dSprite lockedIconSprite;
        [SerializeField]
        private SimpleBtn buttonLeaderboard;
        [SerializeField]
        private DOEFade doeFade;
        [SerializeField]
        private DOEAnimation doeAnim;
        [SerializeField]
        private DOEAnimation pulseAnim;
        [Header("PlaneTournament")]
        [SerializeField]
        private tk2dSprite tournamentIconSprite;
        [SerializeField]
        private tk2dTextMesh tournamentTimerTextmesh;
        [Header("PlanetLabels")]
        [SerializeField]
        private tk2dTextMesh PlanetTitleTextMesh;
        [SerializeField]
        private tk2dTextMesh PlanetTitleContourTextMesh;
        [SerializeField]
        private tk2dTextMesh PlanetInfoTextMesh;
        [SerializeField]
        private tk2dTextMesh PlanetPercentTextMesh;
        /// <summary>
        /// Starts as an empty delegate so invoking it never hits null. OnEnable adds clickPanel to
        /// it, so invoking it acts like clicking the planet.
        /// </summary>
        public Action OnPlanetClickAction = new System.Action(() => { });
        public string unlockedOnTextValue;
        public string unlockedLevelTextValue;
        public string infoTextValue;
        public string percentTextValue;
        public Color titleColor;
        public Color titleOutlineColor;
        public bool needAnimationUnlocking;
        public Level.LevelName levelName;
        public string levelNameForMenu;
        public float screenPosition;
        /// <summary>
        /// Copied from the LevelInfo in SetContent and passed on when the level is started from
        /// clickPanel.
        /// </summary>
        CoreDataShop.PartType[] excludeParts;
        /// <summary>
        /// Seconds accumulated since the last tournament timer refresh in Update.
        /// </summary>
        private float realTime;
        /// <summary>
        /// Tracks whether the pulse tween is running. clickPanel uses it to choose between
        /// scrolling to this planet and launching it.
        /// </summary>
        private bool isPanelSelected;
        /// <summary>
        /// Remembers the last background tint so that Reset can restore the fade alpha from it.
        /// </summary>
        private Color bgColor = ColorPresets.NORMAL;

        /// <summary>
        /// Scale of the planet sprite at the screen edge (minScale) and at the centre (maxScale),
        /// blended in SetScrollingPercentage.
        /// </summary>
        public float minScale;
        public float maxScale = 1f;
        /// <summary>
        /// Viewport x range that Update maps onto -1..1 before applying fade and scale.
        /// </summary>
        public float minRange = 0.1f;
        public float maxRange = 0.9f;

        /// <summary>
        /// Starts true and is overwritten by SetContent, PrepareAnimationState and
        /// AnimationCompleteCallback. It gates touch down/up, launching, and showing the tournament
        /// timer.
        /// </summary>
        bool isPanelAvalibleCache = true;

        public override float Border
        {
            get { return this.border; }
        }

        public bool isPanelAvalible
        {
            get
            {
                {
                    return isPanelAvalibleCache;
                }
            }
            set
            {
                isPanelAvalibleCache = value;
            }
        }

        protected override void OnEnable()
        {
            // Every subscription here is removed in OnDisable, so re-enabling the card does not
            // stack handlers.
            OnPlanetClickAction += clickPanel;
            item.OnDown += itemDownAction;
            item.OnUp += itemUpAction;
            item.OnClick += itemClickAction;

            ExperienceManager.OnLevelChanged += userLevelChanged;

            RC.SDK.GameCenterSDK.ConnectWasSuccess += getRealTimeLeft;
            // Called once here so the tournament timer is filled in immediately rather than after
            // the first second of Update.
            getRealTimeLeft();
            buttonLeaderboard.OnButtonClick += btnLeaderboardClickAction;
        }

        protected override void OnDisable()
        {
            ExperienceManager.OnLevelChanged -= userLevelChanged;

            RC.SDK.GameCenterSDK.ConnectWasSuccess -= getRealTimeLeft;
            buttonLeaderboard.OnButtonClick -= btnLeaderboardClickAction;
            OnPlanetClickAction -= clickPanel;
            item.OnDown -= itemDownAction;
            item.OnUp -= itemUpAction;
            item.OnClick -= itemClickAction;
        }

        protected override void Update()
        {
            // Refreshes roughly once a second and keeps the remainder. For example, 1.02 triggers
            // a refresh and leaves 0.02. The check runs before the add, so the refresh lands one
            // frame after the threshold is crossed.
            if (this.realTime >= 1f)
            {
                getRealTimeLeft();
                this.realTime--;
            }
            else
            {
                this.realTime += Time.deltaTime;
            }

            // Viewport x of the planet sprite, taken from Camera.main, so a main camera must
            // exist.
            this.screenPosition = Camera.main.WorldToViewportPoint(this.backgroundSprite.transform.position).x;
            this.screenPosition = RC2Utill.RemapValue(this.screenPosition, this.minRange, this.maxRange, -1f, 1f);
            this.SetScrollingPercentage(this.screenPosition);
        }

        public void SetSelected(bool isSelected)
        {
            // A repeated request for the same state is ignored, so the tween is not restarted or
            // killed twice.
            if (this.isPanelSelected == isSelected)
            {
                return;
            }
            if (isSelected)
            {
                this.pulseAnim.DOPlay();
                this.isPanelSelected = isSelected;
            }
            else
            {
                this.pulseAnim.DOPause();
                // Kills the pulse tweens with complete set to true, so the sprite snaps to the
                // tween's end state instead of freezing mid-pulse.
                this.pulseAnim.DOKill(true);
                this.isPanelSelected = isSelected;
            }
        }

        void PositionLeaderBoardIconPlanetTitle(bool unlocked)
        {
            if (unlocked)
            {
                // For an unlocked card, lays out the leaderboard icon beside the title and then
                // nudges both 0.12 to the right.
                RC2Utill.PositionIconAndText(buttonLeaderboard.firstSprite, PlanetTitleTextMesh, RC2Utill.Anchor.Middle, 0.1f, true);
                buttonLeaderboard.transform.localPosition += new Vector3(0.12f, 0, 0);
                PlanetTitleTextMesh.transform.localPosition += new Vector3(0.12f, 0, 0);
            }
            else
            {
                // A locked card has no visible leaderboard icon, so the title is simply centred on
                // x = 0.
                Vector3 pos = PlanetTitleTextMesh.transform.localPosition;
                pos.x = 0;
                PlanetTitleTextMesh.transform.localPosition = pos;
            }
        }

        public void SetContent(LevelInfo level)
        {
            // Levels without shop info are skipped entirely, and the card keeps whatever content
            // it had before.
            if (!CoreDataShop.AllLevelsInfo.ContainsKey(level.LevelName))
            {
                return;
            }
            this.levelName = level.LevelName;
            this.levelNameForMenu = level.LevelMenuPlaneName;
            this.excludeParts = level.ExcludeParts;
            bool levelExists = CoreData.AllLevel.ContainsKey((int)this.levelName);
            bool levelUnlocked = false;
            bool isComplete = false;
            double recordTimePoint = 0.0;
            float recordMileage = 0f;
            // Defaults used when there is no saved LevelData: zero progress against
            // float.MaxValue, which makes the percent 0.
            float maxLength = float.MaxValue;
            titleColor = level.TextColor;
            titleOutlineColor = level.TextOutlineColor;
            int userLevelUnlocked = CoreDataShop.AllLevelsInfo[this.levelName].UserLevelUnlocked;
            backgroundSprite.SetSprite("planet_" + (int)this.levelName + "_new");
            PlanetTitleTextMesh.text = levelNameForMenu;
            PlanetTitleTextMesh.color = titleColor;
            PlanetTitleContourTextMesh.text = levelNameForMenu;
            PlanetTitleContourTextMesh.color = titleOutlineColor;
            if (levelExists)
            {
                LevelData thisLevelData = CoreData.AllLevel[(int)this.levelName];
                bool thisLevelPurchased = thisLevelData.Purchased;
                levelUnlocked = thisLevelData.UnlockedByUserLevel;
                isComplete = thisLevelData.WasComplete;
                recordMileage = thisLevelData.RecordMileage;
                maxLength = thisLevelData.MaxLenght;
                // Uses the last recorded time point, or 0 when none were recorded.
                recordTimePoint = (thisLevelData.RecordTimePoint.Count <= 0) ? 0.0 : thisLevelData.RecordTimePoint[thisLevelData.RecordTimePoint.Count - 1];
                // Marks a level complete when the record reaches the length within 0.01. For max
                // 1000, a record of 999.995 counts for every level. For the Tutorial the
                // difference is signed, so a record of 1200 also counts; for other levels Abs(1000
                // - 1200) = 200 does not.
                if (levelName == Level.LevelName.Tutorial)
                {
                    //for old users
                    if (!isComplete && (maxLength - recordMileage) < 0.01f && recordMileage > 0f && maxLength>0)
                    {
                        isComplete = thisLevelData.WasComplete = true;
                    }
                }
                else if (!isComplete && Mathf.Abs(maxLength - recordMileage) < 0.01f && recordMileage > 0f && maxLength > 0)
                {
                    isComplete = thisLevelData.WasComplete = true;
                }
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("NewMainMenuPlane.SetContent : current level " + this.levelName + " was loaded; MaxLength - " + maxLength + " recordMileage - " + recordMileage);
                }
                // A purchased level that is not yet flagged as unlocked gets both flags set, is
                // saved, and is sent to the server.
                if (thisLevelPurchased && !levelUnlocked)
                {
                    thisLevelData.UnlockedByUserLevel = (thisLevelData.Purchased = (levelUnlocked = true));
                    CoreDataSaver.SaveLevelByID((int)this.levelName);
                    SyncManager.SendDataToSrv();
                }
            }
            // Runs before the user-level unlock below, so a planet unlocked in this same call
            // still gets the centred locked layout until AnimationCompleteCallback calls this
            // again with true.
            PositionLeaderBoardIconPlanetTitle(levelUnlocked);
            // Reaching the required user level unlocks the level. It replaces any stored LevelData
            // with new LevelData(lv, true, true), sets needAnimationUnlocking, saves, and syncs.
            // Execution then continues into the unlocked branch below.
            if (ExperienceManager.Level >= userLevelUnlocked && !levelUnlocked)
            {
                int lv = (int)this.levelName;
                levelUnlocked = (this.needAnimationUnlocking = true);
                if (CoreData.AllLevel.ContainsKey(lv))
                {
                    CoreData.AllLevel[lv] = new LevelData(lv, true, true);
                }
                else
                {
                    CoreData.AllLevel.Add(lv, new LevelData(lv, true, true));
                }
                CoreDataSaver.SaveLevelByID((int)this.levelName);
                SyncManager.SendDataToSrv();
            }
            // Locked look: lock icon shown, leaderboard hidden, tinted background, the LOCKED
            // label, and the required user level substituted into the info text.
            if (!levelUnlocked)
            {
                this.lockedIconSprite.gameObject.SetActive(true);
                this.buttonLeaderboard.gameObject.SetActive(false);
                this.backgroundSprite.color = (this.bgColor = ColorPresets.TINTED_COLOR);
                // The ^C prefix is a tk2d inline colour code placed before the text.
                this.percentTextValue = string.Format("{0}{1}", "^CFFFFFFFF", TextPresets.Get(TextPresets.LOCKED));
                this.PlanetPercentTextMesh.text = this.percentTextValue;
                this.unlockedOnTextValue = TextPresets.Get(TextPresets.Unlocked_on).Replace(TextPresets.NUM, userLevelUnlocked.ToString());
                this.PlanetInfoTextMesh.text = this.unlockedOnTextValue;
                this.unlockedLevelTextValue = string.Empty;
                this.isPanelAvalible = false;
                // The Tournament card shows a fixed message in the info label instead of the
                // required level.
                if (levelName == RC.Level.Level.LevelName.Tournament)
                {
                    PlanetInfoTextMesh.text = "暂未开放，敬请期待";
                }
            }
            else
            {
                this.lockedIconSprite.gameObject.SetActive(false);
                buttonLeaderboard.gameObject.SetActive(true);
                this.backgroundSprite.color = (this.bgColor = ColorPresets.NORMAL);
                this.isPanelAvalible = true;
                // Completed levels show the completion text. The Tournament shows metres only, and
                // other levels show a percentage.
                if (isComplete)
                {
                    this.setCompleteText(recordTimePoint);
                }
                else if (levelName == RC.Level.Level.LevelName.Tournament)
                {
                    this.setRecordText(recordMileage, maxLength, true);
                }
                else
                {
                    setRecordText(recordMileage, maxLength);
                }
            }
        }

        /// <summary>
        /// Expects the -1..1 offset from Update. It sets the same alpha on every label and
        /// tournament element and scales the planet.
        /// </summary>
        public void SetScrollingPercentage(float percentage)
        {
            float opacity;
            // Fades much faster than it shrinks. A remapped value of 0.5 gives an alpha of 0.5,
            // and any magnitude of 1 or more gives 0.
            opacity = RC2Utill.RemapValue(percentage, -1, 1, -2.8f, 2.8f);
            opacity = 1f - Mathf.Min(Mathf.Abs(opacity), 1f);
            // Converts the offset into closeness to the centre. For example, 0.25 becomes 0.75,
            // giving a scale of minScale + 0.75 * (maxScale - minScale), which is 0.75 when the
            // range is 0..1.
            percentage = 1f - Mathf.Abs(percentage);
            Color col;
            col = this.PlanetTitleTextMesh.color;
            col.a = opacity;
            this.PlanetTitleTextMesh.color = col;
            col = this.PlanetTitleContourTextMesh.color;
            col.a = opacity;
            this.PlanetTitleContourTextMesh.color = col;
            col = this.PlanetInfoTextMesh.color;
            col.a = opacity;
            this.PlanetInfoTextMesh.color = col;
            col = this.PlanetPercentTextMesh.color;
            col.a = opacity;
            this.PlanetPercentTextMesh.color = col;
            col = this.buttonLeaderboard.firstSprite.color;
            col.a = opacity;
            this.buttonLeaderboard.firstSprite.color = col;
            col = this.tournamentTimerTextmesh.color;
            col.a = opacity;
            this.tournamentTimerTextmesh.color = col;
            col = this.tournamentIconSprite.color;
            col.a = opacity;
            this.tournamentIconSprite.color = col;
            this.backgroundSprite.scale = Vector3.one * (this.minScale + percentage * (this.maxScale - this.minScale));
        }

        /// <summary>
        /// Forces the locked look so the unlock tween starts from it. The card is marked
        /// unavailable so presses during the tween neither fire onDown/onUp nor launch the level.
        /// The unlock text values are stored only, not written to the labels.
        /// </summary>
        public void PrepareAnimationState()
        {
            this.lockedIconSprite.gameObject.SetActive(true);
            this.buttonLeaderboard.gameObject.SetActive(false);
            this.backgroundSprite.color = (this.bgColor = ColorPresets.TINTED_COLOR);
            bool levelExists = CoreData.AllLevel.ContainsKey((int)this.levelName);
            if (levelExists)
            {
                int userLevelUnlocked = CoreDataShop.AllLevelsInfo[this.levelName].UserLevelUnlocked;
                this.unlockedOnTextValue = TextPresets.Get(TextPresets.Unlocked_on).Replace(TextPresets.NUM, userLevelUnlocked.ToString());
                this.unlockedLevelTextValue = string.Empty;
            }
            this.isPanelAvalible = false;
        }

        /// <summary>
        /// The sequence waits 0.5 s, scales the lock to 2x over 0.3 s, fades it to transparent over
        /// 0.5 s, and restores the background over 0.3 s. That is 1.6 s in total before the
        /// callback runs.
        /// </summary>
        public void AnimateUnlocking()
        {
            this.PrepareAnimationState();
            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.5f);
            s.Append(this.lockedIconSprite.DOScale(Vector3.one * 2f, 0.3f));
            s.Append(this.lockedIconSprite.DOColor(new Color(0f, 0f, 0f, 0f), 0.5f));
            s.Append(this.backgroundSprite.DOColor(ColorPresets.NORMAL, 0.3f));
            s.Play().OnComplete(new TweenCallback(this.AnimationCompleteCallback));
        }

        /// <summary>
        /// Re-reads the saved progress and applies the unlocked state, using the same defaults as
        /// SetContent when no LevelData exists.
        /// </summary>
        private void AnimationCompleteCallback()
        {
            double recordTimePoint = 0.0;
            float recordMileage = 0f;
            float maxLength = float.MaxValue;
            bool levelExists = CoreData.AllLevel.ContainsKey((int)this.levelName);
            if (levelExists)
            {
                LevelData thisLevelData = CoreData.AllLevel[(int)this.levelName];
                recordMileage = thisLevelData.RecordMileage;
                maxLength = thisLevelData.MaxLenght;
                recordTimePoint = (thisLevelData.RecordTimePoint.Count <= 0) ? 0.0 : thisLevelData.RecordTimePoint[thisLevelData.RecordTimePoint.Count - 1];
            }
            this.lockedIconSprite.gameObject.SetActive(false);
            this.buttonLeaderboard.gameObject.SetActive(true);
            this.backgroundSprite.color = (this.bgColor = ColorPresets.NORMAL);
            this.isPanelAvalible = true;
            // Always shows the progress text here, never the completion text.
            if (this.levelName == RC.Level.Level.LevelName.Tournament)
            {
                this.setRecordText(recordMileage, maxLength, true);
            }
            else
            {
                this.setRecordText(recordMileage, maxLength);
            }
            // Applies the unlocked title and leaderboard layout that SetContent skipped for
            // planets unlocked in the same call.
            this.PositionLeaderBoardIconPlanetTitle(true);
        }

        public override void OnEnter()
        {
            this.openCloseAnimation.Open();
        }

        public override void OnExit()
        {
            this.openCloseAnimation.Close();
        }

        /// <summary>
        /// Sets the fade to the alpha of the last background tint, then completes doeAnim so it
        /// rests at its end state.
        /// </summary>
        public void Reset()
        {
            this.doeFade.DOESet(this.bgColor.a);
            this.doeAnim.DOComplete();
        }

        private void itemDownAction()
        {
            // Forwards presses to the base onDown/onUp only while the card is available.
            if (isPanelAvalible)
            {
                onDown.Invoke();
            }
        }

        private void itemUpAction()
        {
            if (isPanelAvalible)
            {
                onUp.Invoke();
            }

        }

        private void itemClickAction()
        {
            this.clickPanel();
        }

        private void btnLeaderboardClickAction(object e)
        {
            // On the Tournament card, the leaderboard button behaves like clicking the planet,
            // through OnPlanetClickAction and clickPanel.
            if (levelName == Level.LevelName.Tournament)
            {
                OnPlanetClickAction();
            }
            else
            {
                this.leaderboardClick(this.levelName);
            }
        }

        private void userLevelChanged()
        {
            if (isPanelAvalible)
            {
                return;
            }
        }

        private void clickPanel()
        {
            // Clicks are ignored while the generator exists and disallows scrolling. If no
            // generator exists, the click proceeds.
            if (NewMainMenuPlaneGenerator.Instance != null && !NewMainMenuPlaneGenerator.Instance.scrollAllowed)
            {
                return;
            }
            RC.AudioManager.PlayFx(AudioManager.ClipNameID.Click_base);
            // The first click on an unselected planet only scrolls it into view. A later click on
            // the selected card launches it if it is available.
            if (!this.isPanelSelected)
            {
                if (NewMainMenuPlaneGenerator.Instance != null)
                {
                    NewMainMenuPlaneGenerator.Instance.ScrollToPlanet(this);
                }
            }
            else if (isPanelAvalible)
            {
                if (levelName == Level.LevelName.Tournament)
                {
                    PageController.MoveToPageFunc(Pages.Instance.TournamentsLauncher);
                }
                else
                {
                    // Switches to normal mode and sets the current level with its excluded parts
                    // before loading the game scene, so the scene starts with that level.
                    RC.CoreData.gameMode = RC.CoreData.GameModes.Normal;
                    RC2Utill.SetCurrentLevelByMissionId((int)this.levelName, excludeParts);
                    SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);
                }
            }
        }

        private void leaderboardClick(object obj)
        {
        }

        private void setCompleteText(double recordTime)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("NewMainMenuPlane.setCompleteText : recordtime " + recordTime);
            }
            // Keeps a two-line coloured summary in infoTextValue, but the info label itself is
            // cleared below. Only the percent label shows 100%.
            this.infoTextValue = string.Format("{0}{1}\n{2}{3}", new object[]
			{
				"^C33FF00FF",
				TextPresets.Get(TextPresets.COMPLETED),
				"^CFFFFFFFF",
				TextPresets.Get(TextPresets.TIME_N).Replace(TextPresets.NUM, TextFormatter.FormatTimeForStopwatcher(recordTime))
			});
            percentTextValue = string.Format("{0}{1}", "^C33FF00FF", "100%");
            PlanetPercentTextMesh.text = percentTextValue;
            PlanetInfoTextMesh.text = string.Empty;
        }

        private void setRecordText(float record, float maxLenght = 1f, bool onlyMetrage = false)
        {
            // A zero length is replaced by float.MaxValue so the division cannot blow up, and the
            // percent then reads 0.
            if (maxLenght == 0)
            {
                maxLenght = float.MaxValue;
            }
            // The percent is truncated. A record of 450 against 1000 gives 45, and 999.9 gives 99.
            int i = (int)((record / maxLenght) * 100);
            // Metres-only mode shows a record of 450.7 as "450m".
            if (onlyMetrage)
            {
                infoTextValue = string.Format("{0} ({1}m)", TextPresets.Get(TextPresets.Progress), (int)record);
                percentTextValue = ((int)record).ToString() + "m";
                PlanetPercentTextMesh.text = percentTextValue;
                PlanetInfoTextMesh.text = string.Empty;
            }
            else
            {
                this.infoTextValue = string.Format("{0}: {1}% ({2}m)", TextPresets.Get(TextPresets.Progress), i, (int)record);
                percentTextValue = (string.Format("{0}{1}", "^CFFFFFFFF", i) + "%");
                PlanetPercentTextMesh.text = percentTextValue;
                PlanetInfoTextMesh.text = string.Empty;
            }
        }

        private void getRealTimeLeft()
        {
            if (levelName != Level.LevelName.Tournament)
            {
                return;
            }
            // With Game Center not initialized, timeLeft is -1, so the expired branch runs.
            float timeLeft = (!RC.SDK.GameCenterManager.WasInit) ? -1 : GlobalTimeCounter.GetLeftTime(CoreDataSocial.Tournament.LeftTime);
            if (timeLeft <= 0)
            {
                var status = TournamentsLauncherMenu.Instance.Status;
                tournamentIconSprite.gameObject.SetActive(false);
                // When time is up, the icon is always hidden. An Unavailable status hides the
                // timer. Any status other than the enum's default asks the launcher to refresh and
                // shows the please-wait text centred, and the default status changes nothing else.
                if (status == TournamentsLauncherMenu.TournamentsStatus.Unavailable)
                {
                    tournamentTimerTextmesh.gameObject.SetActive(false);
                }
                else if (status != default(TournamentsLauncherMenu.TournamentsStatus))
                {
                    TournamentsLauncherMenu.Instance.UpdateContent();
                    tournamentTimerTextmesh.text = TextPresets.Get(TextPresets.PLEASE_WAIT);
                    tournamentTimerTextmesh.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                // A running countdown is shown as hh:mm:ss beside its icon, but only on an
                // available card.
                if (isPanelAvalible)
                {
				    tournamentTimerTextmesh.gameObject.SetActive(true);
                    tournamentIconSprite.gameObject.SetActive(true);
                    tournamentTimerTextmesh.text = TextFormatter.FormatTimeHhmmss(timeLeft);
                      RC2Utill.PositionIconAndText(tournamentIconSprite, tournamentTimerTextmesh, RC2Utill.Anchor.Middle,0.1f,false, true);
                }
            }
        }

    }
}
