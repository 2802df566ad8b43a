using RC.Level;
using RC2;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// The daily challenge: its reward and a Play button that starts it (as the daily
	/// notification does); while the next challenge is not due the button shows the time left.
	/// Opened from the menu's Challenges button too, so it also leads to the challenge tiers.
	/// Its schedule grid shows the days of daily challenges: today's cell plays it too.
	/// </summary>
	public class DailyChallengeOffer : SplashBase
	{
		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh messageText;
		[SerializeField]
		private tk2dTextMesh rewardText;
		[SerializeField]
		private SimpleBtn btnPlay;
		[SerializeField]
		private SimpleBtn btnChallenges;
		[SerializeField]
		private SimpleBtn btnClose;
		[SerializeField]
		private ScheduleViewController schedule;

		private float updateTimer;

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnPlay.OnButtonClick += btnPlayClick;
			btnChallenges.OnButtonClick += btnChallengesClick;
			btnClose.OnButtonClick += btnCloseClick;
			schedule.ClickOnShedule += scheduleClick;
			// The grid builds its cells in its own Awake, after this: the first Update fills it.
			updateTimer = 1f;

			titleText.setText(TextPresets.Get(TextPresets.Daily_challenge));
			messageText.text = TextPresets.Get(TextPresets.Complete_daily_challenge_and_get_rewards);
			rewardText.text = TextPresets.Get(TextPresets.REWARD) + ": " + ChallengeData.REWARD_DAILY_CHALLENGE_CRYSTALS + TextPresets.CRYSTALS
				+ "  " + ChallengeData.REWARD_DAILY_CHALLENGE_SPIN + TextPresets.SPIN;
			btnChallenges.SetText(TextPresets.Get(TextPresets.Challenges), 0.65f);
			btnChallenges.gameObject.SetActive(PageController.CurrentPage != Pages.Id.TiersOfChallengesMenu);
			updatePlayButton();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnPlay.OnButtonClick -= btnPlayClick;
			btnChallenges.OnButtonClick -= btnChallengesClick;
			btnClose.OnButtonClick -= btnCloseClick;
			schedule.ClickOnShedule -= scheduleClick;
		}

		protected override void Update()
		{
			base.Update();
			updateTimer += Time.deltaTime;
			if (updateTimer >= 1f)
			{
				updateTimer = 0f;
				updatePlayButton();
				updateSchedule();
			}
		}

		/// <summary>
		/// Today is the day after the finished daily challenges: earlier days are complete, today
		/// is selected while its challenge is due. The grid shows the page of days holding today.
		/// </summary>
		private void updateSchedule()
		{
			int today = CoreData.GameModes.DailyChallenges.countOfFinish + 1;
			int days = schedule.RowCount * schedule.ColumnCount;
			schedule.UpdateShedule(today, GameModeDailyChallenges.Timer.IsActive ? ScheduleViewController.DailyState.NotAwalible : ScheduleViewController.DailyState.Normal,
				(today - 1) / days * days + 1);
		}

		private void scheduleClick(int day)
		{
			if (day == CoreData.GameModes.DailyChallenges.countOfFinish + 1)
			{
				btnPlayClick(this);
			}
		}

		private void updatePlayButton()
		{
			if (GameModeDailyChallenges.Timer.IsActive)
			{
				btnPlay.SetText(TextPresets.Get(TextPresets.Next_challenge_in) + " " + GameModeDailyChallenges.Timer.RemainingToHHMMSS(), 0.65f);
			}
			else
			{
				btnPlay.SetText(TextPresets.Get(TextPresets.Play), 0.65f);
			}
		}

		/// <summary>
		/// Starts the next daily challenge in the game scene; nothing while it is not due.
		/// </summary>
		private void btnPlayClick(object sender)
		{
			if (GameModeDailyChallenges.Timer.IsActive)
			{
				return;
			}
			CloseSplash();
			CoreData.gameMode = CoreData.GameModes.DailyChallenges;
			CoreData.GameModes.DailyChallenges.ChallengeId = ChallengeData.GetNextRandomDailyChallenge;

			LevelParam level = new LevelParam();
			CoreData.CurrentLevel = level;
			level.levelID = 1;
			level.recordMileage = 0;
			level.recordFlightTime = 0;
			level.userLevel = 0;
			// The closed splash can't run the loading coroutine; the controller stays active.
			SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, SplashController.Instance);
		}

		private void btnChallengesClick(object sender)
		{
			CloseSplash();
			PageController.MoveToPageFunc(Pages.Instance.TiersOfChallengesMenu);
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
