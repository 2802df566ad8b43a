using UnityEngine;
using System;
using RC;

namespace RC
{
	/// <summary>
	/// Shows the mission split time against the stored record, only once the mission has been
	/// completed.
	/// </summary>
	public class StopwatchReal : MonoBehaviour 
	{
		[SerializeField] private ShadowTextMesh textMesh;

		private void OnEnable()
		{
            // Without a current level there is nothing to subscribe to, so the stopwatch hides
            // itself.
            if(CoreData.CurrentLevel == null)
            {
                gameObject.SetActive(false);
                return;
            }
			//Прятать секундомер, когда миссия не выполнена.
			if (!CoreData.CurrentLevel.missionWasComplete) 
			{
				textMesh.setText (string.Empty);
			}
			else 
			{
				gameObject.SetActive (true);
			}
			//Подписка на событие изменения времени миссии.
			CoreData.CurrentLevel.RealTimePointWasChanged += updateMesh;
		}

		private void OnDisable()
		{
			//Отписка от событие изменения времени миссии.
			if (CoreData.CurrentLevel != null)
			{
				CoreData.CurrentLevel.RealTimePointWasChanged -= updateMesh;
			}
		}

		//Обновление текстового поля.
		private void updateMesh()
		{
			if (!CoreData.CurrentLevel.missionWasComplete) 
			{
				return;
			}

			//Последний элемент массива показывает время за которое ровер добрался до этого помечнутого пункта миссии.
			int index = CoreData.CurrentLevel.RealTimePoint.Count - 1;
			// Throws if no time point has been recorded yet, since index is then -1.
			double value = CoreData.CurrentLevel.RealTimePoint[index];
			string text = string.Empty;
			Color color = ColorPresets.NORMAL;
			//Если игрок пробил рекорд, то он видит сколько времени быстрее он проделал путь.
			//Если игрок не пробил оба рекорда,то он видит сколько времени быстрее он проделал путь до точки, где он обновил рекорд.
			//Если рекордов нет, то он видит сколько времени он проделал путь до точки.
			if (CoreData.CurrentLevel.RecordTimePoint.Count > 0) 
			{
				// The record is indexed with the same index as the real list, which is only valid
				// when the record list is at least as long.
				if (CoreData.CurrentLevel.RecordTimePoint.Count >= CoreData.CurrentLevel.RealTimePoint.Count) 
				{
					// Positive means faster than the record: record 12.5 and real 10.0 give 2.5,
					// shown green as "-" 2.5.
					double recordCompairResult = (CoreData.CurrentLevel.RecordTimePoint[index] - value);
					if (recordCompairResult > 0) 
					{
						color = ColorPresets.LIGHT_GREEN;
						text = "-" + TextFormatter.FormatTimeForStopwatcher(Math.Abs(recordCompairResult));
					}
					else if(recordCompairResult < 0)
					{
						color = ColorPresets.MAGENTA;
						text = "+" + TextFormatter.FormatTimeForStopwatcher(Math.Abs(recordCompairResult));
					}
					else
					{
						color = ColorPresets.NORMAL;
						text = TextFormatter.FormatTimeForStopwatcher(Math.Abs(recordCompairResult));
					}
				}
				else
				{
					// With no record for this point yet, the whole elapsed time is shown as a
					// gain.
					color = ColorPresets.LIGHT_GREEN;
					text = "-" + TextFormatter.FormatTimeForStopwatcher(Math.Abs(value));
				}
			} 
			else 
			{
				text = TextFormatter.FormatTimeForStopwatcher(value);
			}
			textMesh.setText(text, color);
		}
	}
}
