/*
 * Gives shop splashes a one-time shop tutorial, which opens when the screen is disabled after a
 * first purchase has set the IsTutorialBuyNewDetail pref to 1.
 */
using UnityEngine;

namespace RC.UI {

    public abstract class SplashShopBase : SplashBase {

        [SerializeField]
        protected GameObject shopButtonContainer;

        [SerializeField]
        protected TutorialMenuSplash shopTutorial;

        protected bool firstBuyActionIsValid;

        protected override void OnDisable() {
            base.OnDisable();
            ShowShopTutorial();
        }

        protected virtual void ShowShopTutorial() {
            // Skipped when no splash controller exists or other splashes are still open; the pref
            // stays at 1, so a later close can try again.
            if (SplashController.Instance == null) {
                return;
            }
            if (SplashController.Instance.HasOpenedSplases) {
                return;
            }
            // Moving the pref from 1 to 2 makes the tutorial open at most once.
            if (PlayerPrefs.GetInt("IsTutorialBuyNewDetail", 0) == 1) {
                PlayerPrefs.SetInt("IsTutorialBuyNewDetail", 2);

                if (shopTutorial != null) {
                    shopTutorial.OpenSplash();
                }
            }
        }
    }
}
