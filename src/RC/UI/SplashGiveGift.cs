/*
 * Congratulation splash for a special event: when enabled in special-event mode it fills the
 * header, message, gift amount and first gift icon from the current level's event. Closing it, by
 * the button or otherwise, gives the cached gift, spends the whole token balance and disables
 * tokens before the base close.
 */
using UnityEngine;
using RC.Currency;
using RC.DataItem;

namespace RC.UI {

    /// <summary>
    /// Splash to congratulate the player and give the special event gift.
    /// </summary>
	/// 
	/// <seealso cref="RC.UI.SplashBase" />
    public class SplashGiveGift : SplashBase
    {
        [SerializeField]
        private ShadowTextMesh headLabelMesh;
        [SerializeField]
        private tk2dTextMesh messageText;
        [SerializeField]
        private tk2dTextMesh moneyText;
        [SerializeField]
        private tk2dSprite giftIcon;
        [SerializeField]
		///<summary>button TAKE IT!</summary>
        private SimpleBtn btnTakeIt;
        /// <summary>
        /// Set by configurateSplashContent and read by CloseSplash; while it is null, closing gives
        /// no gift.
        /// </summary>
        private SpecialEventItem eventItemCached;

        protected override void Awake()
        {
            base.Awake();

            gameObject.SetActive(false);
        }

        /// <summary>
        /// These empty overrides mean the base OnDestroy and Start logic does not run for this
        /// splash.
        /// </summary>
        protected override void OnDestroy()
        {
        }

        protected override void Start()
        {
        }

        protected override void OnEnable()
        {
            configurateSplashContent();
            btnTakeIt.OnButtonClick += btnTakeItClick;
        }

        protected override void OnDisable()
        {
            btnTakeIt.OnButtonClick -= btnTakeItClick;
        }

        public override void CloseSplash()
        {
            // The token balance is spent and tokens are disabled even when no event item was
            // cached.
            if( eventItemCached != null ) eventItemCached.EventGift.GiveGift();

            CurrencyManager.BuyItem( CurrencyManager.GetCurrency( CurrencyType.TOKENS ).BalanceItem, RC.Currency.CurrencyManager.REASON_OF_CHANGE.buy_gift );
            CurrencyManager.GetCurrency( CurrencyType.TOKENS ).DisableCurrency();

            base.CloseSplash();
        }

        private void configurateSplashContent()
        {
            // Outside special-event mode, or without a current level or event, the texts are left
            // as they were and nothing is cached.
            if ((CoreData.gameMode.Id != CoreData.GameModeId.SpecialEvent) || (CoreData.CurrentLevel == null) || (CoreData.CurrentLevel.SpecialEvent == null)) return;

            configurateSplashContent(CoreData.CurrentLevel.SpecialEvent);
        }

        public void configurateSplashContent(SpecialEventItem eventItem)
        {
            eventItemCached = eventItem;

            headLabelMesh.setText(TextPresets.Get(TextPresets.Congratulations));
            messageText.text      = TextPresets.Get(eventItem.CongratulationsText);
            messageText.Commit();
            moneyText.text        = "+" + eventItem.EventGift.GiftMoney.FormattedValue;
            moneyText.Commit();

            // The count is checked first so index 0 is read only when at least one sprite ID
            // exists.
            if (eventItem.EventGift.GetGiftSpritesIDs().Count > 0)
            {
                giftIcon.SetSprite(eventItem.EventGift.GetGiftSpritesIDs()[0]);
            }
        }

        private void btnTakeItClick(System.Object sender)
        {
            CloseSplash();
        }
    }
}
