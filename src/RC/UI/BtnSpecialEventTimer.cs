using System;
using RC.DataItem;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Timer button of the running special event: its icon and the time left; a tap runs the
	/// event's OnSpecialEventTimerButtonClick.
	/// </summary>
	public class BtnSpecialEventTimer : BaseButton
	{
		[SerializeField]
		private ShadowTextMesh timerTextMesh;
		[SerializeField]
		private tk2dSprite iconEvent;

		private SpecialEventItem specialEvent;

		protected override void Update()
		{
			base.Update();
			updateTimer();
		}

		public void SetContent(SpecialEventItem specialEvent)
		{
			this.specialEvent = specialEvent;
			if (iconEvent != null)
			{
				iconEvent.SetSprite(specialEvent.IconID);
			}
			updateTimer();
		}

		protected override void onBtnClick(tk2dUIItem item)
		{
			sendOnButtonClickEvent(this);
			if (specialEvent != null && specialEvent.OnSpecialEventTimerButtonClick != null)
			{
				specialEvent.OnSpecialEventTimerButtonClick(specialEvent);
			}
		}

		private void updateTimer()
		{
			if (specialEvent == null)
			{
				return;
			}
			TimeSpan timeRemaining = specialEvent.EndTime - DateTime.Now;
			if (timeRemaining.TotalSeconds > 0)
			{
				string text = TextFormatter.FormatTimeHhmmss(timeRemaining);
				if (timerTextMesh != null && !text.Equals(timerTextMesh.text))
				{
					timerTextMesh.setText(text);
				}
			}
			else
			{
				// The event is over: the button hides itself.
				gameObject.SetActive(false);
			}
		}
	}
}
