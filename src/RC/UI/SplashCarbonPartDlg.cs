using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// A locked carbon item: get it through in-game tasks, or now with the Carbon pack (opens the
	/// pack offer).
	/// </summary>
	public class SplashCarbonPartDlg : SplashBase
	{
		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh messageText;
		[SerializeField]
		private SimpleBtn btnOpenPack;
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
			btnOpenPack.OnButtonClick += btnOpenPackClick;
			btnClose.OnButtonClick += btnCloseClick;
			// Texts are set on each enable, so they follow the current language.
			titleText.setText(TextPresets.Get(TextPresets.Carbon_pack));
			messageText.text = TextPresets.Get(TextPresets.Get_it_by_completing_ingame_tasks);
			btnOpenPack.SetText(TextPresets.Get(TextPresets.GET_IT_NOW), 0.65f);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnOpenPack.OnButtonClick -= btnOpenPackClick;
			btnClose.OnButtonClick -= btnCloseClick;
		}

		private void btnOpenPackClick(object sender)
		{
			// This dialog closes first. The pack offer opens only if the controller and its carbon
			// pack splash exist; otherwise the click just closes.
			CloseSplash();
			if (SplashController.Instance != null && SplashController.Instance.splashCarbonPack != null)
			{
				SplashController.Instance.splashCarbonPack.OpenSplash();
			}
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
