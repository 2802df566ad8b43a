using System;
using RC.Currency;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Message dialog: a text with OK, or the not-enough-money offer of CurrencyManager.TryBuy
	/// (use crystals for missing coins, or get more crystals in the shop) with a cancel button.
	/// </summary>
	public class MessageBox : SplashBase
	{
		[SerializeField]
		private tk2dTextMesh messageText;
		[SerializeField]
		private SimpleBtn okBtn;
		[SerializeField]
		private SimpleBtn cancelBtn;

		public static MessageBox instance;

		/// <summary>
		/// A message waiting for a box to show it (e.g. one that came before the menu was built).
		/// </summary>
		private static string pendingMessage;

		private Action onOk;
		private Action onCancel;

		/// <summary>
		/// Shows a message box with this text (a TextPresets key or a ready text); kept for
		/// ShowOffer while no box exists.
		/// </summary>
		public static string Message
		{
			set
			{
				pendingMessage = value;
				ShowOffer();
			}
		}

		/// <summary>
		/// Opens the pending message, true if one was shown.
		/// </summary>
		public static bool ShowOffer()
		{
			MessageBox box = findBox();
			if (string.IsNullOrEmpty(pendingMessage) || box == null)
			{
				return false;
			}
			string key = pendingMessage;
			pendingMessage = null;
			string text = TextPresets.Get(key);
			box.show(string.IsNullOrEmpty(text) ? key : text, TextPresets.Get(TextPresets.OK), false, null, null);
			return true;
		}

		private static MessageBox findBox()
		{
			if (instance != null)
			{
				return instance;
			}
			return SplashController.Instance != null ? SplashController.Instance.splashMessageBox : null;
		}

		protected override void Awake()
		{
			base.Awake();
			instance = this;
			gameObject.SetActive(false);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (instance == this)
			{
				instance = null;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (okBtn != null) okBtn.OnButtonClick += okClick;
			if (cancelBtn != null) cancelBtn.OnButtonClick += cancelClick;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (okBtn != null) okBtn.OnButtonClick -= okClick;
			if (cancelBtn != null) cancelBtn.OnButtonClick -= cancelClick;
		}

		/// <summary>
		/// Not enough money for price: coins can be made up with crystals, crystals bought in the
		/// shop; once the money is there the purchase goes through TryBuy again. Cancel calls
		/// onDiscard.
		/// </summary>
		public void showMessageBox(CurrencyItem price, CurrencyManager.REASON_OF_CHANGE reason, object sender, Action<object> onBuy, Action<object> onDiscard)
		{
			Action discard = () =>
			{
				if (onDiscard != null) onDiscard(sender);
			};
			Action retry = () =>
			{
				if (CurrencyManager.CanBuyItem(price)) CurrencyManager.TryBuy(price, reason, sender, onBuy, onDiscard);
				else discard();
			};

			int missing = CurrencyManager.NeedMoreMoney(price);
			string text = TextPresets.Get(TextPresets.You_need_more_N_to_purchase_this)
				.Replace(TextPresets.NUM, TextFormatter.FormatCurrency(missing, price.CurrencyType));

			switch (price.CurrencyType)
			{
				case CurrencyType.COINS:
				{
					// The missing coins, paid in whole crystals.
					CurrencyItem crystals = new CurrencyItem(missing, CurrencyType.COINS).NeedCrystalsForConversion();
					show(text, TextPresets.Get(TextPresets.Use_crystals) + " " + crystals.FormattedValue, true, () =>
					{
						if (CurrencyManager.CanBuyItem(crystals))
						{
							CurrencyManager.ConvertMoney(crystals.Money, CurrencyItem.COINS_PER_CRYSTAL, CurrencyType.CRYSTALS, CurrencyType.COINS);
							retry();
						}
						else
						{
							openCoinsShop(CurrencyManager.NeedMoreMoney(crystals), retry);
						}
					}, discard);
					break;
				}
				case CurrencyType.CRYSTALS:
					text = TextPresets.Get(TextPresets.Need_N_more_crytals).Replace(TextPresets.NUM, missing.ToString());
					show(text, TextPresets.Get(TextPresets.GET), true, () => openCoinsShop(missing, retry), discard);
					break;
				default:
					show(text, TextPresets.Get(TextPresets.OK), false, discard, discard);
					break;
			}
		}

		/// <summary>
		/// Opens the crystal shop; after it closes, afterShop runs.
		/// </summary>
		private static void openCoinsShop(int needCrystals, Action afterShop)
		{
			SplashCoinsShop shop = SplashController.Instance != null ? SplashController.Instance.splashCoinsShop : null;
			if (shop == null)
			{
				afterShop();
				return;
			}
			shop.needCrystals = needCrystals;
			shop.OpenSplash();
			shop.OnClose = afterShop;
		}

		public override bool AndroindBackButtonPress()
		{
			cancelClick(null);
			return true;
		}

		protected override void menuUIItemClick()
		{
			cancelClick(null);
		}

		private void show(string text, string okText, bool withCancel, Action ok, Action cancel)
		{
			onOk = ok;
			onCancel = cancel;
			if (messageText != null)
			{
				messageText.text = text;
			}
			if (okBtn != null)
			{
				okBtn.SetText(okText, 0.65f);
			}
			if (cancelBtn != null)
			{
				cancelBtn.gameObject.SetActive(withCancel);
			}
			OpenSplash();
		}

		private void okClick(object sender)
		{
			finish(onOk);
		}

		private void cancelClick(object sender)
		{
			finish(onCancel);
		}

		private void finish(Action action)
		{
			onOk = null;
			onCancel = null;
			CloseSplash();
			if (action != null)
			{
				action();
			}
		}
	}
}
