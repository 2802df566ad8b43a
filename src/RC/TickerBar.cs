/*
 * Scrolls ticker text leftward in a linear 30 second tween, then calls updateBar again on
 * completion. Each call restarts from x 0 and rereads CoreDataSocial.TickerData. Enabling requests
 * fresh data and redraws at once with whatever is cached. A successful load redraws, and a failed
 * load clears the text.
 */
using DG.Tweening;
using UnityEngine;
using RC;

namespace RC
{
	public class TickerBar : MonoBehaviour 
	{
		[SerializeField] private tk2dTextMesh textMesh;
		private static readonly float AnimationTime = 30f;

		private Transform thisTransformCache;
		private Transform thisTransform
		{
			get
			{
				// The transform is cached lazily on first access.
				if(thisTransformCache == null)
				{
					thisTransformCache = gameObject.transform;
				}
				return thisTransformCache;
			}
			set
			{
				thisTransformCache = value;
			}
		}

		private Tweener localMoveAnimation;

		private void OnEnable()
		{
			SyncManager.GetTickerData();
			SyncManager.TickerDataLoaded += updateBar;
            SyncManager.TickerDataLoadFailed += loadFailed;
			updateBar();
		}

		private void OnDisable()
		{
			SyncManager.TickerDataLoaded -= updateBar;
            SyncManager.TickerDataLoadFailed -= loadFailed;
		}

		private void updateBar()
		{
			// The running tween is killed first, because both OnComplete and the load event call
			// here and two tweens would fight over x.
			if(localMoveAnimation != null)
			{
				localMoveAnimation.Kill();
			}
			//Установка текста.
			thisTransform.localPosition = new Vector3(0f, thisTransform.localPosition.y, thisTransform.localPosition.z);
			textMesh.text = CoreDataSocial.TickerData;
			//Информация закончилась или не загрузилась.
			if (textMesh.text.Equals (string.Empty)) 
			{
				// Empty text leaves the bar idle with no tween. Otherwise the target x is minus
				// the text width plus the screen width in world units: a 1136 pixel screen with
				// zoom 1 and 100 pixels per meter gives 11.36, so a 40 unit text moves to -51.36.
				return;
			}
			//Смещение бара относительно нуля позиции.
			float redundancy = CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter);
			//Перемещение текста за время анимации отсчетное с нуля позиции.
			localMoveAnimation = thisTransform.DOLocalMoveX(-(textMesh.GetEstimatedMeshBoundsForString(textMesh.text).size.x + redundancy), TickerBar.AnimationTime)
				.SetEase(Ease.Linear).OnComplete(updateBar);
            
		}

        private void loadFailed()
        {
            // Stops the scrolling and blanks the text; x stays where it was until the next
            // updateBar resets it.
            if (localMoveAnimation != null)
            {
                localMoveAnimation.Kill();
            }
            textMesh.text = string.Empty;
        }
	}
}
