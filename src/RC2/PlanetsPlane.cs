/*
 * One planet tile in the level list. SetContent reads the level's shop info and saved LevelData,
 * marks the level complete when the record mileage reaches its length, and unlocks it by purchase
 * or by user level, saving and syncing each change. It then shows either progress or completion
 * text, or the locked view. Tap handlers are attached only while the tile is available. A tap
 * starts the level, and the leaderboard button opens the planet leaderboard. User level changes
 * unlock a locked tile while it is shown.
 */
using System;
using UnityEngine;
using RC;
using RC.DataItem;
using RC.UI;

using RC2;
using RC.Level;

namespace RC2
{
    [AddComponentMenu("RC2/Planets/PlanetsPlane")]
    [RequireComponent(typeof(tk2dUIItem))]
    public class PlanetsPlane : RC2StandartPlane
    {
        #region UINspector param

        [Header("PlaneNormalLevel")]

        [SerializeField] private tk2dSprite iconSprite;
        [SerializeField] private tk2dSprite lockedIconSprite;
        [SerializeField] private SimpleBtn buttonLeaderboard;

        [SerializeField] private ShadowTextMesh infoText;
        [SerializeField] private ShadowTextMesh unlockedOnText;
        [SerializeField] private ShadowTextMesh unlockedLevelText;

        [SerializeField] private DOEFade doeFade;
        [SerializeField] private DOEAnimation doeAnim;
        #endregion

        /// <summary>
        /// Set by SetContent; clickPanel, leaderboardClick and userLevelChanged all read it.
        /// </summary>
        private RC.Level.Level.LevelName levelName;

        private CoreDataShop.PartType[] excludeParts;//| exclude part for key spineMan. Used in GamePlay, but initialized here


        public override float Border
        {
            get
            {
                // Returns the border field, not a computed value.
                return border;
            }
        }

        /// <summary>
        /// Kept so Reset can restore the fade to this alpha: opaque when unlocked, 0.7 when locked.
        /// </summary>
        private UnityEngine.Color bgColor = ColorPresets.NORMAL;

        /// <summary> Флаг того, что плашка с уровенем активна</summary>
        private bool isPanelAvalibleCache = true;
        /// <summary>
        /// The setter shows or hides the info text and attaches or removes tap handling along with
        /// it.
        /// </summary>
        private bool isPanelAvalible
        {
            set
            {
                infoText.gameObject.SetActive(value);
                isPanelAvalibleCache = value;
                isClickEnable = value;
            }
            get
            {
                return isPanelAvalibleCache;
            }
        }

        private bool isClickEnableCache = false;
        private bool isClickEnable
        {
            set
            {
                // Guards against adding the same handlers twice, which would start the level twice
                // on one tap.
                if (isClickEnableCache == value)
                    return;

                isClickEnableCache = value;

                if (isClickEnableCache)
                {
                    item.OnDown += onDown.Invoke;
                    item.OnUp += onUp.Invoke;

                    item.OnClick += clickPanel;
                }
                else
                {
                    item.OnDown -= onDown.Invoke;
                    item.OnUp -= onUp.Invoke;

                    item.OnClick -= clickPanel;
                }
            }
        }

        protected override void OnEnable()
        {
            // Tap handling follows the enable state only for available tiles; locked tiles keep it
            // off.
            if (isPanelAvalibleCache)
            {
                isClickEnable = true;
            }

            buttonLeaderboard.OnButtonClick += leaderboardClick;

            ExperienceManager.OnLevelChanged += userLevelChanged;
        }

        protected override void OnDisable()
        {
            if (isPanelAvalibleCache)
            {
                isClickEnable = false;
            }

            buttonLeaderboard.OnButtonClick -= leaderboardClick;

            ExperienceManager.OnLevelChanged -= userLevelChanged;
        }
		

        #region DML
        public void SetContent(LevelInfo level)
        {
            // An unknown level returns early and leaves the tile unchanged.
            if (!CoreDataShop.AllLevelsInfo.ContainsKey(level.LevelName))
                return;

            this.levelName = level.LevelName;
			
            this.excludeParts = level.ExcludeParts;

            // At first this means saved data exists; inside the next block it is replaced by the
            // saved Purchased flag.
            bool purchased = CoreData.AllLevel.ContainsKey((int)levelName);
            bool unlocked = false;

            //info that need for view
            bool wasComplete = false;
            double totalRecordTime = 0d;
            float recordMileage = 0f;
            float maxLenght = float.MaxValue;

            int unlockedOnUserLevel = CoreDataShop.AllLevelsInfo[levelName].UserLevelUnlocked;

            bool isUnlockedNow = false; // разблокированна только что (пользователь перешел на данный уровень во время сессии)

            // A missing background sprite falls back to sprite 1 for both the background and the
            // icon.
            int bgSharedSpriteId = backgroundSprite.Collection.GetSpriteIdByName("background_" + (int)levelName, -1);
            if (bgSharedSpriteId == -1)
            {
                backgroundSprite.SetSprite("background_" + 1);
                iconSprite.SetSprite("planet_" + 1);
            }
            else
            {
                backgroundSprite.SetSprite(bgSharedSpriteId);
                iconSprite.SetSprite("planet_" + (int)levelName);
            }

            #region get levelData if purchased
            if (purchased)
            {
                LevelData data = CoreData.AllLevel[(int)levelName];

                purchased = data.Purchased;
                unlocked = data.UnlockedByUserLevel;

                wasComplete = data.WasComplete;
                recordMileage = data.RecordMileage;
                maxLenght = data.MaxLenght;

                // The last time point is the total record time; with no points it is 0.
                totalRecordTime = data.RecordTimePoint.Count > 0 ? data.RecordTimePoint[data.RecordTimePoint.Count - 1] : 0d;

                if (levelName == RC.Level.Level.LevelName.Tutorial)
                {
                    // The tutorial check is one-sided. With length 500 and record 510, the
                    // difference is -10, which counts as complete; on other levels only an
                    // absolute difference below 0.01 counts.
                    if (!wasComplete && maxLenght - recordMileage < 0.01f && recordMileage > 0f && maxLenght > 0f)
                    {
                        wasComplete = true;
                        data.WasComplete = true;
                    }
                }
                else
                {
                    if (!wasComplete && UnityEngine.Mathf.Abs(maxLenght - recordMileage) < 0.01f && recordMileage > 0f && maxLenght > 0f)
                    {
                        wasComplete = true;
                        data.WasComplete = true;
                    }
                }

                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("PlanetsPlane.SetContent : current level " + this.levelName + " was loaded; MaxLength - " + maxLenght + " recordMileage - " + recordMileage);
                }

                //проверка аккаунта и мгновенная покупка уровня
                if (purchased && !unlocked)
                {
                    // Purchased but not unlocked: both flags are set, then saved and sent to the
                    // server.
                    unlocked = data.UnlockedByUserLevel = data.Purchased = true;

                    CoreDataSaver.SaveLevelByID((int)this.levelName);

                    SyncManager.SendDataToSrv();
                }
            }
            #endregion

            // Unlock by user level replaces the saved entry with a new LevelData(levelID, true,
            // true). The texts below still use the record values read earlier.
            if (ExperienceManager.Level >= unlockedOnUserLevel && !unlocked)
            {
                int levelID = (int)this.levelName;

                
                unlocked = isUnlockedNow = true;

                if (CoreData.AllLevel.ContainsKey(levelID))
                {
                    CoreData.AllLevel[levelID] = new LevelData(levelID, true, true);
                }
                else
                {
                    CoreData.AllLevel.Add(levelID, new LevelData(levelID, true, true));
                }

                CoreDataSaver.SaveLevelByID((int)this.levelName);

                SyncManager.SendDataToSrv();
            }

            if (unlocked)
            {
                lockedIconSprite.gameObject.SetActive(false);
                buttonLeaderboard.gameObject.SetActive(true);
                // The colour is stored in bgColor too, so Reset restores the same alpha.
                backgroundSprite.color = bgColor = ColorPresets.NORMAL;
                isPanelAvalible = true;

                if (wasComplete)
                {
                    setCompleteText(totalRecordTime);
                }
                else
                {
                    setRecordText(recordMileage, maxLenght);
                }
            }
            else
            {
                lockedIconSprite.gameObject.SetActive(true);
                buttonLeaderboard.gameObject.SetActive(false);
                backgroundSprite.color = bgColor = ColorPresets.TRANSPARENT_0_7;
                unlockedOnText.setText(TextPresets.Get(TextPresets.Unlocked_on));
                // Tells the user which user level unlocks this planet.
                unlockedLevelText.setText(TextPresets.Get(TextPresets.Plane_new_part_Level) + " " + TextFormatter.FormatNumber(unlockedOnUserLevel));
                isPanelAvalible = false;
            }
        }

        public override void OnEnter()
        {
            openCloseAnimation.Open();
        }
        public override void OnExit()
        {
            openCloseAnimation.Close();
        }

        public void Reset()
        {
            // Returns the fade to this tile's stored alpha and finishes any running animation.
            doeFade.DOESet(bgColor.a);

            doeAnim.DOComplete(); 
        }
        #endregion

        #region action

        // + with lowLevel Experience
        private void userLevelChanged()
        {
            // Acts only on locked tiles. Once the user level is reached, the tile unlocks in
            // place, resets its saved entry and shows 0% progress.
            if (!isPanelAvalible)
            {
                if (CoreDataShop.AllLevelsInfo.ContainsKey(levelName))
                {
                    int unlockedOnUserLevel = CoreDataShop.AllLevelsInfo[levelName].UserLevelUnlocked;
                    if (ExperienceManager.Level >= unlockedOnUserLevel)
                    {
                        isPanelAvalible = true;

                        lockedIconSprite.gameObject.SetActive(false);
                        buttonLeaderboard.gameObject.SetActive(true);
                        backgroundSprite.color = ColorPresets.NORMAL;
                        //new level was unlocked
                        if (CoreData.AllLevel.ContainsKey((int)levelName))
                        {
                            CoreData.AllLevel[(int)levelName] = new LevelData((int)levelName, true, true);
                        }
                        else//first game on this level
                        {
                            CoreData.AllLevel.Add((int)levelName, new LevelData((int)levelName, true, true));
                        }
                        setRecordText(0f, 1f);

                        CoreDataSaver.SaveLevelByID((int)levelName);

                        SyncManager.SendDataToSrv();
                    }
                }
            }
        }

        private void clickPanel()
        {
            AudioManager.PlayFx(AudioManager.ClipNameID.Click_base);

            CoreData.gameMode = CoreData.GameModes.Normal;
            // Exclude parts from the level info are passed on here, unlike the leaderboard's play
            // path, which passes null.
            RC2Utill.SetCurrentLevelByMissionId((int)levelName, excludeParts);
            SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);
        }

        private void leaderboardClick(System.Object obj)
        {
            // Must run before the page move, so the leaderboard's OnEnable already reads this
            // planet.
            PlanetsLeaderboard.Instance.FillLeaderboard(levelName);

            PageController.MoveToPageFunc(Pages.Instance.PlanetLeaderboard);
        }

        #endregion

        private void setCompleteText(double recordTime)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("PlanetsPlane.setCompleteText : recordtime " + recordTime);
            }
            // tk2d inline colour tags give the completed line and the time line different colours.
            infoText.setText(string.Format("{0}{1}\n{2}{3}", "^C33FF00FF", TextPresets.Get(TextPresets.COMPLETED), "^CFFFFFFFF", TextPresets.Get(TextPresets.TIME_N).Replace(TextPresets.NUM, TextFormatter.FormatTimeForStopwatcher(recordTime))));
        }

        private void setRecordText(float record, float maxLenght = 1f)
        {
            // A zero length would divide by zero, so it becomes float.MaxValue and the percent is
            // 0.
            if (maxLenght == 0)
                maxLenght = float.MaxValue;

            // Truncates: record 250 of 1000 gives 25, and 99.9% shows as 99.
            int writePercent = (int)(record / maxLenght * 100);

            infoText.setText(string.Format("{0}: {1}% ({2}m)", TextPresets.Get(TextPresets.Progress), writePercent, (int)record));
        }
    }
}
