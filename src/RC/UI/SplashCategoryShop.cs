/*
 * Lays out a grid of shop category tiles and sends each tile's click to the part, equipment or
 * coin shop splash. The constructor fixes six category entries. Awake makes one tile per entry,
 * reusing the scene prefab as the first tile, and binds tiles to entries by index. Start places
 * the tiles and loads the stored viewed flag of each piece of equipment before each tile checks
 * whether it is new. Every OnEnable refreshes the purchasable counts shown on the tiles.
 */
using UnityEngine;
using System.Collections.Generic;
namespace RC.UI
{
	public partial class SplashCategoryShop : SplashShopBase
	{
		/// <summary>
		/// The scene tile used as a template. Awake keeps it as tile 0 and clones it for the rest,
		/// and SetPlanesToPosition reads its Width, Height, Border and z position for the layout.
		/// </summary>
		[SerializeField] PlaneShopCategory planeShopCategoryPrefab;
		[SerializeField] tk2dUIItem btnReturn;
		/// <summary>
		/// Tiles per row. With the six categories and the default of 3, this gives two rows.
		/// </summary>
		[SerializeField] int XPlaneCount = 3;
        /// <summary>
        /// Sum of the cockpit and clothing counts; in this class only CalculateCount writes it.
        /// </summary>
        [HideInInspector]
		public int equipAvailableCount;
        /// <summary>
        /// Sum of the wheel, frame and utility counts; in this class only CalculateCount writes it.
        /// </summary>
        [HideInInspector]
		public int partsAvailableCount;
        // count of available shop items
        int availableWheelCount;
        int availableFrameCount;
        int availableUtilsCount;
		int availableCockpitsCount;
		int availableClothCount;
		/// <summary>
		/// Holds tiles in the same order as allCategoryInfo, so index i of one list belongs to
		/// index i of the other.
		/// </summary>
		List<PlaneShopCategory> allPlanes;
		List<CategoryInfo> allCategoryInfo;
		/// <summary>
		/// Builds the category table. Its order is the display order, and its length decides how
		/// many tiles Awake creates. The three part categories open the part shop, cockpits and
		/// clothes open the equipment shop, and coins opens the coin shop without sorting anything.
		/// </summary>
		public SplashCategoryShop()
		{
			allPlanes = new List<PlaneShopCategory>();
			allCategoryInfo =
			new List<CategoryInfo>(
			new CategoryInfo[]
			{
					new CategoryInfo()
					{
						Category = PlaneGetEquipment.PlaneCategory.wheels,
						SpriteName = "shop_wheels",
						OnClick = openPartShop
					},
					new CategoryInfo()
					{
						Category = PlaneGetEquipment.PlaneCategory.frames,
						SpriteName = "shop_frames",
						OnClick = openPartShop
					},
					new CategoryInfo()
					{
						Category = PlaneGetEquipment.PlaneCategory.utils,
						SpriteName = "shop_utilities",
						OnClick = openPartShop
					},
					new CategoryInfo()
					{
						Category = PlaneGetEquipment.PlaneCategory.cockpits,
						SpriteName = "shop_cockpits",
						OnClick = opneEquipmentShop
					},
					new CategoryInfo()
					{
						Category = PlaneGetEquipment.PlaneCategory.clothes,
						SpriteName = "shop_cloth",
						OnClick = opneEquipmentShop
					},
					new CategoryInfo()
					{
						Category = PlaneGetEquipment.PlaneCategory.coins,
						SpriteName = "shop_treasure",
						OnClick = (PlaneShopCategory plane) => { SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashCoinShop);}
					}
			});
		}
		protected override void Awake()
		{
			base.Awake();
			allPlanes.Add(planeShopCategoryPrefab);
			// Starts at 1 because the prefab already serves as tile 0, so six entries give five
			// clones.
			for (int i = 1; i < allCategoryInfo.Count; i++)
			{
				PlaneShopCategory sampleCategory = Instantiate(planeShopCategoryPrefab);
				// Clones go under the prefab's parent, so the local positions set in
				// SetPlanesToPosition share one origin.
				sampleCategory.transform.parent = planeShopCategoryPrefab.transform.parent;
				allPlanes.Add(sampleCategory);
			}
			for (int i = 0; i < allCategoryInfo.Count; i++)
			{
				PlaneShopCategory cur = allPlanes[i];
				CategoryInfo info = allCategoryInfo[i];
				// Gives each tile its category, sprite and click handler; CalculateCount later
				// matches tiles by that category.
				cur.SetContent(info.Category, info.SpriteName, info.OnClick);
			}
		}
		protected override void OnEnable()
		{
			btnReturn.OnRelease += returnBtnClick;
			// Runs on each enable rather than once, so the tile counts follow what CoreDataShop
			// reports at that moment.
			CalculateCount();
		}
		protected override void Start()
		{
			base.Start();
			instantiateShopContent();

		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		protected override void OnDisable()
		{
			// Pairs with the subscription in OnEnable, so repeated enable and disable cycles never
			// attach the handler more than once.
			btnReturn.OnRelease -= returnBtnClick;
			ShowShopTutorial();
		}
		/// <summary>
		/// Runs once from Start. It positions the tiles, copies each stored viewed flag onto its
		/// equipment entry, and only then calls CheckIsNew on each tile.
		/// </summary>
		void instantiateShopContent()
		{
			SetPlanesToPosition();
			foreach (var eq in CoreDataShop.AllEquipComplect)
			{
				try
				{
					// A missing key reads as 0, so equipment counts as viewed only when 1 was
					// stored. A failure on one entry is logged, and the loop goes on with the
					// next.
					int viewed = PlayerPrefs.GetInt("IsEquipmentViewed_" + eq.Key, 0);
					eq.Value.IsViewed = viewed == 1;
				}
				catch (System.Exception e)
				{
					Debug.LogError("SplashCategoryShop.instantiateShopContent : Error loading of " + eq.Key + " equipment is viewed. Error: " + e.Message);
				}
			}
			foreach (var item in allPlanes)
			{
				item.CheckIsNew();
			}
		}
		/// <summary>
		/// Centres the grid on the parent's origin, filling rows left to right and then top to
		/// bottom.
		/// </summary>
		void SetPlanesToPosition()
		{
			int xPosition = 0;
			int yPosition = 0;
			float xGap = planeShopCategoryPrefab.Width + planeShopCategoryPrefab.Border * 2f;
			float yGap = planeShopCategoryPrefab.Height + planeShopCategoryPrefab.Border * 2f;
			// Integer division happens before the conversion to float: 6 tiles at 3 per row gives
			// 2.
			float yPlaneCount = allPlanes.Count / XPlaneCount;
			for (int i = 0; i < allPlanes.Count; i++)
			{
				PlaneShopCategory cur = allPlanes[i];
				// Wraps to a new row once a row is full. With 3 per row, i = 3 finds xPosition at
				// 3, resets it to 0 and moves down one row.
				if (i >= XPlaneCount - 1)
					if (xPosition == XPlaneCount)
					{
						xPosition = 0;
						yPosition += 1;
					}
				// With 3 per row, columns 0, 1 and 2 give -1, 0 and +1 times xGap. With 2 rows,
				// rows 0 and 1 give +0.5 and -0.5 times yGap, so the block is centred.
				float xPos = (-XPlaneCount / 2f + xPosition + 0.5f) * xGap;
				float yPos = (yPlaneCount / 2f - yPosition - 0.5f) * yGap;
				cur.transform.localPosition = new Vector3(xPos, yPos, planeShopCategoryPrefab.transform.localPosition.z);
				xPosition += 1;
			}
		}
        /// <summary>
        /// Adds up CoreDataShop's purchasable counts across every part or pack type a tile covers,
        /// then writes the two totals and each tile's count.
        /// </summary>
        public void CalculateCount()
        {
            equipAvailableCount = 0;
            partsAvailableCount = 0;
            availableWheelCount = CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Wheel, PlaneGetEquipment.PlaneCategory.wheels);
            availableFrameCount = CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Box, PlaneGetEquipment.PlaneCategory.frames);
            availableUtilsCount = CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Buff, PlaneGetEquipment.PlaneCategory.utils) +
                          CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Energy, PlaneGetEquipment.PlaneCategory.utils) +
                          CoreDataShop.GetMaxPurchasePartsOfType(CoreDataShop.PartCategory.Special, PlaneGetEquipment.PlaneCategory.utils);
			availableCockpitsCount = CoreDataShop.GetMaxPurchaseEquipmentOfType(CoreDataShop.EquipmentPackType.cockpit, PlaneGetEquipment.PlaneCategory.cockpits);
			availableClothCount = CoreDataShop.GetMaxPurchaseEquipmentOfType(CoreDataShop.EquipmentPackType.bottom_part, PlaneGetEquipment.PlaneCategory.clothes)
                          + CoreDataShop.GetMaxPurchaseEquipmentOfType(CoreDataShop.EquipmentPackType.helmet, PlaneGetEquipment.PlaneCategory.clothes)
                          + CoreDataShop.GetMaxPurchaseEquipmentOfType(CoreDataShop.EquipmentPackType.top_part, PlaneGetEquipment.PlaneCategory.clothes);
            partsAvailableCount = availableWheelCount + availableFrameCount + availableUtilsCount;
			equipAvailableCount = availableCockpitsCount + availableClothCount;
            foreach (var item in allPlanes)
            {
                // The coins tile falls through to default, so its AvailableCount stays unchanged.
                switch (item.category)
                {
                    case PlaneGetEquipment.PlaneCategory.wheels:
                        item.AvailableCount = availableWheelCount;
                        break;
                    case PlaneGetEquipment.PlaneCategory.frames:
                        item.AvailableCount = availableFrameCount;
                        break;
                    case PlaneGetEquipment.PlaneCategory.utils:
                        item.AvailableCount = availableUtilsCount;
                        break;
                    case PlaneGetEquipment.PlaneCategory.cockpits:
                        item.AvailableCount = availableCockpitsCount;
                        break;
                    case PlaneGetEquipment.PlaneCategory.clothes:
                        item.AvailableCount = availableClothCount;
                        break;
                    default:
                        break;
                }
            }
        }
		void returnBtnClick()
		{
			// Must call the base version explicitly; calling menuUIItemClick here would reach the
			// override below and recurse without end.
			base.menuUIItemClick();
		}
		protected override void menuUIItemClick()
		{

			// The return button and the base class's menu item path both end in the same base
			// handler.
			returnBtnClick();
		}
		static void openPartShop(PlaneShopCategory plane)
		{
			// Opens the part shop first, then sorts its content by the clicked tile's category.
			SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashPartShop);
			SplashController.Instance.splashPartShop.SortShopContentByType(plane.category);
		}
		static void opneEquipmentShop(PlaneShopCategory plane)
		{
			SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashEquipmentShop);
			SplashController.Instance.splashEquipmentShop.SortShopContentByType(plane.category);
		}
	}
}
