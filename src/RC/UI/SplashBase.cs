using System;
using DG.Tweening;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Base of every splash (dialog) that SplashController keeps on its stack. Open and close go
	/// through the controller; the controller shows and hides the splash through the two service
	/// methods.
	/// </summary>
	public abstract class SplashBase : MonoBehaviour
	{
		#region Inspector
		/// <summary>
		/// Hide the splashes below while this one is on top.
		/// </summary>
		public bool hidePrevious = true;
		/// <summary>
		/// The Android back key reaches this splash when it is on top.
		/// </summary>
		public bool canBeClosedByBackButton = true;

		/// <summary>
		/// Background item: a tap outside the content goes to menuUIItemClick.
		/// </summary>
		[SerializeField]
		protected tk2dUIItem menuUIItem;
		/// <summary>
		/// Dark full-screen background.
		/// </summary>
		[SerializeField]
		protected tk2dSlicedSprite fadeSlicedSprite;
		/// <summary>
		/// Open/close animation; taken from this GameObject when not set.
		/// </summary>
		[SerializeField]
		protected DOEOpeningClosing tweenManager;

		/// <summary>
		/// Null until SplashController.add names it, so an unregistered splash never takes another
		/// splash's key.
		/// </summary>
		[SerializeField]
		private SplashController.SplashNames splashNameCache = SplashController.SplashNames.Null;
		#endregion

		/// <summary>
		/// Called once after the splash closes (on the next frame, when the closing code has
		/// finished), then cleared.
		/// </summary>
		public Action OnClose;

		public SplashController.SplashNames splashName
		{
			get { return splashNameCache; }
			set { splashNameCache = value; }
		}

		#region MonoBehaviour
		protected virtual void Awake()
		{
			if (tweenManager == null)
			{
				tweenManager = GetComponent<DOEOpeningClosing>();
			}
			if (menuUIItem != null)
			{
				menuUIItem.OnClick += menuUIItemClick;
			}
		}

		protected virtual void Start()
		{
		}

		protected virtual void OnEnable()
		{
			resizeBgFade();
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnDestroy()
		{
			if (menuUIItem != null)
			{
				menuUIItem.OnClick -= menuUIItemClick;
			}
		}
		#endregion

		public void OpenSplash()
		{
			if (SplashController.Instance != null)
			{
				SplashController.Instance.RegisterOpenedSplash(this);
			}
			else
			{
				show_thisIsServiceMethod();
			}
		}

		public virtual void CloseSplash()
		{
			if (SplashController.Instance != null)
			{
				SplashController.Instance.CloseSplash(splashName);
			}
			// A splash shown outside the stack (or with no controller) is hidden directly.
			if (gameObject.activeSelf && (tweenManager == null || !tweenManager.IsClosing))
			{
				hide_thisIsServiceMethod();
			}

			Action onClose = OnClose;
			OnClose = null;
			if (onClose != null)
			{
				// Deferred, so that a subclass's CloseSplash finishes its work after base.CloseSplash
				// before the callback looks at it (e.g. SplashLevelUp pays and stores the level).
				DOTween.Sequence().AppendInterval(0f).OnComplete(() => onClose());
			}
		}

		/// <summary>
		/// The back key: close and report the press as used.
		/// </summary>
		public virtual bool AndroindBackButtonPress()
		{
			CloseSplash();
			return true;
		}

		/// <summary>
		/// For SplashController only: make the splash visible (plays the opening animation).
		/// </summary>
		public void show_thisIsServiceMethod()
		{
			gameObject.SetActive(true);
			if (tweenManager != null)
			{
				tweenManager.Open();
			}
		}

		/// <summary>
		/// For SplashController only: hide the splash; a closing animation on this GameObject
		/// deactivates it when it ends.
		/// </summary>
		public void hide_thisIsServiceMethod()
		{
			if (tweenManager != null && tweenManager.gameObject == gameObject && gameObject.activeInHierarchy)
			{
				tweenManager.Close();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		protected virtual void menuUIItemClick()
		{
			CloseSplash();
		}

		/// <summary>
		/// Stretches the dark background over the whole screen.
		/// </summary>
		protected void resizeBgFade()
		{
			if (fadeSlicedSprite == null || tk2dCamera.Instance == null)
			{
				return;
			}
			// Sliced sprite dimensions are in pixels.
			fadeSlicedSprite.dimensions = new Vector2(
				CameraConfig.ScreenWidthPerUnits * CameraConfig.PixelsPerMeter,
				CameraConfig.ScreenHeightPerUnits * CameraConfig.PixelsPerMeter);
			fadeSlicedSprite.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
		}
	}
}
