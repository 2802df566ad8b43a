/*
 * Holds the currency bars shown on top of screens. A single instance is re-parented under whatever
 * object calls Show. While enabled, it tracks game-state changes to hide the crystal bar's plus
 * icon during a run, pause or finish. Clicking the crystal bar outside those states opens the
 * coins shop, and the special bar's click handler is attached or detached only through the
 * enableCandy setter.
 */
using System;
using RC;
using UnityEngine;

namespace RC2
{
    public class BarController : MonoBehaviour
    {
        [SerializeField]
        private MoneyBar specialBar;
        [SerializeField]
        private MoneyBar crystalBar;

        private static BarController _instance;

        public static BarController Instance
        {
            get { return RC2.RC2Utill.GetInstance(ref _instance); }
        }

        private void Awake()
        {
            // The latest awakened instance becomes the shared one returned by Instance.
            _instance = this;
        }

        private void OnEnable()
        {
            CoreData.GameStateChanged += gameStateChangedReaction;

            specialBar.gameObject.SetActive(false);
            enableCandy = false;
            crystalBar.OnClick += crystalBarOnClick;
        }

        private void OnDisable()
        {
            CoreData.GameStateChanged -= gameStateChangedReaction;

            enableCandy = false;
            crystalBar.OnClick -= crystalBarOnClick;
        }

        public static void Show(MonoBehaviour obj)
        {
            BarController barsController = Instance;

            if (barsController == null)
            {
                return;
            }

            // Placed at the caller's origin so the bars follow that screen.
            barsController.transform.parent = obj.transform;
            barsController.transform.localPosition = Vector3.zero;
            barsController.gameObject.SetActive(true);
        }

        private bool enableCandyCache = false;

        private bool enableCandy
        {
            set
            {
                // The guard keeps the handler from being added twice or removed when not attached,
                // so repeated sets are harmless.
                if (enableCandyCache == value) return;

                enableCandyCache = value;
                if (value)
                {
                    specialBar.OnClick += specialBarOnClick;
                }
                else
                {
                    specialBar.OnClick -= specialBarOnClick;
                }
            }
        }

        private void specialBarOnClick()
        {
            SplashController.Instance.getTokensOffer.OpenSplash();
        }

        private void crystalBarOnClick()
        {
            switch (CoreData.gameState)
            {
                case CoreData.GameState.pause:
                case CoreData.GameState.finish:
                case CoreData.GameState.gameRuning:
                    break;
                default:
                    {
                        var coinsShop = SplashController.Instance.splashCoinsShop;
                        // needCrystals is reset to -1 before each open from the bar, so a value
                        // left by an earlier caller is not reused.
                        coinsShop.needCrystals = -1;
                        coinsShop.OpenSplash();
                        break;
                    }
            }
        }

        private void gameStateChangedReaction(object sender, EventArgs e)
        {
            switch (CoreData.gameState)
            {
                case CoreData.GameState.pause:
                case CoreData.GameState.finish:
                case CoreData.GameState.gameRuning:
                    // Uses the same three states as crystalBarOnClick, so the plus icon is hidden
                    // exactly when a click does nothing.
                    crystalBar.disablePlusIcon();
                    break;
                default:
                    {
                        crystalBar.enablePlusIcon();
                        break;
                    }
            }
        }
    }
}
