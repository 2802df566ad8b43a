using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Asks whether the player likes the game: "great" leads to a store review, "needs
	/// improvements" to a feedback conversation. Declining or closing counts toward
	/// CoreData.RATE_ME_CLOSING_LIMIT; agreeing stops the question for good.
	/// </summary>
	public class RateMe : SplashBase
	{
		private enum Step
		{
			None,
			Question,
			Review,
			Feedback
		}

		[SerializeField]
		private tk2dTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh messageText;
		[SerializeField]
		private SimpleBtn firstBtn;
		[SerializeField]
		private SimpleBtn secondBtn;

		private Step step = Step.None;

		protected override void OnEnable()
		{
			base.OnEnable();
			if (firstBtn != null) firstBtn.OnButtonClick += firstBtnClick;
			if (secondBtn != null) secondBtn.OnButtonClick += secondBtnClick;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (firstBtn != null) firstBtn.OnButtonClick -= firstBtnClick;
			if (secondBtn != null) secondBtn.OnButtonClick -= secondBtnClick;
		}

		protected override void Update()
		{
			base.Update();
			// Opened only to get it set up (GameController does this on start): close again unless
			// showRateMeBox asked a question.
			if (step == Step.None)
			{
				CloseSplash();
			}
		}

		public void showRateMeBox()
		{
			setStep(Step.Question);
			OpenSplash();
		}

		public override bool AndroindBackButtonPress()
		{
			decline();
			return true;
		}

		protected override void menuUIItemClick()
		{
			decline();
		}

		private void setStep(Step value)
		{
			step = value;
			switch (step)
			{
				case Step.Question:
					setTexts(TextPresets.Like_the_game, TextPresets.Please_give_easy_answer, TextPresets.Its_great, TextPresets.Needs_improvements);
					break;
				case Step.Review:
					setTexts(TextPresets.Review, TextPresets.Do_you_mind_writing_review_GooglePlay, TextPresets.I_dont_mind, TextPresets.I_do);
					break;
				case Step.Feedback:
					setTexts(TextPresets.Feedback, TextPresets.Do_you_mind_writing_a_short_feedback, TextPresets.I_dont_mind, TextPresets.I_do);
					break;
			}
		}

		private void setTexts(string title, string message, string first, string second)
		{
			if (titleText != null) titleText.text = TextPresets.Get(title);
			if (messageText != null) messageText.text = TextPresets.Get(message);
			if (firstBtn != null) firstBtn.SetText(TextPresets.Get(first), 0.65f);
			if (secondBtn != null) secondBtn.SetText(TextPresets.Get(second), 0.65f);
		}

		private void firstBtnClick(object sender)
		{
			switch (step)
			{
				case Step.Question:
					setStep(Step.Review);
					break;
				case Step.Review:
					finish(true);
					Application.OpenURL(URLPresets.GooglePlay_Rate_RoverCraft);
					break;
				case Step.Feedback:
					finish(true);
					RC.SDK.HelpshiftSDK.ShowConversation();
					break;
			}
		}

		private void secondBtnClick(object sender)
		{
			if (step == Step.Question)
			{
				setStep(Step.Feedback);
			}
			else
			{
				decline();
			}
		}

		private void decline()
		{
			finish(false);
		}

		/// <summary>
		/// agreed: never ask again; otherwise one more refusal is counted.
		/// </summary>
		private void finish(bool agreed)
		{
			if (agreed)
			{
				CoreData.MainData.CountOfClosingRateMeSplash = CoreData.RATE_ME_CLOSING_LIMIT;
			}
			else
			{
				CoreData.MainData.CountOfClosingRateMeSplash++;
			}
			step = Step.None;
			CloseSplash();
		}
	}
}
