using System;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Tile of the shop's category menu: icon, count of items that can be bought now and a "new"
	/// badge; a tap runs the category's action.
	/// </summary>
	public class PlaneShopCategory : BasePlane
	{
		[SerializeField]
		private tk2dSprite iconSprite;
		[SerializeField]
		private tk2dTextMesh countText;
		[SerializeField]
		private GameObject countBadge;
		[SerializeField]
		private GameObject newBadge;
		[SerializeField]
		private tk2dUIItem uiItem;

		public PlaneGetEquipment.PlaneCategory category;

		private Action<PlaneShopCategory> onClick;

		/// <summary>
		/// Items of this category the player can afford; 0 hides the badge.
		/// </summary>
		public int AvailableCount
		{
			set
			{
				if (countText != null) countText.text = value.ToString();
				if (countBadge != null) countBadge.SetActive(value > 0);
			}
		}

		private void Awake()
		{
			if (uiItem == null)
			{
				uiItem = GetComponent<tk2dUIItem>();
			}
			if (uiItem != null)
			{
				uiItem.OnClick += click;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (uiItem != null)
			{
				uiItem.OnClick -= click;
			}
		}

		public void SetContent(PlaneGetEquipment.PlaneCategory category, string spriteName, Action<PlaneShopCategory> onClick)
		{
			this.category = category;
			this.onClick = onClick;
			if (iconSprite != null)
			{
				iconSprite.SetSprite(spriteName);
			}
			CheckIsNew();
		}

		/// <summary>
		/// Shows the "new" badge while the category holds equipment the player has not seen yet.
		/// </summary>
		public void CheckIsNew()
		{
			bool isNew = false;
			foreach (var equipment in CoreDataShop.AllEquipComplect)
			{
				if (PlaneGetEquipment.CategoryOf(equipment.Value.PackType) == category
					&& !CoreDataShop.IsLockedEquip(equipment.Key)
					&& PlaneGetEquipment.IsEquipmentNew(equipment.Key))
				{
					isNew = true;
					break;
				}
			}
			if (newBadge != null)
			{
				newBadge.SetActive(isNew);
			}
		}

		private void click()
		{
			AudioManager.PlayFx(AudioManager.ClipNameID.Click_base);
			if (onClick != null)
			{
				onClick(this);
			}
		}
	}
}
