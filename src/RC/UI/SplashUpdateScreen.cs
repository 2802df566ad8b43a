using UnityEngine;
using DG.Tweening;

namespace RC.UI
{
	/// <summary>
	/// Waiting screen shown while a new remote config loads and is applied (GameLoader opens it
	/// and closes it when the load ends). While it is on top SplashController opens no other
	/// splash; the back key and background taps are swallowed.
	/// </summary>
	public class SplashUpdateScreen : SplashBase
	{
		[SerializeField]
		private ShadowTextMesh titleMesh;
		[SerializeField]
		private ShadowTextMesh subTitleMesh;
		[SerializeField]
		private Transform syncRingIcon;

		private const float rotateTime = 3f;

		private Tween rotateAnimation;

		/// <summary>
		/// The title's text key; the sync screen shows its own.
		/// </summary>
		protected virtual string TitleKey
		{
			get { return TextPresets.UPDATING; }
		}

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			titleMesh.setText(TextPresets.Get(TitleKey));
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
