using DG.Tweening;
using UnityEngine;

namespace RC
{
	/// <summary>
	/// "New level" bubble: shown for a few seconds when a new level opens.
	/// </summary>
	public class NewLevelBooble : MonoBehaviour
	{
		[SerializeField]
		private float showTime = 3f;

		private Tween hideTweenCache;

		private Tween hideTween
		{
			set { DOEAnimation.SetTween(ref hideTweenCache, value); }
		}

		public void showBooble()
		{
			gameObject.SetActive(true);
			hideTween = DOTween.Sequence().AppendInterval(showTime).OnComplete(hideBooble);
		}

		private void hideBooble()
		{
			hideTweenCache = null;
			if (this != null)
			{
				gameObject.SetActive(false);
			}
		}

		private void OnDestroy()
		{
			hideTween = null;
		}
	}
}
