using RC.DataItem.Purchase;
using RC.SDK;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Starter pack offer, open while its alarm ("starterPackAlarm", started at the first launch)
	/// runs: the pack alone or the upgraded pack, bought in the store. The buy buttons hide until
	/// the store answers, so a second purchase can't start before the first ends.
	/// </summary>
	public class SplashStarterPack : SplashBase
	{
		private const string ALARM_ID = "starterPackAlarm";

		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh timerText;
		[SerializeField]
		private SimpleBtn btnClose;
		[SerializeField]
		private SimpleBtn buyButton;
		[SerializeField]
		private SimpleBtn buyButtonWithUpgrade;
		[SerializeField]
		private ShadowTextMesh priceTextMesh;
		[SerializeField]
		private ShadowTextMesh priceWithUpgradeTextMesh;

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();
			NativeSDK.StoreSendCallbackEvent += unlockButtons;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			NativeSDK.StoreSendCallbackEvent -= unlockButtons;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnClose.OnButtonClick += btnCloseClick;
			buyButton.OnButtonClick += buyClick;
			buyButtonWithUpgrade.OnButtonClick += buyWithUpgradeClick;

			titleText.setText(TextPresets.Get(TextPresets.Starter_pack));
			priceTextMesh.setText(PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.STARTER_PACK));
			priceWithUpgradeTextMesh.setText(PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.STARTER_PACK_UP));
			updateTimer();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnClose.OnButtonClick -= btnCloseClick;
			buyButton.OnButtonClick -= buyClick;
			buyButtonWithUpgrade.OnButtonClick -= buyWithUpgradeClick;
		}

		protected override void Update()
		{
			base.Update();
			updateTimer();
		}

		/// <summary>
		/// Time left of the offer; when it runs out the offer closes.
		/// </summary>
		private void updateTimer()
		{
			if (!GlobalTimeCounter.AlarmIsActive(ALARM_ID))
			{
				timerText.text = string.Empty;
				return;
			}
			float left = GlobalTimeCounter.GetLeftTime(ALARM_ID);
			if (left <= 0f)
			{
				CloseSplash();
				return;
			}
			string text = TextPresets.Get(TextPresets.EndIn) + " " + TextFormatter.FormatTimeHhmmss(left);
			if (!text.Equals(timerText.text))
			{
				timerText.text = text;
			}
		}

		private void buyClick(object sender)
		{
			lockButtons();
			CoreDataShop.Purchases[CoreDataShop.PurchaseType.STARTER_PACK].PurchaseAction();
		}

		private void buyWithUpgradeClick(object sender)
		{
			lockButtons();
			CoreDataShop.Purchases[CoreDataShop.PurchaseType.STARTER_PACK_UP].PurchaseAction();
		}

		private void lockButtons()
		{
			buyButton.gameObject.SetActive(false);
			buyButtonWithUpgrade.gameObject.SetActive(false);
		}

		private void unlockButtons()
		{
			buyButton.gameObject.SetActive(true);
			buyButtonWithUpgrade.gameObject.SetActive(true);
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
