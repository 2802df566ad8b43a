/*
 * Runs the tournament launcher page through a state machine held in Status. The page loads
 * tournament data, shows the leaders, the user's place, yesterday's winner, the gravity and a
 * countdown, and starts a tournament game. The Status setter removes the load handlers of the
 * state it leaves and applies the UI change for the transition. For Wait and TryPlay it subscribes
 * new handlers and requests data, and those handlers move the status on to Available, Play or
 * Unavailable. Awake registers the creation of the six leaderboard rows at first priority and the
 * first UpdateContent at last priority. Update checks the remaining time about once a second while
 * updateTimer is set.
 */
using System;
using UnityEngine;

using RC;
using RC.DataItem;
using RC.UI;
using SDK = RC.SDK;

namespace RC2
{
	public class TournamentsLauncherMenu : MonoBehaviour
	{
		#region enums
		public enum TournamentsStatus 
		{
			/// <summary>
			/// This is the default value of statusCache, so a new menu starts here until the first
			/// UpdateContent moves it to Wait.
			/// </summary>
			Start,
			/// <summary>
			/// Data has been requested. The play button is hidden and the please-wait text is shown
			/// until SyncManager reports success or failure.
			/// </summary>
			Wait,
			/// <summary>
			/// Reached when a load fails or the game center is not initialized. A connection,
			/// application activation or OnEnable can move it back to Wait.
			/// </summary>
			Unavailable,
			Available,		// play-button and content
			TryPlay,		// wait for data before playing
			Play,			// play
		}
		#endregion
		#region Consts
		/// <summary>
		/// The most top ranks shown. With up to three rows around the user, this fills the six rows
		/// that createLines makes.
		/// </summary>
		private const int DEFAULT_COUNT_OF_LEADERS = 3;
		#endregion
		#region SerializeFields
		[SerializeField]
		private Page page;
		
		[SerializeField]
		private LeaderboardLine prefab;
		[SerializeField]
		private ViewOfRover view;
		[SerializeField]
		private float spaceBetweenLines;
		[SerializeField]
		private tk2dTextMesh lastWinnerNameText;
		[SerializeField]
		private tk2dTextMesh lastWinnerResultText;
		[SerializeField]
		private tk2dTextMesh notInTopText;
		[SerializeField]
		private tk2dTextMesh getBetterResultText;
		[SerializeField]
		private SimpleBtn playButton;
		
		[SerializeField]
		private tk2dTextMesh pleasWaitText;

		[SerializeField]
		private tk2dSlicedSprite fadeUnavalibleSlicedSprite;
		
		[SerializeField]
		private tk2dSlicedSprite mdlfadeUnavalibleSlicedSprite;
		
		[Header("Timer")][SerializeField]
		private tk2dBaseSprite timerIcon;
		[SerializeField]
		private tk2dTextMesh timerValueText;
		
		[Header("Gravity")][SerializeField]
		private tk2dTextMesh gravityLabelText;
		[SerializeField]
		private tk2dTextMesh gravityValueText;
		
		
		#endregion
		#region private fields
		/// <summary>
		/// Pooled rows. Indices below countOfLeaders hold the top ranks, and the rows from there up
		/// to countOfUsedLines hold the user and the user's neighbours.
		/// </summary>
		private LeaderboardLine[] lines;
		private int countOfLeaders;
		private int countOfUsedLines;
		[SerializeField]
		private float lastWinnerLineWidth = 6f;
		/// <summary>
		/// Seconds counted since the last timer refresh in Update.
		/// </summary>
		private float realTime;
		/// <summary>
		/// hideInfo clears this and updateInfo sets it, so the countdown only runs while content is
		/// shown.
		/// </summary>
		private bool updateTimer = true;
		#endregion
		#region Statuses
		/// <summary>
		/// Both actions start as empty delegates, so the setter can call them without a null check.
		/// </summary>
		public Action OnAvailable = () => {};
		
		public Action OnUnavailable = () => {};
		
		private TournamentsStatus statusCache;
		public TournamentsStatus Status 
		{ get{return statusCache;} 
			// Setting the same value does nothing. Otherwise the value is stored even when the
			// transition is not an expected one. That case is only logged, and the UI change and
			// the follow-up switch are both skipped.
			private set 
			{
				if (statusCache == value) 
				{
					return;
				}
				// lost last non-finish state
				TournamentsStatus last = statusCache;
				// Handlers are removed before the new value is stored, so a late load result
				// cannot act on a state that has already been left.
				switch (last)
				{
				case TournamentsStatus.Wait: 
					SyncManager.TournamentDataLoaded -= WaitAction;
					SyncManager.TournamentDataLoadFailed -= WaitFailedAction;
					break;
				case TournamentsStatus.TryPlay:
					SyncManager.TournamentDataLoaded -= TryPlayAction;
					SyncManager.TournamentDataLoadFailed -= TryPlayFailedAction; 
					break;
				}
				// set
				TournamentsStatus next = statusCache;
				// Despite its name, next holds the previous status here. The transition checks
				// below compare it with value.
				statusCache = value;
				
				// Unity's overloaded equality is true for a destroyed component. A destroyed menu
				// therefore keeps the new value but touches no UI and subscribes to nothing.
				if (this == null)
				{
					return;
				}
				
				// Expected transitions are: Start, Unavailable or Available to Wait; Wait or
				// TryPlay to Unavailable; Wait to Available; Available to TryPlay; and TryPlay to
				// Play. Any other pair, such as Play to Wait, ends in the warning below.
				if ((next == TournamentsStatus.Start || next == TournamentsStatus.Unavailable || next == TournamentsStatus.Available)
				    && value == TournamentsStatus.Wait)
				{
					playButton.gameObject.SetActive(false);
					UnavailableScreen.Close();
					pleasWaitText.gameObject.SetActive(true);
					hideInfo();
				}
				else if ((next == TournamentsStatus.Wait || next == TournamentsStatus.TryPlay)
				         && value == TournamentsStatus.Unavailable)
				{
					// The unavailable splash only opens while the menu object itself is active.
					if (gameObject.activeSelf)
						UnavailableScreen.Open(this);
					
					pleasWaitText.gameObject.SetActive(false);
					hideInfo();
				}
				else if (next == TournamentsStatus.Wait && value == TournamentsStatus.Available)
				{
					pleasWaitText.gameObject.SetActive(false);
					playButton.gameObject.SetActive(true);
					updateInfo();
				}
				else if (next == TournamentsStatus.Available && value == TournamentsStatus.TryPlay)
				{
					playButton.gameObject.SetActive(false);
					pleasWaitText.gameObject.SetActive(true);
				}
				else if (!(next == TournamentsStatus.TryPlay && value == TournamentsStatus.Play))
				{
					Debug.LogWarning("TournamentsLauncherMenu.set_Status : Not expected transition from " + next + " to " + value);
					return;
				}

				// This runs only for expected transitions, and it works on the newly stored
				// status.
				switch (statusCache)
				{
				case TournamentsStatus.Wait:
					SyncManager.TournamentDataLoaded += WaitAction;
					SyncManager.TournamentDataLoadFailed += WaitFailedAction;
					// If the game center is not initialized, the setter calls itself with
					// Unavailable. That call removes the handlers just added and runs the
					// Wait-to-Unavailable branch.
					if (SDK.GameCenterManager.WasInit)
						SyncManager.GetTournamentData();
					else
						Status = TournamentsStatus.Unavailable;
					break;
					
				// Works the same as Wait, except that a successful load moves on to Play instead
				// of Available.
				case TournamentsStatus.TryPlay:
					SyncManager.TournamentDataLoaded += TryPlayAction;
					SyncManager.TournamentDataLoadFailed += TryPlayFailedAction;
					if (SDK.GameCenterManager.WasInit)
						SyncManager.GetTournamentData();
					else
						Status = TournamentsLauncherMenu.TournamentsStatus.Unavailable;
					break;
					
				// The tournament game mode is set before the switch to the game scene and the
				// level selection.
				case TournamentsStatus.Play:
					CoreData.gameMode = CoreData.GameModes.Tournament;
					SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);
					RC2Utill.SetCurrentLevelByMissionId(8000, null);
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
		#endregion
		#region Singleton
		private static TournamentsLauncherMenu instanceCache;
		public static TournamentsLauncherMenu Instance 
		{
			get
			{
				// The helper gets the cache by reference. Awake also stores this instance in the
				// cache directly.
				return RC2Utill.GetInstance<TournamentsLauncherMenu>( ref instanceCache );
			}
		}
		#endregion
		
		
		#region Monobehaviours events execution order methods
		void Awake()
		{
			if (fadeUnavalibleSlicedSprite != null)
			{
				// Sizes the fade to the whole screen in camera units. A 1024 by 768 screen with
				// zoom factor 2 gives 512 by 384, rounded up.
				fadeUnavalibleSlicedSprite.dimensions = new Vector2(Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor), Mathf.Ceil(CameraConfig.ScreenHeight / CameraConfig.CameraZoomFactor));
			}
			
			if (mdlfadeUnavalibleSlicedSprite != null)
			{
				// Only the width follows the screen. The sprite's own height is kept.
				mdlfadeUnavalibleSlicedSprite.dimensions = new Vector2(Mathf.Ceil(CameraConfig.ScreenWidth / CameraConfig.CameraZoomFactor), mdlfadeUnavalibleSlicedSprite.dimensions.y);
			}
			
			notInTopText.gameObject.SetActive(false);
			getBetterResultText.gameObject.SetActive(false);
			// The menu starts inactive. Its OnEnable status logic runs when it is next activated.
			gameObject.SetActive(false);
			
			instanceCache = this;
			
			page.OnComeInStart = inComeInStart;
			page.OnGoOutStart = onGoOutStart;
			// createLines is registered first and UpdateContent last because UpdateContent moves
			// to Wait, and hideInfo then iterates lines, which must already exist.
			SequenceInitializer.AddInitialization(SequenceInitializer.Priority.first, "TournamentsLauncherMenu.Awake() creatLines", delegate { createLines(); } );
			SequenceInitializer.AddInitialization(SequenceInitializer.Priority.last, "TournamentsLauncherMenu.Awake() UpdateContent", delegate { UpdateContent(); } );
		}
		
		void OnEnable() 
		{
			UnavailableScreen.FillText(TextPresets.SPLASH_TOURNAMENT_NETWORK_UNAVAILABLE, TextPresets.SPLASH_TOURNAMENT_need_login);
			
			// OnDisable removes these subscriptions, so retries from a connection, from app
			// activation and from the play button only happen while the menu is enabled.
			SDK.GameCenterSDK.ConnectWasSuccess += GCWasConnectedAction;
			playButton.OnButtonClick += playButtonClick;
			GlobalTimeCounter.OnApplicationActive += onApplicationActive;
			// -> Available or Unavailable, depending on situation
			if (Status == TournamentsStatus.Start || Status == TournamentsStatus.Unavailable)
				UpdateContent();
			// сразу обновляем визуальный статус, чтобы не ждать frame обновления
			if (updateTimer)
				updateRealTimeLeft();
		}
		
		void Update()
		{
			if (!updateTimer)
				return;
			// Refreshes about once a second. Subtracting one keeps the remainder: 0.98 plus a 0.05
			// frame gives 1.03, which triggers a refresh and leaves 0.03.
			if (realTime >= 1)
			{
				updateRealTimeLeft();
				realTime--;
			}
			else
			{
				realTime += Time.deltaTime;
			}
		}
		
		void OnDisable()
		{
			SDK.GameCenterSDK.ConnectWasSuccess -= GCWasConnectedAction;
			playButton.OnButtonClick -= playButtonClick;
			GlobalTimeCounter.OnApplicationActive -= onApplicationActive;
		}
		#endregion
		
		#region Gizmo
		/// <summary>
		/// Draws two vertical lines, one unit high and lastWinnerLineWidth apart, starting half a
		/// unit above the winner name. In the editor they show the width that updateYesterdayWinner
		/// fits the name and result into.
		/// </summary>
		void OnDrawGizmos()
		{
			Vector3 from = lastWinnerNameText.transform.position;
			from.y += 0.5f;// default size 1
			
			Vector3 to = from + Vector3.down;
			Vector3 right = Vector3.right * lastWinnerLineWidth;
			
			Gizmos.DrawLine(from, to);
			Gizmos.DrawLine(from + right, to + right);
		}
		#endregion
		
		#region Methods
		//! UpdateStatus and call UpdateContent
		public void UpdateContent() 
		{ 
			// This starts a load only from Start, Unavailable or Available. From Wait the setter
			// ignores it, and from TryPlay or Play the transition is logged and nothing is loaded.
			Status = TournamentsStatus.Wait;
		}
		#endregion
		#region
		private void hideInfo()
		{
			// Assumes createLines has already run, because the foreach throws while lines is still
			// null.
			foreach (LeaderboardLine line in lines)
			{
				line.gameObject.SetActive(false);
			}
			
			lastWinnerNameText.gameObject.SetActive(false);
			lastWinnerResultText.gameObject.SetActive(false);
			view.gameObject.SetActive(false);
			
			gravityLabelText.gameObject.SetActive(false);
			gravityValueText.gameObject.SetActive(false);
			timerIcon.gameObject.SetActive(false);
			timerValueText.gameObject.SetActive(false);
			// Stops Update and OnEnable from checking the countdown while data is reloading.
			updateTimer = false;
		}
		
		private void updateInfo()
		{
			gravityLabelText.gameObject.SetActive(true);
			gravityValueText.gameObject.SetActive(true);
			timerIcon.gameObject.SetActive(true);
			timerValueText.gameObject.SetActive(true);
						
			updateTimer = true;
			updateRealTimeLeft();
			updateGravityTexts();
			// Order matters here. updateLeaders resets countOfLeaders and countOfUsedLines,
			// updateUserPlace adds rows after them, and updatePositionOfUsedLines places the rows
			// using both counts.
			updateLeaders();
			updateUserPlace();
			updateYesterdayWinner();
			updatePositionOfUsedLines();
		}

		private void updateRealTimeLeft()
		{
			// according to server date
			float realTime = GlobalTimeCounter.GetLeftTime(CoreDataSocial.Tournament.LeftTime);
			// When the tournament ends the menu reloads, which moves it to Wait, unless a play
			// request is already under way.
			if (realTime <= 0)
			{
				if (Status != TournamentsStatus.TryPlay && Status != TournamentsStatus.Play)
					UpdateContent();
				return;
			}
			
			// The seconds left are shown as hours, minutes and seconds, with the icon placed
			// beside the text using Anchor.Rigth.
			timerValueText.text = TextFormatter.FormatTimeHhmmss(realTime);
			RC2Utill.PositionIconAndText(timerIcon, timerValueText, RC2Utill.Anchor.Rigth, 0.1f);
		}
		
		private void updateGravityTexts()
		{
			// A colon is added to the label, and the value is shown exactly as the tournament data
			// gives it.
			gravityLabelText.text = TextPresets.Get(TextPresets.GRAVITY) + ':';
			gravityValueText.text = CoreDataSocial.Tournament.tournamentData.GravityForce;
			RC2Utill.PositionTextAndText(gravityLabelText, gravityValueText, RC2Utill.Anchor.Left, 0.1f);
		}
		
		private void updateLeaders()
		{
			// Both counts are reset first, so missing leader data leaves no rows counted when
			// updateUserPlace adds its rows.
			countOfLeaders = 0;
			countOfUsedLines = 0;
			if (CoreDataSocial.Tournament.tournamentData.Leaders == null) 
				return;
			// At most three rows are used: five leaders show ranks 1 to 3, and two leaders show
			// ranks 1 and 2.
			countOfLeaders = Mathf.Min(CoreDataSocial.Tournament.tournamentData.Leaders.Count, DEFAULT_COUNT_OF_LEADERS);
			countOfUsedLines = countOfLeaders;
			for (int i = 0; i < countOfLeaders; i++)
			{
				// Ranks start at one and results get an M suffix. The object that SetText returns
				// is activated in the same statement.
				lines[i].SetText(i + 1, CoreDataSocial.Tournament.tournamentData.Leaders[i].Name, CoreDataSocial.Tournament.tournamentData.Leaders[i].Result + "M").gameObject.SetActive(true);
			}
		}
		
		private void updateUserPlace()
		{
			// Without the game center, neither the user's rows nor the not-in-top message is
			// shown.
			if (!SDK.GameCenterManager.WasInit)
				return;

			if (RC.UI.SplashDevMenu.isLogDebugInfo)
				Debug.Log("TournamentsLauncherMenu.updateUserPlace : currentSeed = " + CoreDataSocial.Tournament.tournamentData.Seed + ", oldSeed = " + CoreDataSocial.Tournament.OldSeed);
			int indexOfUser = -1;
			LeaderboardLine lineOfUser = null;
			// Rows are added in rank order: one rank less than the user, the user, then one rank
			// more. With three leaders and the user in fifth place, rows 3, 4 and 5 get ranks 4, 5
			// and 6, which fills all six rows.
			if (CoreDataSocial.Tournament.tournamentData.Position_My != null)
			{
				notInTopText.gameObject.SetActive(false);
				getBetterResultText.gameObject.SetActive(false);
				
				// Convert.ToInt32 gives the rank that addBorderPosition compares with
				// countOfLeaders.
				indexOfUser = Convert.ToInt32(CoreDataSocial.Tournament.tournamentData.Position_My.Position);
				
				// ? move down
				if (CoreDataSocial.Tournament.tournamentData.Position_Down != null)
				{
					addBorderPosition(indexOfUser - 1, 
					                  CoreDataSocial.Tournament.tournamentData.Position_Down.Name,
					                  CoreDataSocial.Tournament.tournamentData.Position_Down.Result);
				}
				// add use to list
				lineOfUser = addBorderPosition(indexOfUser, 
				                               CoreDataSocial.Tournament.tournamentData.Position_My.Name,
				                               CoreDataSocial.Tournament.tournamentData.Position_My.Result);
				// ? add up
				if (CoreDataSocial.Tournament.tournamentData.Position_Up != null)
				{
					addBorderPosition(indexOfUser + 1, 
					                  CoreDataSocial.Tournament.tournamentData.Position_Up.Name,
					                  CoreDataSocial.Tournament.tournamentData.Position_Up.Result);
				}
			}
			else if (CoreDataSocial.Tournament.tournamentData.Seed == CoreDataSocial.Tournament.OldSeed) 
			{
				// With no position for the user and an unchanged seed, both not-in-top messages
				// are shown and no row is coloured. With a changed seed, the method continues
				// below, and since indexOfUser stays -1, nothing is coloured.
				notInTopText.text = TextPresets.Get(TextPresets.SPLASH_LEADERBOARD_you_are_not_in_top);
				getBetterResultText.text = TextPresets.Get(TextPresets.SPLASH_LEADERBOARD_get_betterr_result);
				notInTopText.gameObject.SetActive(true);
				getBetterResultText.gameObject.SetActive(true);
				return;
			}
			
			// coloring user line
			if (lineOfUser == null)
			{
				// A user inside the top ranks gets no row from addBorderPosition, so the leader
				// row is coloured instead. Rank 2 with three leaders colours lines[1].
				if (indexOfUser >= 1 && indexOfUser <= countOfLeaders)
					lineOfUser = lines[indexOfUser - 1];
			}
			
			if (lineOfUser != null)
				lineOfUser.SetColor(ColorPresets.LIGHT_GREEN);
		}
		
		private void updateYesterdayWinner()
		{
			// Without a winner record nothing changes, so the name, result and view stay as
			// hideInfo left them.
			if (CoreDataSocial.Tournament.tournamentData.YesterdayWinner == null)
				return;
			
			if (SDK.GameCenterManager.WasInit)
			{
				string userName = CoreDataSocial.Tournament.tournamentData.YesterdayWinner.Name;
				// A null name leaves the texts hidden, but the width check below still runs on
				// whatever text they hold.
				if (userName != null)
				{
					lastWinnerNameText.gameObject.SetActive(true);
					lastWinnerNameText.text = userName;
					lastWinnerResultText.gameObject.SetActive(true);
					lastWinnerResultText.text = CoreDataSocial.Tournament.tournamentData.YesterdayWinner.Result + "m";
					
					if (CoreDataSocial.Tournament.tournamentData.YesterdayWinner.GetRoverParts() != null)
					{
						view.gameObject.SetActive(true);
						// The rover view is only built when part data is present.
						view.BuildView(CoreDataSocial.Tournament.tournamentData.YesterdayWinner.GetRoverParts(), CoreDataSocial.Tournament.tournamentData.YesterdayWinner.GetSkin());
					}
				}
			}
			else
			{
				// Without the game center, a placeholder name is shown with the real result and no
				// rover view.
				lastWinnerNameText.gameObject.SetActive(true);
				lastWinnerNameText.text = "No name";
				lastWinnerResultText.gameObject.SetActive(true);
				lastWinnerResultText.text = CoreDataSocial.Tournament.tournamentData.YesterdayWinner.Result + "m";
			}
			
			// The name and result share lastWinnerLineWidth. With a width of 6, a result 1.5 wide
			// and a name 5.2 wide, restWidth is -0.7, so 0.7 is passed with the name to
			// SetTextAndPastEllipsis.
			float restWidth = lastWinnerLineWidth;
			restWidth -= lastWinnerResultText.GetEstimatedMeshBoundsForString(lastWinnerResultText.text).size.x;
			restWidth -= lastWinnerNameText.GetEstimatedMeshBoundsForString(lastWinnerNameText.text).size.x;
			
			if (restWidth < 0)
			{
				RC2Utill.SetTextAndPastEllipsis(lastWinnerNameText, -restWidth, lastWinnerNameText.text);
			}
		}
		
		private void updatePositionOfUsedLines()
		{
			// leaders will have constant position
			int i = 0;
			for (; i < countOfLeaders; i++)
			{
				lines[i].SetPosition(i * spaceBetweenLines);
			}
			// lines around the user, placed one gap below the leaders
			for (; i < countOfUsedLines; i++)// i == countOfLeaders
			{
				// With a spacing of 0.5 and three leaders, the leaders go to 0, 0.5 and 1.0, and
				// the user's rows go to 2.0, 2.5 and 3.0, one empty step lower.
				lines[i].SetPosition(i * spaceBetweenLines + spaceBetweenLines);
			}
		}
		
		private LeaderboardLine addBorderPosition(int position, string name, int result)
		{
			// Returns null for ranks already shown among the leaders and for entries without a
			// name, so callers must accept a null row.
			if (position <= countOfLeaders || name == null)
				return null;
			
			// Takes the next free row. At most three rows follow at most three leaders, which fits
			// within the six rows.
			LeaderboardLine line = lines[countOfUsedLines];
			
			line.SetText(position, name, result + "M")
				.gameObject.SetActive(true);
			countOfUsedLines++;
			return line;
		}
		
		private void createLines()
		{
			// Makes six rows: the prefab itself is row 0, and the other five are copies under the
			// same parent. They are spaced evenly until updatePositionOfUsedLines adds the gap.
			lines = new LeaderboardLine[6];
			lines[0] = prefab;
			for (int i = 1; i < lines.Length; i++)
			{
				lines[i] = RC2Utill.CopyToSameParent<LeaderboardLine>(prefab);
			}
			for (int i = 0; i < lines.Length; i++)
			{
				lines[i].SetPosition(i * spaceBetweenLines);
			}
		}
		#endregion
		#region Actions of Events
		/// <summary>
		/// The four load handlers are only subscribed while the status is Wait or TryPlay, so each
		/// result moves the status only from the state that asked for it.
		/// </summary>
		private void WaitAction()
		{
			Status = TournamentsStatus.Available;
		}
		private void WaitFailedAction()
		{
			Status = TournamentsStatus.Unavailable;
		}
		private void TryPlayAction()
		{
			Status = TournamentsStatus.Play;
		}
		private void TryPlayFailedAction()
		{
			Status = TournamentsStatus.Unavailable;
		}
		
		private void onApplicationActive(int stat)
		{
			// Retries loading only from Unavailable, and only when stat is positive.
			if (Status == TournamentsStatus.Unavailable && stat > 0)
			{
				Status = TournamentsStatus.Wait;
			}
		}
		
		private void GCWasConnectedAction()
		{
			// A new game-center connection retries loading only from Unavailable.
			if (Status == TournamentsStatus.Unavailable && SDK.GameCenterManager.WasInit)
				Status = TournamentsStatus.Wait;
		}
		
		private void playButtonClick(object obj)
		{
			// The play button is only shown in Available, the one state from which TryPlay is an
			// expected transition.
			Status = TournamentsStatus.TryPlay;
		}

		private void inComeInStart()
		{
			BarController.Instance.gameObject.SetActive(false);
			KTplayButtonController.Show(this);
		}

		private void onGoOutStart()
		{
			// Leaving the page closes the unavailable splash that the Status setter may have
			// opened.
			UnavailableScreen.Close();
		}
		#endregion
	}
}
