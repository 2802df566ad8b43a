using System;
using RC.DataItem;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Info popup of a game event (opened from its timer button): the event's banner, what it
	/// gives and the time left, counted the same way as BtnGameEventTimer.
	/// </summary>
	public class SplashSpecialEventInfo : SplashBase
	{
		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dSprite bannerSprite;
		[SerializeField]
		private tk2dTextMesh infoText;
		[SerializeField]
		private tk2dTextMesh timerText;
		[SerializeField]
		private SimpleBtn btnOk;

		private GameEvent gameEvent;

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnOk.OnButtonClick += btnOkClick;
			titleText.setText(TextPresets.Get(TextPresets.Event));
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnOk.OnButtonClick -= btnOkClick;
		}

		protected override void Update()
		{
			base.Update();
			updateTimer();
		}

		public void SetContent(GameEvent gameEvent)
		{
			this.gameEvent = gameEvent;
			if (gameEvent == null)
			{
				return;
			}
			bannerSprite.SetSprite(gameEvent.SpriteBannerID);
			infoText.text = TextPresets.Get(eventTextKey(gameEvent));
			infoText.Commit();
			updateTimer();
		}

		/// <summary>
		/// The text of what the event does: doubled rewards of one target, or 25% off one kind of
		/// purchase.
		/// </summary>
		private static string eventTextKey(GameEvent gameEvent)
		{
			if (gameEvent.CurrentEventType == GameEvent.EventType.DoubleCount)
			{
				switch (gameEvent.CurrentEventTarget)
				{
					case GameEvent.EventTarget.Ad: return TextPresets.EVENT_DOUBLE_COINS_ADS;
					case GameEvent.EventTarget.Daily: return TextPresets.EVENT_DOUBLE_CHALLENGE_BONUS;
					case GameEvent.EventTarget.LevelEnd: return TextPresets.EVENT_DOUBLE_SKULLFRAME_BONUS;
					case GameEvent.EventTarget.Roulette: return TextPresets.EVENT_DOUBLE_ROULETTE;
					default: return TextPresets.EVENT_DOUBLE_COINS_ON_LEVEL;
				}
			}
			if (gameEvent.CurrentEventTarget == GameEvent.EventTarget.PlaneCategory)
			{
				if (gameEvent.HasCategory(PlaneGetEquipment.PlaneCategory.wheels)) return TextPresets.EVENT_DISCOUNT25_WHEELS;
				if (gameEvent.HasCategory(PlaneGetEquipment.PlaneCategory.frames)) return TextPresets.EVENT_DISCOUNT25_FRAME;
				if (gameEvent.HasCategory(PlaneGetEquipment.PlaneCategory.utils)) return TextPresets.EVENT_DISCOUNT25_UTILITY_PARTS;
				return TextPresets.EVENT_DISCOUNT25_CLOTH;
			}
			return TextPresets.EVENT_DISCOUNT25_LEVELS;
		}

		/// <summary>
		/// The event ends where the run that started last by now ends; at the end the popup
		/// closes.
		/// </summary>
		private void updateTimer()
		{
			if (gameEvent == null)
			{
				return;
			}
			DateTime now = DateTime.Now;
			DateTime end = gameEvent.EndOfLastStart(now);
			TimeSpan left = end - now;
			if (left.TotalSeconds <= 0)
			{
				gameEvent = null;
				CloseSplash();
				return;
			}
			string text = TextPresets.Get(TextPresets.EndIn) + " " + TextFormatter.FormatTimeHhmmss(left);
			if (!text.Equals(timerText.text))
			{
				timerText.text = text;
			}
		}

		private void btnOkClick(object sender)
		{
			CloseSplash();
		}
	}
}
