/*
 * A purchase window for the carbon pack, with two buy buttons: one that includes an upgrade and
 * one that does not. The shop's carbonpack upgrade option decides which purchase the upgrade
 * button triggers and which price it shows. The same mapping is used in both places, so the label
 * matches the item bought. Pressing either buy button hides both buttons until the native store
 * reports back through StoreSendCallbackEvent. That event is subscribed from Start until OnDestroy
 * rather than per enable, so the buttons come back even if the window is disabled while a purchase
 * is pending.
 */
using RC.DataItem.Purchase;
using RC.SDK;
using RC.UI;
using UnityEngine;

namespace RC.UI
{
    public class SplashCarbonPack : SplashBase
    {
        [SerializeField]
        private SimpleBtn btnClose;
        [SerializeField]
        private SimpleBtn buyButtonWithUpgrade;
        [SerializeField]
        private SimpleBtn buyButtonWithoutUpgrade;
        [SerializeField]
        private ShadowTextMesh priceWithUpgradeTextMesh;
        [SerializeField]
        private ShadowTextMesh priceWithoutUpgradeTextMesh;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Pairs with the subscription in Start; both span the whole lifetime of the object.
            NativeSDK.StoreSendCallbackEvent -= this.unlockButtons;
        }

        protected override void Start()
        {
            base.Start();
            NativeSDK.StoreSendCallbackEvent += this.unlockButtons;
        }

        protected override void OnEnable()
        {
            // Button handlers follow enable and disable, so a reopened window holds one handler
            // per button.
            btnClose.OnButtonClick += btnCloseClick;
            buyButtonWithUpgrade.OnButtonClick += this.getPackWithUpgradeBtnClick;
            buyButtonWithoutUpgrade.OnButtonClick += this.getPackWithoutUpgradeBtnClick;

            // Prices are read again on every enable, so a changed upgrade option shows the next
            // time the window opens.
            priceUpdate();
        }

        protected override void OnDisable()
        {
            btnClose.OnButtonClick -= btnCloseClick;
            buyButtonWithUpgrade.OnButtonClick -= this.getPackWithUpgradeBtnClick;
            buyButtonWithoutUpgrade.OnButtonClick -= this.getPackWithoutUpgradeBtnClick;
        }

        private void btnCloseClick(object sender)
        {
            CloseSplash();
        }

        private void getPackWithUpgradeBtnClick(object sender)
        {
            this.lockButtons();
            // Upgrade0 to Upgrade2 map to CARBONPACK2 to CARBONPACK4, and any other value falls
            // back to CARBONPACK2; keep this in step with priceUpdate.
            switch(CoreDataShop.IapCarbonpackOptions)
            {
                case CoreDataShop.CarbonpackUpgradeOptions.Upgrade0:
                    CoreDataShop.Purchases[CoreDataShop.PurchaseType.CARBONPACK2].PurchaseAction();
                    break;
                case CoreDataShop.CarbonpackUpgradeOptions.Upgrade1:
                    CoreDataShop.Purchases[CoreDataShop.PurchaseType.CARBONPACK3].PurchaseAction();
                    break;
                case CoreDataShop.CarbonpackUpgradeOptions.Upgrade2:
                    CoreDataShop.Purchases[CoreDataShop.PurchaseType.CARBONPACK4].PurchaseAction();
                    break;
                default:
                    CoreDataShop.Purchases[CoreDataShop.PurchaseType.CARBONPACK2].PurchaseAction();
                    break;
            }
        }

        private void getPackWithoutUpgradeBtnClick(object sender)
        {
            // The pack without the upgrade is CARBONPACK1 whatever the upgrade option is.
            this.lockButtons();
            CoreDataShop.Purchases[CoreDataShop.PurchaseType.CARBONPACK1].PurchaseAction();
        }

        private void lockButtons()
        {
            this.buyButtonWithUpgrade.gameObject.SetActive(false);
            this.buyButtonWithoutUpgrade.gameObject.SetActive(false);
        }

        private void unlockButtons()
        {
            this.buyButtonWithUpgrade.gameObject.SetActive(true);
            this.buyButtonWithoutUpgrade.gameObject.SetActive(true);
        }

        private void priceUpdate()
        {
            // Example: with option Upgrade1 the label shows the CARBONPACK3 price, the same item
            // that getPackWithUpgradeBtnClick buys.
            string priceWithUpgrade = PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.CARBONPACK2);

            switch(CoreDataShop.IapCarbonpackOptions)
            {
                case CoreDataShop.CarbonpackUpgradeOptions.Upgrade0:
                    priceWithUpgrade = PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.CARBONPACK2);
                    break;
                case CoreDataShop.CarbonpackUpgradeOptions.Upgrade1:
                    priceWithUpgrade = PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.CARBONPACK3);
                    break;
                case CoreDataShop.CarbonpackUpgradeOptions.Upgrade2:
                    priceWithUpgrade = PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.CARBONPACK4);
                    break;
                default:
                    priceWithUpgrade = PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.CARBONPACK2);
                    break;
            }

            string priceWithoutUpgrade = PackPurchaseInfo.GetPrice(CoreDataShop.PurchaseType.CARBONPACK1);

            priceWithUpgradeTextMesh.setText(priceWithUpgrade);
            priceWithoutUpgradeTextMesh.setText(priceWithoutUpgrade);
        }
    }
}
