using System;
using System.Collections.Generic;
using RC.DataItem.Purchase;
using RC.SDK;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Crystal and coin shop: one PlaneGetCoins card per shop entry of CoreDataShop.Purchases
	/// (crystal packs, crystals-to-coins conversions, the store video, the like reward), laid out
	/// in a row. A tap on a card runs the entry's purchase.
	/// </summary>
	public class SplashCoinsShop : SplashBase
	{
		[SerializeField]
		private PlaneGetCoins planePrefab;
		[SerializeField]
		private Transform content;
		[SerializeField]
		private tk2dUIScrollableArea scrollableArea;
		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh needCrystalsText;
		[SerializeField]
		private SimpleBtn btnRestore;
		[SerializeField]
		private SimpleBtn btnClose;

		/// <summary>
		/// Crystals the player lacks for the purchase that opened the shop; -1 when it was opened
		/// from the bar. Reset when the shop closes.
		/// </summary>
		public int needCrystals = -1;

		private readonly List<PlaneGetCoins> planes = new List<PlaneGetCoins>();

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnClose.OnButtonClick += btnCloseClick;
			btnRestore.OnButtonClick += btnRestoreClick;
			// Store prices arrive late; the config may change the packs.
			CoreDataShop.PurchasesWasUpdated += updatePlanes;
			NativeSDK.ShopPriceWasLoaded += updatePlanes;

			titleText.setText(TextPresets.Get(TextPresets.GET_COINS));
			btnRestore.SetText(TextPresets.Get(TextPresets.RESTORE_PURCHASES), 0.65f);
			if (needCrystalsText != null)
			{
				needCrystalsText.gameObject.SetActive(needCrystals > 0);
				needCrystalsText.text = TextPresets.Get(TextPresets.Need_N_more_crytals).Replace(TextPresets.NUM, needCrystals.ToString());
			}
			updatePlanes();
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnClose.OnButtonClick -= btnCloseClick;
			btnRestore.OnButtonClick -= btnRestoreClick;
			CoreDataShop.PurchasesWasUpdated -= updatePlanes;
			NativeSDK.ShopPriceWasLoaded -= updatePlanes;
			needCrystals = -1;
		}

		/// <summary>
		/// Entries with an icon are the shop's; those not available now (no video ready, like
		/// already rewarded) are left out. Cards are reused and the spare ones hidden.
		/// </summary>
		private void updatePlanes()
		{
			int count = 0;
			foreach (PurchaseInfo info in CoreDataShop.Purchases.Values)
			{
				if (string.IsNullOrEmpty(info.SpriteName) || !info.Available())
				{
					continue;
				}
				if (count == planes.Count)
				{
					PlaneGetCoins newPlane = Instantiate(planePrefab);
					newPlane.transform.parent = content;
					newPlane.btnClick += planeClick;
					planes.Add(newPlane);
				}
				PlaneGetCoins plane = planes[count];
				plane.gameObject.SetActive(true);
				plane.name = info.PurchaseType.ToString();
				plane.SetContent(info);
				plane.transform.localPosition = new Vector3(count * plane.TotalWidth, 0f, 0f);
				count++;
			}
			for (int i = count; i < planes.Count; i++)
			{
				planes[i].gameObject.SetActive(false);
			}
			if (scrollableArea != null && count > 0)
			{
				scrollableArea.ContentLength = count * planes[0].TotalWidth;
			}
		}

		private void planeClick(object sender, EventArgs e)
		{
			PlaneGetCoins plane = sender as PlaneGetCoins;
			if (plane == null || plane.PurchaseInfo == null)
			{
				return;
			}
			plane.PurchaseInfo.PurchaseAction();
			// A used-up entry (the like reward, a shown video) leaves the row.
			if (!plane.PurchaseInfo.Available())
			{
				updatePlanes();
			}
		}

		private void btnRestoreClick(object sender)
		{
			NativeSDK.ResoreContent();
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
