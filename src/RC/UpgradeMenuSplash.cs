/*
 * Popup for upgrading one rover part. InitMenu places it at a world position, remembers the part
 * type, fits the part name to the panel and fills in the level, property rows and price.
 * updateData rebuilds the rows and then calls updateCost, which writes the price into the cost
 * field, applying an active 25 percent upgrade discount, or shows a max-level label instead of the
 * buy button. Releasing the upgrade button hands that stored cost to CurrencyManager.TryBuy, whose
 * success callback upgrades the part, redraws the panel, saves and logs the purchase.
 */
using RC.Currency;
using RC.DataItem;
using RC.RoverPart;
using RC.SDK;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RC
{
    public class UpgradeMenuSplash : MonoBehaviour
    {
        /// <summary>
        /// Inspector-wired widgets for one property line. Rows beyond the part's property count are
        /// hidden.
        /// </summary>
        [Serializable]
        public struct PropertyRow
        {
            public Transform propertyRowRoot;
            public tk2dTextMesh nameMesh;
            public tk2dTextMesh valueMesh;
            public tk2dTextMesh upgradeMesh;
            public PartUpgradeBar upgradeBar;
        }

        [SerializeField]
        private tk2dSprite background;
        [SerializeField]
        private tk2dUIItem uiItem;

        [SerializeField]
        private Transform partNameTransform;
        [SerializeField]
        private tk2dTextMesh partName;
        [SerializeField]
        private tk2dTextMesh costMesh;
        [SerializeField]
        private tk2dTextMesh textMesh;
        [SerializeField]
        private tk2dTextMesh upgradeRange;
        [SerializeField]
        private tk2dSprite saleSprite;
        [SerializeField]
        private PropertyRow[] propertyRows;

        [SerializeField]
        private tk2dUIItem btnUpgrade;
        [SerializeField]
        private GameObject btnUpgradeGo;

        /// <summary>
        /// Part type kept as an int. It is cast back to CoreDataShop.PartType wherever the enum is
        /// needed.
        /// </summary>
        private int typeForUpgrade;
        /// <summary>
        /// Last price computed by updateCost. btnUpgradeClick charges this value, so updateCost
        /// must run before the button can be used.
        /// </summary>
        private CurrencyItem cost = new CurrencyItem(0, CurrencyType.COINS);
        private readonly float padding = 0.5f;

        public bool IsActive { get { return gameObject.activeSelf; } }
        /// <summary>
        /// True while either the panel itself or its upgrade button is held down.
        /// </summary>
        public bool IsPressed { get { return uiItem.IsPressed || btnUpgrade.IsPressed; } }
        /// <summary>
        /// Full size comes from the background's bounds extents, which are half-sizes.
        /// </summary>
        public float Width { get { return 2f * background.GetBounds().extents.x; } }
        public float Height { get { return 2f * background.GetBounds().extents.y; } }
        public float Border { get { return 0.15f; } }

        public void InitMenu(CoreDataShop.PartType typeOfPart, Vector2 position)
        {
            typeForUpgrade = (int)typeOfPart;
            gameObject.SetActive(true);
            transform.position = new Vector3(position.x, position.y, transform.position.z);

            partName.text = TextPresets.Get(CoreDataShop.AllParts[typeOfPart].LocalizationCodeName);
            partName.Commit();
            // Scales the name down to fit the width minus padding on both sides, never up. A width
            // of 6 with text 10 wide gives 0.5; text 4 wide gives 1.25, clamped to 1.
            partNameTransform.localScale = Vector3.one * Mathf.Clamp01((Width - padding * 2f) / partName.GetEstimatedMeshBoundsForString(partName.text).size.x);

            updateData();
        }

        public void DisableMenu()
        {
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            btnUpgrade.OnRelease += btnUpgradeClick;
        }

        private void OnDisable()
        {
            btnUpgrade.OnRelease -= btnUpgradeClick;
        }

        private void updateData()
        {
            var typeOfPart = (CoreDataShop.PartType)typeForUpgrade;

            int maxLvlUpdate = GamePartData.GetPartMaxLvlUpdate(typeOfPart);
            // Parts with no upgrades at all are shown as fully upgraded, for example 5/5.
            int partLvlUpdate = CoreDataShop.AllParts[typeOfPart].CountOfUpgrades == 0 ? maxLvlUpdate : GamePartData.GetPartLevel(typeForUpgrade);

            // Builds a format such as "{0}: 3/5", with TextPresets.UPGRADE passed for the
            // placeholder.
            upgradeRange.text = TextPresets.GetFormat("{0}: " + partLvlUpdate + '/' + maxLvlUpdate, new string[] { TextPresets.UPGRADE });
            upgradeRange.Commit();

            List<PartPropertyInfo> partProperties = CoreDataShop.AllParts[typeOfPart].AllPartsPropertiesInfo;
            for (int i = 0; i < propertyRows.Length; i++)
            {
                PropertyRow propertyRow = propertyRows[i];
                if (i < partProperties.Count)
                {
                    var propertyType = partProperties[i].PartType;
                    var level = GamePartData.GetPartLevel(typeOfPart);

                    propertyRow.propertyRowRoot.gameObject.SetActive(true);
                    propertyRow.nameMesh.text = TextPresets.Get(TextPresets.PartPropertiesName[propertyType]);
                    propertyRow.upgradeBar.SetCurrentUpgradeValue = partProperties[i].GetValueWithLevel(level);
                    // The bar limit is the level-0 value plus one step per possible level; for
                    // example, base 10, step 2 and max 5 give 20.
                    propertyRow.upgradeBar.SetUpgradeLimit = partProperties[i].GetValueWithLevel(0) + (partProperties[i].UpgradeValue * maxLvlUpdate);
                    propertyRow.valueMesh.text = Mathf.CeilToInt(partProperties[i].GetValueWithLevel(level)).ToString();
                    propertyRow.upgradeMesh.text = string.Empty;
                    // The next-step bonus is shown only while another upgrade is possible.
                    if (GamePartData.GetPartLevel(typeForUpgrade) < maxLvlUpdate && CoreDataShop.AllParts[typeOfPart].CountOfUpgrades != 0)
                    {
                        // Rounded up: a step of 1.2 shows +2, -1.5 shows -1, and a zero step
                        // leaves the text empty.
                        var delta = Mathf.CeilToInt(partProperties[i].UpgradeValue);
                        
                        if (delta > 0)
                        {
                            propertyRow.upgradeMesh.text = "+" + delta;
                        }
                        
                        if (delta < 0)
                        {
                            propertyRow.upgradeMesh.text = delta.ToString();
                        }
                        
                        propertyRow.upgradeBar.SetNextUpgradeBonus = delta;
                    }
                }
                else
                {
                    propertyRow.propertyRowRoot.gameObject.SetActive(false);
                }
            }

            updateCost();
        }

        private void updateCost()
        {
            var typeOfPart = (CoreDataShop.PartType) typeForUpgrade;
            saleSprite.gameObject.SetActive(false);

            if (GamePartData.GetPartLevel(typeForUpgrade) < GamePartData.GetPartMaxLvlUpdate(typeOfPart) && CoreDataShop.AllParts[typeOfPart].CountOfUpgrades != 0)
            {
                cost = GamePartData.CostOfUpgrade(typeForUpgrade);
                if (GameEventsData.SomeGameEventIsActive)
                {
                    GameEvent currentEvent = GameEventsData.ActiveGameEvent;
                    if (currentEvent.CurrentEventTarget == GameEvent.EventTarget.Upgrade && currentEvent.CurrentEventType == GameEvent.EventType.Discount25)
                    {
                        // The removed amount is truncated: 100 becomes 75, and 7 becomes 6 because
                        // only 1 of the 1.75 is removed.
                        cost.Money -= (int)(cost.Money * 0.25f);
                        saleSprite.gameObject.SetActive(true);
                    }
                }

                costMesh.text = TextFormatter.FormatCurrency(cost);
                costMesh.Commit();
                btnUpgradeGo.gameObject.SetActive(true);
                textMesh.gameObject.SetActive(false);
            }
            else
            {
                textMesh.gameObject.SetActive(true);
                textMesh.text = TextPresets.Get(TextPresets.MAX_LEVEL);
                textMesh.Commit();
                btnUpgradeGo.gameObject.SetActive(false);
            }
        }

        private void btnUpgradeClick()
        {
            // Re-checks the level, so a click at the cap does nothing.
            if (GamePartData.GetPartLevel(typeForUpgrade) < GamePartData.GetPartMaxLvlUpdate(typeForUpgrade))
            {
                CurrencyManager.TryBuy(cost, CurrencyManager.REASON_OF_CHANGE.upgrade_part, null, buyUpgrade);
            }
        }

        private void buyUpgrade(object sender = null)
        {
            // The upgrade is applied before updateData, so the redrawn rows and the next price
            // reflect the new level, and the analytics call logs that new level.
            GamePartData.UpgradePart((CoreDataShop.PartType)typeForUpgrade);

            updateData();
            CoreDataSaver.SaveProperty(typeForUpgrade);

            Analytics.Instance.LogEventBuyUpgradeItem(typeForUpgrade, GamePartData.GetPartLevel(typeForUpgrade));
        }
    }
}
