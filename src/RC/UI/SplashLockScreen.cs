/*
 * Shows a syncing screen with localized titles and an endlessly spinning ring icon; it hides
 * itself in Awake, each enable restarts the spin from zero rotation, and each disable stops it.
 */
using UnityEngine;
using DG.Tweening;

namespace RC.UI {
	public class SplashLockScreen : SplashBase {

		[SerializeField]
		ShadowTextMesh titleMesh;

		[SerializeField]
		ShadowTextMesh subTitleMesh;

		[SerializeField]
		Transform syncRingIcon;

		const float rotateTime = 3f;

		Tweener rotateAnimationCache;

		/// <summary>
		/// Assigning a new tween kills the previous one, so repeated enables never leave two spin
		/// loops running on the icon.
		/// </summary>
		Tweener rotateAnimation
		{
			get
			{
				return this.rotateAnimationCache;
			}
			set
			{
				if (this.rotateAnimationCache != null)
				{
					this.rotateAnimationCache.Kill();
				}
				this.rotateAnimationCache = value;
			}
		}

		protected override void Awake () {
			base.Awake ();
			this.titleMesh.setText (TextPresets.Get (TextPresets.SYNCING));
			this.subTitleMesh.setText (TextPresets.Get (TextPresets.PLEASE_WAIT));
			this.gameObject.SetActive(false);
		}

		protected override void OnEnable () {
			this.syncRingIcon.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			// Turns the ring from 0 to 180 degrees on z over 3 seconds at constant speed, then
			// snaps back and repeats forever, since -1 loops means no end.
			this.rotateAnimation = this.syncRingIcon.DORotate (new Vector3 (0, 0, 180), SplashLockScreen.rotateTime, RotateMode.Fast)
				.SetLoops (-1, LoopType.Restart)
				.SetEase (Ease.Linear);
			this.titleMesh.setText (TextPresets.Get(TextPresets.SYNCING));
			this.subTitleMesh.setText (TextPresets.Get(TextPresets.PLEASE_WAIT));
		}

		protected override void OnDisable () {
			if (this.rotateAnimation != null)
			{
				this.rotateAnimation.Kill ();
			}
		}

		/// <summary>
		/// Empty override, so menu item clicks do nothing on this screen.
		/// </summary>
		protected override void menuUIItemClick () {
		
		}
	}
}
