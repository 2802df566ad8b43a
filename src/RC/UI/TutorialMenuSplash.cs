/*
 * Tutorial overlay splash that, while enabled, shows its tutorial objects and sets the static
 * TutorialSplashWasActive flag, then clears both when disabled or closed. It closes when a tap ray
 * on layer 15 hits the fade sprite or through the base menu item click, and both paths raise
 * TutorialSplashClosedByClick with this splash's name. The base enable and disable logic runs only
 * when paused is set.
 */
using System;
using UnityEngine;

namespace RC.UI
{
    public class TutorialMenuSplash : SplashBase
    {
        [SerializeField]
        private BoxCollider fadeBoxCollider;
        [SerializeField]
        private bool paused;
        [SerializeField] 
        private GameObject[] tutorialObject;

        public static bool TutorialSplashWasActive = false;
        /// <summary>
        /// Starts as an empty lambda, so it can be invoked without any subscriber.
        /// </summary>
        public static Action<SplashController.SplashNames> TutorialSplashClosedByClick = (obj) => { };

        private const float rayDistance = 100f;
        private RaycastHit hit;

        protected override void OnEnable()
        {
            enableMenu();
            if (paused)
            {
                base.OnEnable();
            }
        }

        /// <summary>
        /// Replaces the base Update entirely. It tests the release of the primary button, not the
        /// press.
        /// </summary>
        protected override void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(BuildAreaUIView.GetMousePosition), out hit, rayDistance, 1 << 15))
                {
                    if (hit.collider.gameObject == fadeSlicedSprite.gameObject)
                    {
                        disableMenu();
                        TutorialSplashClosedByClick(splashName);
                    }
                }
            }
        }

        protected override void OnDisable()
        {
            disableMenu();
            if (paused)
            {
                base.OnDisable();
            }
        }

        protected override void menuUIItemClick()
        {
            base.menuUIItemClick();
            TutorialSplashClosedByClick(splashName);
        }

        private void disableMenu()
        {
            foreach (var tutorialObject in tutorialObject) tutorialObject.SetActive(false);
            TutorialSplashWasActive = false;
            CloseSplash();
        }

        private void enableMenu()
        {
            OpenSplash();
            foreach (var tutorialObject in tutorialObject) tutorialObject.SetActive(true);
            TutorialSplashWasActive = true;
        }
    }
}
