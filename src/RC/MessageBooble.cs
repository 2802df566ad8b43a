using DG.Tweening;
using UnityEngine;

namespace RC
{
	/// <summary>
	/// A message bubble that shows a text for a few seconds and hides again.
	/// </summary>
	public class MessageBooble : MonoBehaviour
	{
		[SerializeField]
		private tk2dTextMesh textMesh;

		private Tween hideTweenCache;

		private Tween hideTween
		{
			set { DOEAnimation.SetTween(ref hideTweenCache, value); }
		}

		public void ShowBooble(string text, float seconds = 2f)
		{
			if (textMesh != null)
			{
				textMesh.text = text;
			}
			gameObject.SetActive(true);
			// A new message restarts the countdown.
			hideTween = DOTween.Sequence().AppendInterval(seconds).OnComplete(hideBooble);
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
