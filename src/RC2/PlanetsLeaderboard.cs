/*
 * Shows the leaderboard for one planet, driven by the Status state machine. FillLeaderboard stores
 * the planet in a static field and moves to Wait. Entering Wait subscribes to the SyncManager load
 * events and requests board data, or falls straight to Unavailable when GameCenterManager.WasInit
 * is false. The load result moves the status to Available or Unavailable. Available fills up to
 * three top lines, the lines around the user and the first-place block from
 * CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard. The play button goes through TryPlay to Play,
 * which switches to the game scene.
 */
using UnityEngine;
using RC.UI;
using RC.SDK;
using RC;
using RC.DataItem;

namespace RC2
{
    /// <summary>
    /// Планетный лидерборд.
    /// </summary>
    internal class PlanetsLeaderboard : MonoBehaviour 
    {
        //UI
        [SerializeField] Page page;

        /// <summary> Increase value for the first line. firstPlaceLineWidth = 6 default.</summary>
        [SerializeField] float firstPlaceLineWidth = 6f;
        //left
        const int DEFAULT_COUNT_OF_LEADERS = 3;
        [SerializeField] tk2dTextMesh planetName;
        /// <summary>
        /// Template line. createLines makes it lines[0] and clones it for every other slot.
        /// </summary>
        [SerializeField] LeaderboardLine competitorInfo;
        [SerializeField] ViewOfRover rover;
        /// <summary>
        /// Vertical step between rows. Both createLines and updatePositionOfUsedLines multiply a
        /// row index by it.
        /// </summary>
        [SerializeField] float spaceBetweenLines;
        [SerializeField] tk2dTextMesh firstPlaceNameText;
        [SerializeField] tk2dTextMesh firstPlaceResultText;
        [SerializeField] tk2dSprite planetBackground;
        /// <summary>
        /// Shown together with getBetterResultText only when the user has tried this level but has
        /// no place on the board.
        /// </summary>
        [SerializeField] tk2dTextMesh notInTopText;
        [SerializeField] tk2dTextMesh getBetterResultText;

        //Center
        [SerializeField] SimpleBtn playButton;
        [SerializeField] tk2dTextMesh pleasWaitText;
        [SerializeField] tk2dSlicedSprite fadeUnavalibleSlicedSprite;
        [SerializeField] tk2dSlicedSprite mdlfadeUnavalibleSlicedSprite;


        /// <summary>
        /// Both callbacks start as empty lambdas, so the setter can invoke them without a null
        /// check even when nothing has subscribed.
        /// </summary>
        public System.Action OnAvailable = () => { };
        public System.Action OnUnavailable = () => { };

        /// <summary> singleton</summary>
        private static PlanetsLeaderboard _instance;
        public static PlanetsLeaderboard Instance
        {
            // Awake assigns _instance itself, so after Awake this getter hands that component by
            // reference to RC2Utill.GetInstance.
            get { return RC2Utill.GetInstance(ref _instance); }
        }

        /// <summary> is for prevent out off range exception</summary>
        private LeaderboardLine[] lines;

        /// <summary> all data must display</summary>
        private int countOfLeaders;
        /// <summary> visible count</summary>
        private int countOfUsedLines = 0;


        /// <summary>
        /// Static, so the chosen planet survives between page openings. OnEnable reads it for the
        /// title and background, and each request and data lookup is keyed by it.
        /// </summary>
        private static RC.Level.Level.LevelName levelName;

        /// <summary>
        /// Starts as Start, the enum's default value, so the first UpdateContent takes the
        /// Start-to-Wait branch.
        /// </summary>
        private TournamentsStatus statusCache;

        public TournamentsStatus Status
        {
            get
            {
                return statusCache;
            }

            private set
            {
                // Assigning the current status is ignored. Calling UpdateContent while already in
                // Wait therefore sends no second request.
                if (statusCache == value)
                    return;

                var beforeStatus = statusCache;
                // Exit step: removes the handlers that entering this state added, so a late load
                // result from the old state can no longer change the status.
                switch(beforeStatus)//выход из состояния
                {
                    case TournamentsStatus.Wait:
                        SyncManager.PlanetLeaderboardDataLoaded -= WaitAction;
                        SyncManager.PlanetLeaderboardLoadFailed -= WaitFailedAction;
                        break;

                    case TournamentsStatus.TryPlay:
                        SyncManager.PlanetLeaderboardDataLoaded -= TryPlayAction;
                        SyncManager.PlanetLeaderboardLoadFailed -= TryPlayFailedAction;
                        break;
                }

                var pasStatus = statusCache;
                statusCache = value;

                // Unity's overloaded == makes a destroyed component equal null. The new status is
                // already stored, but UI changes and entry actions, including the event
                // subscriptions for Wait, are skipped.
                if (this == null) //призошел переход в состояние, но UI ещё об этом не знает
                {
                    return;
                }

                // Start, Unavailable or Available to Wait: hide play and lines, close the
                // unavailable screen and show the wait text while data loads.
                if ((pasStatus == TournamentsStatus.Start || pasStatus == TournamentsStatus.Unavailable || pasStatus == TournamentsStatus.Available) && value == TournamentsStatus.Wait)
                {
                    playButton.gameObject.SetActive(false);

                    UnavailableScreen.Close();

                    pleasWaitText.gameObject.SetActive(true);
                    hideInfo();
                }
                else if ((pasStatus == TournamentsStatus.Wait || pasStatus == TournamentsStatus.TryPlay) && value == TournamentsStatus.Unavailable)
                {
                    // The unavailable screen opens only while the page object is active. The text
                    // and lines are hidden either way.
                    if (gameObject.activeSelf)
                    {
                        UnavailableScreen.Open(this);
                    }

                    pleasWaitText.gameObject.SetActive(false);

                    hideInfo();
                }
                else if (pasStatus == TournamentsStatus.Wait && value == TournamentsStatus.Available)
                {
                    pleasWaitText.gameObject.SetActive(false);
                    playButton.gameObject.SetActive(true);
                    // Only Wait-to-Available fills the board, so data is shown only after a
                    // successful load.
                    updateInfo();
                }
                else if (pasStatus == TournamentsStatus.Available && value == TournamentsStatus.TryPlay)
                {
                    // Hides play so it cannot be pressed again while the TryPlay-to-Play step
                    // runs.
                    playButton.gameObject.SetActive(false);
                    pleasWaitText.gameObject.SetActive(true);
                }
                else if (pasStatus == TournamentsStatus.TryPlay && value == TournamentsStatus.Play)
                {

                }
                else
                {
                    // Any other pair only logs and returns before the entry step. statusCache
                    // already holds the new value and the exit step has run, so, for example,
                    // Available to Unavailable stores Unavailable but never calls OnUnavailable.
                    Debug.LogWarning("PlanetLeaderboard.set_Status : Not expected transition from " + pasStatus + " to " + value);
                    return;
                }

                // Entry step: runs only for the transitions accepted above.
                switch(statusCache)//вход в состояние
                {
                    case TournamentsStatus.Wait:
                        SyncManager.PlanetLeaderboardDataLoaded += WaitAction;
                        SyncManager.PlanetLeaderboardLoadFailed += WaitFailedAction;

                        // Without Game Center the setter sets Unavailable from inside itself. That
                        // nested call first runs the Wait exit step, removing the two handlers
                        // just added, and then takes the Wait-to-Unavailable branch.
                        if (GameCenterManager.WasInit)
                            SyncManager.GetPlanetsBoardData((int)levelName);
                        else
                            this.Status = TournamentsStatus.Unavailable;

                        break;

                    case TournamentsStatus.TryPlay:
                        // No handlers are added here. TryPlayAction sets Play at once, so TryPlay
                        // passes to Play inside the same assignment. Removing these unsubscribed
                        // delegates on exit is a no-op in C#.
                        TryPlayAction((int)levelName);
                        break;

                    case TournamentsStatus.Play:
                        CoreData.gameMode = CoreData.GameModes.Normal;
                        SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);
                        // The level is set with null exclude parts, unlike a tap on a PlanetsPlane
                        // tile, which passes its exclude parts.
                        RC2Utill.SetCurrentLevelByMissionId((int)levelName, null);
                        break;

                    case TournamentsStatus.Available:
                        OnAvailable();
                        break;

                    case TournamentsStatus.Unavailable:
                        OnUnavailable();
                        break;
                }
            }
        }

		void Awake()
        {
            #region set value to SlicedSprite
            if (fadeUnavalibleSlicedSprite != null)
            {
                // Covers the screen in world units: screen size divided by the camera zoom and
                // rounded up, so a 1136-pixel width at zoom 2 gives 568.
                fadeUnavalibleSlicedSprite.dimensions = new Vector2(Mathf.Ceil(CameraConfig.ScreenWidth  / CameraConfig.CameraZoomFactor), Mathf.Ceil(CameraConfig.ScreenHeight / CameraConfig.CameraZoomFactor));
            }
            if (mdlfadeUnavalibleSlicedSprite != null)
            {
                // Only the width is fitted to the screen; the middle fade keeps its own height.
                mdlfadeUnavalibleSlicedSprite.dimensions = new Vector2(Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor), mdlfadeUnavalibleSlicedSprite.dimensions.y);
            }
            #endregion

            notInTopText.gameObject.SetActive(false);
            getBetterResultText.gameObject.SetActive(false);

			// The page starts hidden. OnEnable runs later, when the page is shown.
			gameObject.SetActive(false);

            _instance = this;
            page.OnComeInStart = inComeInStart;
            page.OnGoOutStart = onGoOutStart;

            // lines is created only when this callback runs. hideInfo and updateInfo iterate it,
            // so no status change may reach them before then.
            SequenceInitializer.AddInitialization(SequenceInitializer.Priority.first, "PlanetsLeaderboard.Awake() creatLines", createLines);
        }

		void OnEnable()
        {
            // Uses the enum member name, both for the title and for the "background_rover_" sprite
            // name.
            planetName.text = levelName.ToString();
            planetBackground.SetSprite("background_rover_" + levelName);

            UnavailableScreen.FillText(TextPresets.SPLASH_TOURNAMENT_NETWORK_UNAVAILABLE, TextPresets.SPLASH_LEADERBOARD_need_login);

            notInTopText.gameObject.SetActive(false);
            getBetterResultText.gameObject.SetActive(false);

            GameCenterSDK.ConnectWasSuccess += GCWasConnectedAction;

            playButton.OnButtonClick += playButtonClick;

            GlobalTimeCounter.OnApplicationActive += onApplicationActive;

            // Reopening the page while in Wait or Available sends no new request; only
            // FillLeaderboard or a return to Unavailable triggers one.
            if (Status == TournamentsStatus.Start || Status == TournamentsStatus.Unavailable)//лишняя проверка. Внутри стоят проверки и странно иметь разноуровнеую связанность.
                UpdateContent();
        }

		/// <summary>
		/// Removes only the three subscriptions added in OnEnable. SyncManager handlers belong to
		/// the Wait state and stay attached if the page closes while waiting.
		/// </summary>
		void OnDisable()
        {
            // если не подписан то код всё рано отработает нормально
            GameCenterSDK.ConnectWasSuccess -= GCWasConnectedAction;

            playButton.OnButtonClick -= playButtonClick;

            GlobalTimeCounter.OnApplicationActive -= onApplicationActive;
        }

		/// <summary>
		/// Editor guide for firstPlaceLineWidth: two one-unit vertical lines, half a unit above the
		/// result text, at its x and at x plus the width.
		/// </summary>
		void OnDrawGizmos()
		{
			Vector3 pointFrom = firstPlaceResultText.transform.position;
			pointFrom.y += 0.5f;
			Vector3 pointTo = pointFrom + Vector3.down;
			Vector3 offSet = Vector3.right * firstPlaceLineWidth;
			Gizmos.DrawLine(pointFrom, pointTo);
			Gizmos.DrawLine(pointFrom + offSet, pointTo + offSet);
		}

        #region public DML
        /// <summary> Отслеживание подключения GC и мгновенное обновление данных произойдёт при следующем открытии сраницы</summary>
        public void UpdateContent()
        {
            // If the status is already Wait, the setter returns early and nothing is requested.
            Status = TournamentsStatus.Wait;
        }

        /// <summary> Metod перниесёт планетный лидерлорд в состояние Wait, что запросит актульную информацию</summary>
        /// # <param name="levelName"> Информация обновится после отображения данной планеты </param>
        public void FillLeaderboard(RC.Level.Level.LevelName levelName)
        {
            // The static field is written before the request, because the Wait entry step reads it
            // for the request id. If the status is already Wait, no request is made for the new
            // planet.
            PlanetsLeaderboard.levelName = levelName;
            UpdateContent();
        }
        #endregion

        #region private DML
        private void hideInfo()
        {
            // Needs lines to have been created by createLines.
            foreach (LeaderboardLine line in lines)
            {
                line.gameObject.SetActive(false);
            }

            firstPlaceNameText.gameObject.SetActive(false);
            firstPlaceResultText.gameObject.SetActive(false);

            rover.gameObject.SetActive(false);
        }

		private void updateInfo()
		{
			// Order matters: updateLeaders sets countOfLeaders and countOfUsedLines,
			// addBorderPosition in updateUserPlace depends on both, and positions are set last,
			// once the final count is known.
			updateLeaders();
			updateUserPlace();
			updateFirstPlace();
			updatePositionOfUsedLines();
		}

        /// <summary> first part</summary>
        private void updateLeaders()
        {
            // Indexes the board directly, relying on WaitAction having found the key before
            // Available. A null Leaders list returns early and leaves both counts from the
            // previous fill.
            if (CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Leaders == null)
                return;

            //закрашиваем все линии повтроно неша тагая легенькая оптимизация
            foreach (LeaderboardLine line in lines)
            {
                // Clears the green highlight left on a line by an earlier fill before a new user
                // line is chosen.
                line.SetColor(ColorPresets.NORMAL);
            }

            // Caps at three: five leaders give 3, two leaders give 2. The border lines are
            // appended after these.
            countOfLeaders = Mathf.Min(CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Leaders.Count, DEFAULT_COUNT_OF_LEADERS);
			countOfUsedLines = countOfLeaders;

            for (int i = 0 ; i < countOfLeaders ; i++)
            {
                // SetText returns the line, so it can be activated in the same chain. The rank
                // shown is the index plus one.
                lines[i].SetText(i + 1,
                                 CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Leaders[i].Name,
                                 getCompetitorResult(CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Leaders[i])
                                ).gameObject.SetActive(true);
            }
        }

        private string getCompetitorResult(LeaderboardData.NameResult competitor)
        {
            // A negative ResultTime marks a mileage result, shown as a number with "m"; otherwise
            // the time is shown in stopwatch format.
            return competitor.ResultTime < 0 ? TextFormatter.FormatNumber(competitor.ResultMileage) + "m" : TextFormatter.FormatTimeForStopwatcher(competitor.ResultTime);
        }

		#region part 3
		/// <summary> part 2</summary>
		private void updateUserPlace()
        {
            // User rows need Game Center. Without it, only the leaders and the first place are
            // shown.
            if (!GameCenterManager.WasInit)
                return;

            int positionOfUser = -1;
            LeaderboardLine userLine = null;

            if (CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard.ContainsKey(levelName) && CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Position_My != null)
            {
                positionOfUser = System.Convert.ToInt32(CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Position_My.Position);

                if (CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Position_Down != null)
                {
                    addBorderPosition(positionOfUser - 1, CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Position_Down.Name,
                                      getCompetitorResult(CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Position_Down));
                }
                userLine = addBorderPosition(positionOfUser, CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Position_My.Name,
                                      getCompetitorResult(CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Position_My));
                if (CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Position_Up != null)
                {
                    addBorderPosition(positionOfUser + 1, CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Position_Up.Name,
                                      getCompetitorResult(CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Position_Up));
                }
            }
            else if (CoreData.AllLevel.ContainsKey((int)levelName) && CoreData.AllLevel[(int)levelName].CountOfTry > 0)
            {
                // The user has played but has no position, so the hint texts replace any user rows
                // and no line is highlighted.
                notInTopText.text = TextPresets.Get(TextPresets.SPLASH_LEADERBOARD_you_are_not_in_top);
                getBetterResultText.text = TextPresets.Get(TextPresets.SPLASH_LEADERBOARD_get_betterr_result);

                notInTopText.gameObject.SetActive(true);
                getBetterResultText.gameObject.SetActive(true);

                return;
            }

            // The user is among the leaders, so addBorderPosition refused the row. At place 2,
            // lines[1] is highlighted instead.
            if (userLine == null && positionOfUser >= 1 && positionOfUser <= countOfLeaders)
                userLine = lines[positionOfUser - 1];

            if (userLine != null)
                userLine.SetColor(ColorPresets.LIGHT_GREEN);
        }

        /// <summary> part 1</summary>
        private void updateFirstPlace()
        {
            // A null Winner leaves the first-place block as it was, including any text from an
            // earlier fill.
            if (CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Winner == null)
                return;
            
            if (GameCenterManager.WasInit)
            {
                string firstPlaceName = CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Winner.Name;
                if (firstPlaceName != null)
                {
                    firstPlaceNameText.gameObject.SetActive(true);
                    firstPlaceNameText.text = firstPlaceName;

                    firstPlaceResultText.gameObject.SetActive(true);
                    firstPlaceResultText.text = getCompetitorResult(CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Winner);
                    
                    if (CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Winner.GetRoverParts() != null)
                    {
                        rover.gameObject.SetActive(true);
                        rover.BuildView(CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard[levelName].Winner.GetRoverParts());
                    }
                }
            }

            // Measures whatever text the two fields now hold, even if they were not filled above.
            float spaceToMove = firstPlaceLineWidth;
            spaceToMove -= firstPlaceResultText.GetEstimatedMeshBoundsForString(firstPlaceResultText.text).size.x;
            spaceToMove -= firstPlaceNameText.GetEstimatedMeshBoundsForString(firstPlaceNameText.text).size.x;

            if (spaceToMove < 0)
            {
                // With width 6, a result 2.5 wide and a name 4.5 wide, spaceToMove is -1, so 1 is
                // passed to shorten the name with an ellipsis.
                RC2Utill.SetTextAndPastEllipsis(firstPlaceNameText, -spaceToMove, firstPlaceNameText.text);
            }
        }

		
		#endregion

		/// <summary> part 4</summary>
		private void updatePositionOfUsedLines()
		{
			int i;
			for (i = 0; i < countOfLeaders; i++)
			{
				// With a spacing of 1, leaders sit at 0, 1 and 2.
				lines[i].SetPosition(i * spaceBetweenLines);
			}

			for (; i < countOfUsedLines; i++)
			{
				// Border rows get one extra step, leaving a gap: with three leaders and spacing 1,
				// index 3 sits at 4 rather than 3.
				lines[i].SetPosition(i * spaceBetweenLines + spaceBetweenLines);
			}
		}

        private LeaderboardLine addBorderPosition(int position, string name, string result)
        {
            // Places inside the leader range are already shown, and missing names are skipped.
            // Both return null, which updateUserPlace treats as no row.
            if (position <= countOfLeaders || name == null)
                return null;

            // Takes the next free line. At most three border rows follow at most three leaders,
            // which fits the six slots.
            LeaderboardLine output = lines[countOfUsedLines];
            output.SetText(position, name, result).gameObject.SetActive(true);

            countOfUsedLines++;

            return output;
        }
        #endregion

        #region MONO
        /// <summary> Создания линий лидеров. для оптимизации, для бабленка (для чисток в логах)</summary>
        private void createLines()
        {
            // Six slots, twice DEFAULT_COUNT_OF_LEADERS: up to three leaders plus up to three rows
            // around the user.
            lines = new LeaderboardLine[DEFAULT_COUNT_OF_LEADERS * 2];
            lines[0] = competitorInfo;
            
            for (int i = 1 ; i < lines.Length ; i++)
            {
                lines[i] = RC2Utill.CopyToSameParent(competitorInfo);
            }

			for (int j = 0; j < lines.Length; j++)
			{
				// Sets default positions; updatePositionOfUsedLines later moves the used lines.
				lines[j].SetPosition(j * spaceBetweenLines);
			}
        }
        #endregion

        #region action DML
        private void WaitAction(int levelId)
        {
            // The levelId argument is ignored. Success means the board now holds an entry for the
            // stored planet.
            if(CoreDataSocial.PlanetsLeaderboard.AllPlanetsBoard.ContainsKey(levelName))
            {
                Status = TournamentsStatus.Available;
            }
            else
            {
                Status = TournamentsStatus.Unavailable;
            }
        }

        private void WaitFailedAction(int levelId)
        {
            Status = TournamentsStatus.Unavailable;
        }

        private void TryPlayAction(int levelId)
        {
            // Moves straight to Play; nothing in this method can fail.
            Status = TournamentsStatus.Play;
        }

        private void TryPlayFailedAction(int levelId)
        {
            Status = TournamentsStatus.Unavailable;
        }

        private void onApplicationActive(int stat)
        {
            // Retries a failed load when the application becomes active again with a positive
            // stat.
            if (Status == TournamentsStatus.Unavailable && stat > 0)
            {
                Status = TournamentsStatus.Wait;
            }
        }

        private void GCWasConnectedAction()
        {
            // Retries once Game Center connects, and only from Unavailable, so a page showing data
            // is left alone.
            if(Status == TournamentsStatus.Unavailable && GameCenterManager.WasInit)
            {
                Status = TournamentsStatus.Wait;
            }
        }

        private void playButtonClick(System.Object obj)
        {
            // Only the Available-to-TryPlay transition is accepted. From any other state the
            // setter logs a warning.
            Status = TournamentsStatus.TryPlay;
        }

        private void inComeInStart()
        {
            BarController.Instance.gameObject.SetActive(false);
            KTplayButtonController.Show(this);
        }

        private void onGoOutStart()
        {
            // Ensures the unavailable overlay does not stay open after this page is left.
            UnavailableScreen.Close();
        }
        #endregion

        #region enum
        public enum TournamentsStatus
        {
            /// <summary>
            /// Default value, and the starting state of statusCache.
            /// </summary>
            Start,
            Wait,//загрузка дынных
            Unavailable,
            Available,
            TryPlay,
            Play,
        }
        #endregion
    }
}
