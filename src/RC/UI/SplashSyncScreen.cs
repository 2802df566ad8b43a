using UnityEngine;
using DG.Tweening;

namespace RC.UI
{
	/// <summary>
	/// Waiting screen shown while the profile is sent to the cloud (SyncManager opens and closes
	/// it). The player can't close it: the back key and background taps are swallowed.
	/// </summary>
	public class SplashSyncScreen : SplashBase
	{
		[SerializeField]
		private ShadowTextMesh titleMesh;
		[SerializeField]
		private ShadowTextMesh subTitleMesh;
		[SerializeField]
		private Transform syncRingIcon;

		private const float rotateTime = 3f;

		private Tween rotateAnimation;

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			titleMesh.setText(TextPresets.Get(TextPresets.SYNCING));
			subTitleMesh.setText(TextPresets.Get(TextPresets.PLEASE_WAIT));
			if (syncRingIcon != null)
			{
				syncRingIcon.rotation = Quaternion.Euler(Vector3.zero);
				rotateAnimation = syncRingIcon.DORotate(new Vector3(0, 0, 180), rotateTime, RotateMode.Fast)
					.SetLoops(-1, LoopType.Restart)
					.SetEase(Ease.Linear);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (rotateAnimation != null)
			{
				rotateAnimation.Kill();
				rotateAnimation = null;
			}
		}

		public override bool AndroindBackButtonPress()
		{
			return true;
		}

		protected override void menuUIItemClick()
		{
		}
	}
}
