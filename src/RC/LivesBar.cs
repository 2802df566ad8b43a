using System;
using UnityEngine;

namespace RC
{
	/// <summary>
	/// Attempts (lives) of a game mode: the count out of the maximum and the time to the next one.
	/// </summary>
	public class LivesBar : MonoBehaviour
	{
		[SerializeField]
		private tk2dSprite icon;
		[SerializeField]
		private tk2dTextMesh countText;
		[SerializeField]
		private tk2dTextMesh timerText;

		private GameMode.IDataOfGameMode data;
		private string timerCache;

		public void SetDateOfGameMode(GameMode.IDataOfGameMode data)
		{
			unsubscribe();
			this.data = data;
			if (data != null)
			{
				data.LivesWasChanged += updateLives;
				if (icon != null)
				{
					icon.SetSprite(data.AttemptsSmallIcon);
				}
			}
			updateLives();
		}

		private void OnDestroy()
		{
			unsubscribe();
		}

		private void Update()
		{
			updateTimer();
		}

		private void unsubscribe()
		{
			if (data != null)
			{
				data.LivesWasChanged -= updateLives;
			}
		}

		private void updateLives()
		{
			if (data != null && countText != null)
			{
				countText.text = data.Attempts + "/" + data.MaxAttempts;
			}
			timerCache = null;
			updateTimer();
		}

		private void updateTimer()
		{
			if (data == null || timerText == null)
			{
				return;
			}
			// No countdown while full or when the mode has none.
			float seconds = data.Attempts < data.MaxAttempts ? data.NextAttemptsIn : 0f;
			string text = seconds > 0f ? TextFormatter.FormatTimeHhmmss(TimeSpan.FromSeconds(seconds)) : string.Empty;
			if (text != timerCache)
			{
				timerCache = text;
				timerText.text = text;
			}
		}
	}
}
