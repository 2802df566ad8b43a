/*
 * Equipment shop splash that builds one plane per equipment set, shows the planes of one category
 * side by side in a scroll area, and handles buying and equipping. SortShopContentByType is the
 * entry point: on first use, or when a plane expected by allPanelsWasInstance is missing, it
 * rebuilds every plane through instantiateShopContent. It then hides all planes, lays out the
 * matching ones, sizes the scroll content and centres or left-anchors it, and a coroutine resizes
 * the scroll collider one frame later. Plane clicks go to buyAction, which either buys through
 * CurrencyManager or equips an owned set, so at most one plane per equipment type is shown in use.
 */
using UnityEngine;
using RC.Currency;
using RC.DataItem;

namespace RC.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// On this splash are displayed all bougth and not bought equipment sets.
    /// </summary>
    public class SplashEquipmentShop : SplashShopBase
    {
		/// <summary>
		/// Prefab of equipment plane.
		/// </summary>
        [SerializeField]
        PlaneGetEquipment planeGetEquipmentPref;

        [Space]
        [SerializeField]
        Transform trAnchorLoverLeft;

        [SerializeField]
        Transform trAnchorMiddleLeft;

        [SerializeField]
        Transform trAnchorUpperRight;

		/// <summary>
		/// Parent for creating plane with equipment.
		/// </summary>
        [SerializeField]
        Transform trScrollingContent;

		/// <summary>
		/// Parent for scrolling content.
		/// </summary>
        [SerializeField]
        Transform trScrollingContentOffset;

        [Space]
        [SerializeField]
        tk2dUIScrollableArea scrollableAreaController;

        [SerializeField]
        BoxCollider scrollAreaCollider;

		/// <summary>
		/// Return to help splash.
		/// </summary>
        [SerializeField]
        tk2dUIItem btnReturn;
		
        bool isInited;
		
        float scrollingContentOffset; // Offset depends of device's aspect ratio

        /// <summary>
        /// Captured in Awake, before Start shifts the content, so SortShopContentByType can restore
        /// the unshifted position.
        /// </summary>
        Vector3 startPosition;

        /// <summary>
        /// Every built plane, across all categories; the sort hides or shows these rather than
        /// recreating them.
        /// </summary>
        private List<PlaneGetEquipment> allPlane = new List<PlaneGetEquipment>();

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Each plane was subscribed to buyAction when it was created, so the handlers are
            // removed here.
            foreach (PlaneGetEquipment plane in allPlane)
            {
                plane.BtnClick -= buyAction;
            }
        }

        protected override void Awake()
        {
            base.Awake();
    
            startPosition = trScrollingContentOffset.localPosition;

            // The splash starts hidden after its base setup.
            gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();

            configurateDefaultPositionOfElement();
        }

        protected override void OnEnable()
        {
			btnReturn.OnRelease += returnBtnClick;

            if (shopButtonContainer != null) shopButtonContainer.gameObject.SetActive(true);

            // Each plane is turned back to its front side whenever the shop opens.
            foreach (PlaneGetEquipment plane in allPlane)
            {
                plane.SetFrontSide();
            }
        }

        protected override void OnDisable()
        {
			btnReturn.OnRelease -= returnBtnClick;

            // On closing, the shop tutorial is offered, the new-item labels are refreshed and the
            // button container is hidden again.
            ShowShopTutorial();

            foreach (PlaneGetEquipment plane in allPlane)
            {
                plane.UpdateNewLabel();
            }

            if (shopButtonContainer != null) shopButtonContainer.gameObject.SetActive(false);
        }
		
		void configurateDefaultPositionOfElement()
        {
            // Shifts the content along x by scrollingContentOffset, keeping y and z.
            trScrollingContentOffset.localPosition = new Vector3(trScrollingContentOffset.localPosition.x + scrollingContentOffset, trScrollingContentOffset.localPosition.y, trScrollingContentOffset.localPosition.z);
        }

        /// <summary>
        /// Builds the planes in ascending InShopPosition order, skipping sets that are locked and
        /// not purchased. Each plane gets a category from its pack type, its price and name, and a
        /// purchased or in-use state. Planes start inactive, and the x set here is replaced when
        /// SortShopContentByType lays them out.
        /// </summary>
        void instantiateShopContent()
        {
            float heading = 0.0f;

            int i = 0;

            List<EquipmentData> equipmentDatas = new List<EquipmentData>();

            foreach (KeyValuePair<int, EquipmentData> equipComplect in CoreDataShop.AllEquipComplect)
            {
                equipmentDatas.Add(equipComplect.Value);
            }

            equipmentDatas.Sort(delegate(EquipmentData firstPair, EquipmentData nextPair)
            {
                return firstPair.InShopPosition.CompareTo(nextPair.InShopPosition);
            });

            foreach (EquipmentData data in equipmentDatas)
            {
                if (CoreDataShop.IsLockedEquip(data.ID) && (!CoreDataShop.ListPurchasedEquipmentId.Contains(data.ID))) continue;

                PlaneGetEquipment newPlane = (PlaneGetEquipment)Instantiate(planeGetEquipmentPref);

                newPlane.transform.parent = trScrollingContent;
                newPlane.transform.localPosition = new Vector3(i * newPlane.TotalWidth, 0, 0);

                // Pack types not listed here leave the plane's category at its default value.
                switch (data.PackType)
                {
                    case CoreDataShop.EquipmentPackType.cockpit:
                        newPlane.category = PlaneGetEquipment.PlaneCategory.cockpits;
                        break;

                    case CoreDataShop.EquipmentPackType.helmet:
                    case CoreDataShop.EquipmentPackType.top_part:
                    case CoreDataShop.EquipmentPackType.bottom_part:
                        newPlane.category = PlaneGetEquipment.PlaneCategory.clothes;
                        break;
                }
                
                newPlane.SetContent(data.CurrencyPrice, data.PackType, data.ID, data.Name);

                // создание всех самолетов, определение состояния, заполнение масива
                if (CoreDataShop.ListPurchasedEquipmentId.Contains(data.ID))
                {
                    newPlane.SetPurchasedState();

                    // ContainsKey is checked first so the indexer is not used for a pack type with
                    // no active set.
                    if ((CoreDataShop.ActiveEquipmentPack.ContainsKey(data.PackType)) && (CoreDataShop.ActiveEquipmentPack[data.PackType] == data.ID))
                    {
                        newPlane.SetUseState();
                    }
                }

                newPlane.BtnClick += buyAction;
                newPlane.SetFrontSide();
                allPlane.Add(newPlane);

                newPlane.gameObject.SetActive(false);


                heading += newPlane.TotalWidth;
                i++;
            }

            isInited = true;
        }
		
        /// <summary>
        /// Sorts the shop content by type.
        /// </summary>
        /// <param name="category">Category.</param>
        public void SortShopContentByType(PlaneGetEquipment.PlaneCategory category)
        {
            // The first call builds the planes. Later calls rebuild everything only if some
            // expected set has no plane, for example after a set becomes unlocked, and each old
            // plane's handler is removed before it is destroyed.
            if (!isInited)
            {
                instantiateShopContent();
            }
            else if (!allPanelsWasInstance())
            {
                foreach (PlaneGetEquipment plane in allPlane)
                {
                    plane.BtnClick -= buyAction;
                    Destroy(plane.gameObject);
                }

                allPlane.Clear();

                instantiateShopContent();
            }

            int i = 0;
            float heading = 0.0f;
            
            // устанавливает длинну для скроллинга

            scrollableAreaController.ContentLength = 0;

            // Restored before the visible length is measured, because that measurement subtracts
            // the content's current x.
            trScrollingContentOffset.localPosition = startPosition;

            // Выключем все самолеты
            for (int itemNum = 0; itemNum < allPlane.Count; itemNum++)
            {
                PlaneGetEquipment singlePlane = allPlane[itemNum];
                singlePlane.gameObject.SetActive(false);
            }

            // Выбираем самолеты соответствующего типа
            IEnumerable<PlaneGetEquipment> selectedPlanes = allPlane.Where(_pln => _pln.category == category);

            // размещаем выбраные самолеты на сцене
            foreach (var plane in selectedPlanes)
            {
                // A plane's centre sits half its width plus its border in from its slot's left
                // edge. With Width 4, Border 0.5 and TotalWidth 5, the first plane lands at x 2.5
                // and the second at 7.5.
                float borderMargin = plane.Width / 2 + plane.Border; // отступ от левого края одного самолета до сентра другого самолета

                plane.gameObject.SetActive(true);

                plane.transform.parent = trScrollingContent;
                plane.transform.localPosition = new Vector3(i * plane.TotalWidth + borderMargin, 0, 0);
                heading += plane.TotalWidth;

                i++;
            }

            // Content length is the number of shown planes times TotalWidth, plus one border and
            // the device x offset; for example 3 planes of width 5 with border 0.5 and zero offset
            // give 15.5.
            heading += planeGetEquipmentPref.Border + CameraConfig.GetDeviceOffset.x; // устанавливаем длину позици последнего самолета

            // определяем длину области которая видна на экране
            scrollableAreaController.VisibleAreaLength = (CameraConfig.ScreenWidth / (CameraConfig.PixelsPerMeter * CameraConfig.CameraZoomFactor)) - trScrollingContentOffset.localPosition.x;

            // устанавливаем длинну содержимого для возможности scrolling
            scrollableAreaController.ContentLength = heading;

            // Content shorter than the screen is centred: the anchor moves to the middle and the
            // content is shifted left by half its length. Otherwise it is anchored to the left
            // edge at its start position and scrolls.
            if (scrollableAreaController.ContentLength < scrollableAreaController.VisibleAreaLength)
            {
                trScrollingContentOffset.parent.GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
                trScrollingContentOffset.localPosition = new Vector3(-scrollableAreaController.ContentLength / 2, 0, 0);
            }
            else
            {
                trScrollingContentOffset.parent.GetComponent<tk2dCameraAnchor>().AnchorPoint = tk2dBaseSprite.Anchor.MiddleLeft;
                trScrollingContentOffset.localPosition = startPosition;
            }

            // The device offset is added in both layouts.
            trScrollingContentOffset.transform.localPosition += CameraConfig.GetDeviceOffset;

            StartCoroutine(ReconstructCollider());
        }

        IEnumerator ReconstructCollider()
        {
            // приходится ждать апдейта чтобы коллайдер обновил свои размеры
            yield return null;

            // The collider spans the visible screen width and one plane's height. Its centre is
            // shifted by the negative of the anchor's x so it stays over the screen whichever
            // anchor was chosen.
            scrollAreaCollider.size = new Vector3(CameraConfig.ScreenWidth / (CameraConfig.CameraZoomFactor * CameraConfig.PixelsPerMeter),
                planeGetEquipmentPref.Height, 0.05f);

            scrollAreaCollider.center = new Vector3(-trScrollingContentOffset.parent.localPosition.x, scrollAreaCollider.center.y,
                scrollAreaCollider.center.z);
        }

        void buyAction(object sender, EventArgs e)
        {
            // The sender is always a plane, because only planes subscribe this handler.
            PlaneGetEquipment plane = (PlaneGetEquipment)sender;

            switch (plane.planeState)
            {
                case PlaneGetEquipment.PlaneState.Def:
                    // The plane is passed through TryBuy so buyPlaneStateDef receives it back on
                    // success; no discard callback is given.
                    CurrencyManager.TryBuy(
                        plane.gameCoins, CurrencyManager.REASON_OF_CHANGE.buy_equipment, sender, buyPlaneStateDef, null);
                    break;

                case PlaneGetEquipment.PlaneState.Purchased:
                    updateStateAllPlane(plane);
                    break;

                case PlaneGetEquipment.PlaneState.Use:
                    //нечего делать, план уже используется
                    break;
            }
        }

        /// <summary>
        /// After recording the purchase and logging it, the plane is equipped at once through
        /// updateStateAllPlane.
        /// </summary>
        void buyPlaneStateDef(object sender)
        {
            PlaneGetEquipment plane = (PlaneGetEquipment)sender;
			
			CoreDataShop.PurchaseEquipment(plane.equipmentID);
		
            plane.SetPurchasedState();
            RC.SDK.Analytics.Instance.LogEventBuyUpgradeItem(plane.equipmentID, 0);
            updateStateAllPlane(plane);
        }
        
        void returnBtnClick()
        {
            menuUIItemClick();
        }
        
        /// <summary>
        /// Returns false as soon as an expected set has no plane. Locked unpurchased sets are not
        /// expected, nor are unpurchased event sets while the named event is inactive. An empty set
        /// dictionary gives true.
        /// </summary>
        bool allPanelsWasInstance()
        {
            foreach (KeyValuePair<int, EquipmentData> equipComplect in CoreDataShop.AllEquipComplect)
            {
                if (CoreDataShop.IsLockedEquip(equipComplect.Key) && (!CoreDataShop.ListPurchasedEquipmentId.Contains(equipComplect.Key))) continue;

                if ((!CoreData.ActiveSpecialEvents.Contains("Xmas2015")) && (equipComplect.Value.EquipmentOfEvent != CoreDataShop.GameSpecialEvents.None) && !CoreDataShop.ListPurchasedEquipmentId.Contains(equipComplect.Key)) continue;

                bool isExist = false;
                foreach (PlaneGetEquipment plane in allPlane)
                {
                    if (plane.equipmentID == equipComplect.Key)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist) return false;
            }

            return true;
        }

		/// <summary>
        /// Updates state of plane.
        /// </summary>
        /// <param name="plane">Plane.</param>
        void updateStateAllPlane(PlaneGetEquipment plane)
        {
            // Demotes any in-use plane of the same equipment type to purchased, records the new
            // active pack, then marks this plane in use, so each type keeps a single in-use plane.
            foreach (PlaneGetEquipment p in allPlane)
            {
                if ((p.equipmentType == plane.equipmentType) && (p.planeState == PlaneGetEquipment.PlaneState.Use)) p.SetPurchasedState();
            }

            CoreDataShop.ActivateEquipmentPack(plane.equipmentType, plane.equipmentID);
			
            plane.SetUseState();
        }
    }
}
