/*
 * Shows one purchasable pack from a PurchaseInfo: the currency amount, bonus text, button caption,
 * icon, annotation, popular badge and, for currency packs, a background. SetContent binds the pack
 * and subscribes to its onUpdate, so each update re-runs SetContent; OnDestroy removes that
 * subscription and the button handler. Button clicks reach btnClick only while btnIsActive is
 * true.
 */
using System;
using RC.DataItem.Purchase;
using System.Collections.Generic;
using RC;

namespace RC
{
	public class PlaneGetCoins : UI.BasePlane
	{
		[UnityEngine.SerializeField]
		private ShadowTextMesh gameCoinsMesh;
		[UnityEngine.SerializeField]
		private tk2dSprite iconSprite;
		[UnityEngine.SerializeField]
		private tk2dSprite mostPopularLabelSprite;
        [UnityEngine.SerializeField]
        private tk2dSprite newItemSprite;
		[UnityEngine.SerializeField]
		private tk2dTextMesh annotationMesh;
		[UnityEngine.SerializeField]
		private ShadowTextMesh saleMesh;
		[UnityEngine.SerializeField]
		private tk2dTextMesh underbuttonText;
		[UnityEngine.SerializeField]
		private UI.SimpleBtn button;
		[UnityEngine.SerializeField]
		private VisibleAlerter visibleAlerter;
		[UnityEngine.SerializeField]
		private ShadowTextMesh realMoneyMesh;

		private PurchaseInfo purchaseInfoCache;
		/// <summary>
		/// Starts as an empty handler so buttonClick can invoke it without a null check.
		/// </summary>
		public EventHandler btnClick = (sender, e) => {};

		private bool btnIsActive = true;

		private static EventHandler bpu;

        /// <summary>
        /// Maps a currency type to the value passed to SetBackground; types missing here leave the
        /// background unchanged.
        /// </summary>
        Dictionary<Currency.CurrencyType, int> currencyBackgroundSprites = new Dictionary<Currency.CurrencyType, int>()
        {
            { Currency.CurrencyType.TOKENS, 540 },
            { Currency.CurrencyType.COINS, 104 }
        };

		public PurchaseInfo PurchaseInfo {
			get {
				return purchaseInfoCache;
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			// Removes the handlers added in Start and SetContent.
			button.OnButtonClick -= buttonClick;
			
			if (purchaseInfoCache != null) {
				purchaseInfoCache.onUpdate -= onPurchaseInfoUpdated;
			}
		}

		protected override void Start() {
			base.Start();

			button.OnButtonClick += buttonClick;
		}

		protected override void Update() {
			base.Update();
		}

		public void UpdateRealMoney(string realMoney) {
			realMoneyMesh.setText(realMoney);
		}

        public void UpdateContent()
        {
            // Reads PurchaseType through the cached purchase, so SetContent must have run first or
            // this throws.
            purchaseInfoCache = CoreDataShop.Purchases[PurchaseInfo.PurchaseType];

            string formattedCurspacingrencyValue = PurchaseInfo.GameCurrency.FormattedValue;
            gameCoinsMesh.setText(formattedCurspacingrencyValue);

            // Cleared first so a previous pack's bonus text does not remain when the new bonus is
            // zero.
            saleMesh.setText(String.Empty);
            if (PurchaseInfo.GameCurrencySale.Money > 0)
            {
                saleMesh.setText("+ " + PurchaseInfo.GameCurrencySale.Money + TextPresets.CRYSTALS + " ^CFFE702FF" + TextPresets.Get(TextPresets.FREE));
            }
        }

		public void SetContent(PurchaseInfo purchaseInfo) {
			// Detaches from the old purchase so its later updates cannot redraw this panel.
			if (purchaseInfoCache != null) {
				purchaseInfoCache.onUpdate -= onPurchaseInfoUpdated;
			}

			purchaseInfoCache = purchaseInfo;

			string formattedCurrencyValue = PurchaseInfo.GameCurrency.FormattedValue;
			gameCoinsMesh.setText(formattedCurrencyValue);

			saleMesh.setText(String.Empty);
            if (PurchaseInfo.GameCurrencySale.Money > 0)
            {
                saleMesh.setText("+ " + PurchaseInfo.GameCurrencySale.Money + TextPresets.CRYSTALS + " ^CFFE702FF" + TextPresets.Get(TextPresets.FREE));
            }

            // Convert packs store ready text in ButtonTextCode; other packs treat it as a key for
            // TextPresets.Get.
            string buttonText = (purchaseInfoCache is CurrenctyConvertInfo) ? PurchaseInfo.ButtonTextCode : TextPresets.Get(PurchaseInfo.ButtonTextCode);
			UpdateRealMoney(buttonText);
			
			mostPopularLabelSprite.gameObject.SetActive(
				PurchaseInfo.PurchaseType == CoreDataShop.MostPopularCointPack
			);

			annotationMesh.text = TextPresets.Get(PurchaseInfo.AnnotationCode);

			iconSprite.SetSprite(PurchaseInfo.SpriteName);
			
            if(purchaseInfo is CurrencyPurchaseInfo)
            {
                var item = (purchaseInfo as CurrencyPurchaseInfo);
                var type = item.GameCurrency.CurrencyType;
                if(currencyBackgroundSprites.ContainsKey(type))
                {
                    SetBackground(currencyBackgroundSprites[type]);
                }
            }
			
            // Each SetContent pass unsubscribes before subscribing here, so repeated calls keep a
            // single handler.
            purchaseInfoCache.onUpdate += onPurchaseInfoUpdated;
        }

		private void buttonClick(object sender) {
			if (btnIsActive) {
				btnClick(this, EventArgs.Empty);
			}
		}

		private void onPurchaseInfoUpdated(object sender, EventArgs e) {
			// Updates from a sender that is not a PurchaseInfo are ignored.
			PurchaseInfo purchaseInfo = sender as PurchaseInfo;
			if (purchaseInfo != null) {
				SetContent(purchaseInfo);
			}
		}
	}
}
