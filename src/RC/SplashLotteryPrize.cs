using System;
using System.Collections.Generic;
using RC.Currency;
using RC.RoverPart;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Lottery win dialog: shows the first queued gift; Claim hands it to its giver (which grants
    /// it through Gift.GiveGift) and shows the next, closing after the last. A gift not claimed
    /// stays with the giver, which offers it again later.
    /// </summary>
    public class SplashLotteryPrize : UI.SplashBase
    {
        public enum Type { Currency, Part, Equipment }

        public class Gift
        {
            public readonly int spriteId;
            public readonly Type type;
            internal readonly string text;
            private readonly CurrencyType currency;
            private readonly int amount;
            private readonly Action<Gift> onGive;
            /// <summary>
            /// Set on the first grant, so further GiveGift calls do nothing.
            /// </summary>
            private bool given;

            public Gift(int spriteId, string text, CurrencyType currency, int amount, Action<Gift> onGive)
            {
                this.spriteId = spriteId;
                this.text = text;
                this.currency = currency;
                this.amount = amount;
                this.onGive = onGive;
                type = Type.Currency;
            }

            /// <summary>
            /// A part type or an equipment id; the id is also the sprite id.
            /// </summary>
            public Gift(int itemId, Action<Gift> onGive)
            {
                spriteId = itemId;
                // Item gifts always use this localised text and show no count.
                text = TextPresets.Get(TextPresets.Items_added_to_the_constructor);
                amount = 1;
                this.onGive = onGive;
                // An id found in AllEquipComplect is equipment; any other id is taken as a part
                // type.
                type = CoreDataShop.AllEquipComplect.ContainsKey(itemId) ? Type.Equipment : Type.Part;
            }

            internal string CountText
            {
                // Only currency gifts show an amount, as "+" before the formatted value.
                get { return type == Type.Currency ? "+" + TextFormatter.FormatCurrency(amount, currency) : string.Empty; }
            }

            /// <summary>
            /// Grants the gift once.
            /// </summary>
            public void GiveGift()
            {
                if (given) return;
                // Marked before granting, so a call that comes back in during the grant does not
                // grant twice.
                given = true;
                switch (type)
                {
                    case Type.Currency:
                        CurrencyManager.AddMoney(amount, currency, CurrencyManager.REASON_OF_CHANGE.lottery);
                        break;
                    case Type.Part:
                        GamePartData.AddNewPart((CoreDataShop.PartType)spriteId);
                        break;
                    case Type.Equipment:
                        CoreDataShop.PurchaseEquipment(spriteId);
                        break;
                }
            }

            /// <summary>
            /// The giver decides when to grant. With no giver, the gift is granted at once.
            /// </summary>
            internal void Take()
            {
                if (onGive != null) onGive(this);
                else GiveGift();
            }
        }

        [SerializeField]
        private tk2dSprite giftIcon;
        [SerializeField]
        private tk2dTextMesh giftText;
        [SerializeField]
        private tk2dTextMesh countText;
        [SerializeField]
        private UI.SimpleBtn btnTake;

        private readonly LinkedList<Gift> gifts = new LinkedList<Gift>();

        protected override void Awake()
        {
            base.Awake();
            // The dialog starts hidden and is shown through SplashBase.
            gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            btnTake.OnButtonClick += btnTakeClick;
            btnTake.SetText(TextPresets.Get(TextPresets.Claim), 0.65f);
            // Gifts queued while the dialog was hidden are shown here, because showCurrent skips
            // while it is inactive.
            showCurrent();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            btnTake.OnButtonClick -= btnTakeClick;
        }

        public void Clear()
        {
            gifts.Clear();
        }

        /// <summary>
        /// The newest gift is shown first, and an open dialog switches to it at once.
        /// </summary>
        public void AddFirst(Gift gift)
        {
            gifts.AddFirst(gift);
            showCurrent();
        }

        private void showCurrent()
        {
            if (gifts.Count == 0 || !gameObject.activeInHierarchy)
                return;

            Gift gift = gifts.First.Value;
            giftIcon.SetSprite(gift.spriteId);
            giftText.text = gift.text;
            countText.text = gift.CountText;
        }

        private void btnTakeClick(object sender)
        {
            if (gifts.Count > 0)
            {
                Gift gift = gifts.First.Value;
                // Removed before Take. If the giver queues the gift again with AddFirst, it is the
                // one shown next.
                gifts.RemoveFirst();
                gift.Take();
            }
            // An empty queue closes the dialog, even when Claim is pressed with nothing queued.
            if (gifts.Count > 0) showCurrent();
            else CloseSplash();
        }
    }
}
