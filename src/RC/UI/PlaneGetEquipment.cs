using System;
using RC.Currency;
using RC.RoverPart;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Shop card of a part or an equipment set: name, price and state (buyable, owned, in use);
	/// a tap raises BtnClick, or opens the card's sub window (e.g. a pack offer) when it has one.
	/// </summary>
	public class PlaneGetEquipment : BasePlane
	{
		public enum PlaneCategory
		{
			None,
			wheels,
			frames,
			utils,
			cockpits,
			clothes,
			coins
		}

		/// <summary>
		/// normal: a part on sale; Def: equipment not owned; Purchased: owned; Use: equipped.
		/// </summary>
		public enum PlaneState
		{
			normal,
			Def,
			Purchased,
			Use
		}

		[SerializeField]
		private tk2dTextMesh nameText;
		[SerializeField]
		private tk2dTextMesh priceText;
		[SerializeField]
		private tk2dTextMesh stateText;
		[SerializeField]
		private GameObject newLabel;
		[SerializeField]
		private GameObject frontSide;
		[SerializeField]
		private GameObject backSide;
		[SerializeField]
		private tk2dUIItem uiItem;
		/// <summary>
		/// Turns the card to its back side (details) and back.
		/// </summary>
		[SerializeField]
		private tk2dUIItem flipItem;

		public PlaneState planeState;
		public CoreDataShop.PartType partType;
		public int equipmentID;
		public CoreDataShop.EquipmentPackType equipmentType;
		/// <summary>
		/// The price.
		/// </summary>
		public CurrencyItem gameCoins;

		public event EventHandler BtnClick;

		private PlaneCategory categoryCache;
		private bool isEquipment;
		private bool wasShown;
		private SplashController.SplashNames subWin = SplashController.SplashNames.Null;
		private bool addedToSubWin;

		public PlaneCategory category
		{
			get { return categoryCache; }
			set { categoryCache = value; }
		}

		public static PlaneCategory CategoryOf(CoreDataShop.EquipmentPackType type)
		{
			return type == CoreDataShop.EquipmentPackType.cockpit ? PlaneCategory.cockpits : PlaneCategory.clothes;
		}

		public static bool IsEquipmentNew(int equipmentId)
		{
			return PlayerPrefs.GetInt("IsEquipmentViewed_" + equipmentId, 0) != 1;
		}

		private void Awake()
		{
			if (uiItem == null)
			{
				uiItem = GetComponent<tk2dUIItem>();
			}
			if (uiItem != null) uiItem.OnClick += click;
			if (flipItem != null) flipItem.OnClick += flip;
		}

		private void OnEnable()
		{
			wasShown = true;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (uiItem != null) uiItem.OnClick -= click;
			if (flipItem != null) flipItem.OnClick -= flip;
		}

		/// <summary>
		/// Equipment card.
		/// </summary>
		public void SetContent(CurrencyItem price, CoreDataShop.EquipmentPackType type, int id, string name)
		{
			isEquipment = true;
			gameCoins = price;
			equipmentType = type;
			equipmentID = id;
			planeState = PlaneState.Def;
			subWin = CoreDataShop.AllEquipComplect.ContainsKey(id) ? CoreDataShop.AllEquipComplect[id].SubWin : SplashController.SplashNames.Null;
			if (nameText != null) nameText.text = TextPresets.Get(name);
			updateView();
		}

		/// <summary>
		/// Part card.
		/// </summary>
		public void SetContent(CoreDataShop.PartType partType)
		{
			isEquipment = false;
			this.partType = partType;
			if (CoreDataShop.AllParts.ContainsKey(partType))
			{
				subWin = CoreDataShop.AllParts[partType].SubWin;
				if (nameText != null) nameText.text = TextPresets.Get(CoreDataShop.AllParts[partType].LocalizationCodeName);
			}
			UpdateContent(partType);
		}

		/// <summary>
		/// Refreshes a part card's price, owned count and state.
		/// </summary>
		public void UpdateContent(CoreDataShop.PartType partType)
		{
			this.partType = partType;
			gameCoins = CoreDataShop.GetCurrencyPriceOfPart(partType);
			bool soldOut = CoreDataShop.AllParts.ContainsKey(partType) && CoreDataShop.IsLastPartPurchased(partType);
			planeState = soldOut ? PlaneState.Purchased : PlaneState.normal;
			updateView();
		}

		public void SetPurchasedState()
		{
			planeState = PlaneState.Purchased;
			updateView();
		}

		public void SetUseState()
		{
			planeState = PlaneState.Use;
			updateView();
		}

		/// <summary>
		/// The pack of the sub window was bought: the card works as a plain card in this state.
		/// </summary>
		public void ResetSubWin(PlaneState state)
		{
			subWin = SplashController.SplashNames.Null;
			planeState = state;
			updateView();
		}

		public void SetFrontSide()
		{
			if (frontSide != null) frontSide.SetActive(true);
			if (backSide != null) backSide.SetActive(false);
		}

		/// <summary>
		/// Equipment seen in the shop stops being new.
		/// </summary>
		public void UpdateNewLabel()
		{
			if (isEquipment && wasShown && IsEquipmentNew(equipmentID))
			{
				CoreDataSaver.SaveIsEquipmentNew(equipmentID, false);
			}
			wasShown = false;
			updateNewLabel();
		}

		private void updateNewLabel()
		{
			if (newLabel != null)
			{
				newLabel.SetActive(isEquipment && IsEquipmentNew(equipmentID));
			}
		}

		private void updateView()
		{
			updateNewLabel();
			if (priceText != null)
			{
				bool showPrice = gameCoins != null && (planeState == PlaneState.normal || planeState == PlaneState.Def);
				priceText.gameObject.SetActive(showPrice);
				if (showPrice) priceText.text = gameCoins.FormattedValue;
			}
			if (stateText != null)
			{
				string key = null;
				switch (planeState)
				{
					case PlaneState.Purchased:
						key = isEquipment ? TextPresets.EQUIP : TextPresets.SOLD_OUT;
						break;
					case PlaneState.Use:
						key = TextPresets.EQUIPPED;
						break;
				}
				stateText.text = key != null ? TextPresets.Get(key) : (isEquipment ? string.Empty : ownedText());
			}
		}

		private string ownedText()
		{
			if (!CoreDataShop.AllParts.ContainsKey(partType))
			{
				return string.Empty;
			}
			return GamePartData.GetCountOfPart(partType) + "/" + CoreDataShop.AllParts[partType].CountOfParts;
		}

		private void flip()
		{
			if (frontSide == null || backSide == null)
			{
				return;
			}
			bool front = frontSide.activeSelf;
			frontSide.SetActive(!front);
			backSide.SetActive(front);
		}

		private void click()
		{
			AudioManager.PlayFx(AudioManager.ClipNameID.Click_base);
			if (subWin != SplashController.SplashNames.Null && planeState != PlaneState.Purchased && planeState != PlaneState.Use
				&& SplashController.Instance != null)
			{
				// The sub window sells this item (e.g. in a pack) and resets the card when bought.
				SplashForPack pack = null;
				try
				{
					pack = SplashController.Instance.GetSplash(subWin) as SplashForPack;
				}
				catch (System.Collections.Generic.KeyNotFoundException)
				{
				}
				if (pack != null && !addedToSubWin)
				{
					pack.AddPlane(this);
					addedToSubWin = true;
				}
				SplashController.Instance.RegisterOpenedSplash(subWin);
				return;
			}
			if (BtnClick != null)
			{
				BtnClick(this, EventArgs.Empty);
			}
		}
	}
}
