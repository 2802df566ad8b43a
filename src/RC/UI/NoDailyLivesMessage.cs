using System;
using RC.Currency;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// "No attempts left" message of the challenge modes: the time to the next attempt and an
	/// offer to restore all attempts for the mode's price.
	/// </summary>
	public class NoDailyLivesMessage : SplashBase
	{
		[SerializeField]
		private tk2dTextMesh timerText;
		[SerializeField]
		private SimpleBtn buyBtn;
		[SerializeField]
		private SimpleBtn closeBtn;

		/// <summary>
		/// The last instance to wake wins. OnDestroy clears it only if it still points to the one
		/// destroyed.
		/// </summary>
		public static NoDailyLivesMessage instance;

		private GameMode.IDataOfGameMode data;
		private string timerCache;

		protected override void Awake()
		{
			base.Awake();
			instance = this;
			gameObject.SetActive(false);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (instance == this)
			{
				instance = null;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (buyBtn != null) buyBtn.OnButtonClick += buyBtnClick;
			if (closeBtn != null) closeBtn.OnButtonClick += closeBtnClick;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (buyBtn != null) buyBtn.OnButtonClick -= buyBtnClick;
			if (closeBtn != null) closeBtn.OnButtonClick -= closeBtnClick;
		}

		protected override void Update()
		{
			base.Update();
			updateTimer();
		}

		/// <summary>
		/// Shows the message for the current game mode's attempts.
		/// </summary>
		public void ShowMessage()
		{
			// The mode may hold the attempts data itself; otherwise its Data property is used.
			data = CoreData.gameMode as GameMode.IDataOfGameMode;
			if (data == null && CoreData.gameMode != null)
			{
				data = CoreData.gameMode.Data;
			}
			CurrencyItem price = data != null ? data.AttemptsPrice : null;
			if (buyBtn != null)
			{
				// The buy button is hidden when the mode has no attempts price.
				buyBtn.gameObject.SetActive(price != null);
				if (price != null)
				{
					buyBtn.SetText(price.FormattedValue, 0.65f);
				}
			}
			// Cleared so the timer text is written on every opening, even if it matches the old
			// string.
			timerCache = null;
			updateTimer();
			OpenSplash();
		}

		private void updateTimer()
		{
			if (timerText == null || data == null)
			{
				return;
			}
			float seconds = data.NextAttemptsIn;
			// When the wait is zero or negative, the line is blank.
			string text = seconds > 0f
				? TextPresets.Get(TextPresets.New_lives_in) + " " + TextFormatter.FormatTimeHhmmss(TimeSpan.FromSeconds(seconds))
				: string.Empty;
			// The mesh text is assigned only when the string differs, not every frame.
			if (text != timerCache)
			{
				timerCache = text;
				timerText.text = text;
			}
			// An attempt came back meanwhile: nothing left to wait for.
			if (data.Attempts > 0)
			{
				// Runs each frame from Update, so the message closes by itself once an attempt is
				// back.
				CloseSplash();
			}
		}

		private void buyBtnClick(object sender)
		{
			// Captured so the purchase callback refills the mode it was shown for, even if data is
			// replaced before it runs.
			GameMode.IDataOfGameMode target = data;
			if (target == null)
			{
				return;
			}
			CurrencyManager.TryBuy(target.AttemptsPrice, CurrencyManager.REASON_OF_CHANGE.buy_daily_lives, this, s =>
			{
				// A purchase restores every attempt, not just one.
				target.Attempts = target.MaxAttempts;
				target.OnBuyAttempts();
				CloseSplash();
			});
		}

		private void closeBtnClick(object sender)
		{
			CloseSplash();
		}
	}
}
