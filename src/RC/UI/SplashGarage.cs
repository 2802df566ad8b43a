using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// The garage: holds the GarageController and its slots (children, refreshed as they enable),
	/// where the built rover is saved or a saved one loaded (a slot closes the garage after
	/// either), and a close button.
	/// </summary>
	public class SplashGarage : SplashBase
	{
		[SerializeField]
		private SimpleBtn btnClose;

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnClose.OnButtonClick += btnCloseClick;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnClose.OnButtonClick -= btnCloseClick;
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
