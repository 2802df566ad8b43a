using System;
using System.Collections.Generic;
using RC.Currency;
using RC.RoverPart;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Xmas chest rewards: a queue of gifts shown one at a time. Take hands the shown gift to its
	/// giver (which grants it through Gift.GiveGift) and shows the next; after the last one the
	/// splash closes. A gift left untaken stays with its giver for the next time.
	/// </summary>
	public class SplashGift : SplashBase
	{
		/// <summary>
		/// One gift: an amount of a currency, or a part or equipment (the item id is also its
		/// sprite id).
		/// </summary>
		public class Gift
		{
			public readonly int spriteId;
			internal readonly string text;
			private readonly CurrencyType currency;
			private readonly int count;
			private readonly bool isItem;
			private readonly Action<Gift> onGive;
			private bool given;

			public Gift(int spriteId, string text, CurrencyType currency, int count, Action<Gift> onGive)
			{
				this.spriteId = spriteId;
				this.text = text;
				this.currency = currency;
				this.count = count;
				this.onGive = onGive;
			}

			public Gift(int itemId, Action<Gift> onGive)
			{
				spriteId = itemId;
				text = TextPresets.Get(TextPresets.Items_added_to_the_constructor);
				count = 1;
				isItem = true;
				this.onGive = onGive;
			}

			internal string CountText
			{
				get { return isItem ? string.Empty : "+" + TextFormatter.FormatCurrency(count, currency); }
			}

			/// <summary>
			/// Grants the gift once: equipment is bought for free, a part added, a currency
			/// credited (the giver logs the change).
			/// </summary>
			public void GiveGift()
			{
				if (given) return;
				given = true;
				if (!isItem)
				{
					CurrencyManager.AddMoney(count, currency, CurrencyManager.REASON_OF_CHANGE.none);
				}
				else if (CoreDataShop.AllEquipComplect.ContainsKey(spriteId))
				{
					CoreDataShop.PurchaseEquipment(spriteId);
				}
				else if (CoreDataShop.AllParts.ContainsKey((CoreDataShop.PartType)spriteId))
				{
					GamePartData.AddNewPart((CoreDataShop.PartType)spriteId);
				}
				else
				{
					Debug.LogWarning("SplashGift.Gift.GiveGift : unknown item " + spriteId);
				}
			}

			/// <summary>
			/// Hands the gift to its giver, or grants it when there is none.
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
		private SimpleBtn btnTake;

		private readonly LinkedList<Gift> gifts = new LinkedList<Gift>();

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnTake.OnButtonClick += btnTakeClick;
			btnTake.SetText(TextPresets.Get(TextPresets.Claim), 0.65f);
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

		public void AddFirst(Gift gift)
		{
			gifts.AddFirst(gift);
			showCurrent();
		}

		public void AddLast(Gift gift)
		{
			gifts.AddLast(gift);
			showCurrent();
		}

		private void showCurrent()
		{
			if (gifts.Count == 0 || !gameObject.activeInHierarchy)
			{
				return;
			}
			Gift gift = gifts.First.Value;
			giftIcon.SetSprite(gift.spriteId);
			giftText.text = gift.text;
			giftText.Commit();
			countText.text = gift.CountText;
		}

		private void btnTakeClick(object sender)
		{
			if (gifts.Count > 0)
			{
				Gift gift = gifts.First.Value;
				gifts.RemoveFirst();
				gift.Take();
			}
			if (gifts.Count > 0) showCurrent();
			else CloseSplash();
		}
	}
}
