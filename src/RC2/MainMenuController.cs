/*
 * Sets up the main menu scene and handles its Back key and its offers. Awake resets global menu
 * state and queues two steps with SequenceInitializer: the special event lookup at first priority
 * and the main initialization at last priority. The initialization sets up the fade, sends pending
 * data, reports achievements and reopens the current page, using the main menu if none is set. If
 * that page allows it, the initialization then tries the offers in a fixed order and stops at the
 * first one that is shown.
 */
using UnityEngine;
using RC.UI;
using DG.Tweening;
using RC;
using RC.SDK;

namespace RC2
{
    ///<summary>
    /// Управляет элементами и состояниями главного меню.
    /// Старая версия.
    ///</summary>
    [AddComponentMenu("RC2/MainMenuController")]
    public class MainMenuController : MonoBehaviour
    {
        [SerializeField] SimpleBtn devButton;
        [SerializeField] tk2dTextMesh versionText;
        [SerializeField] SimpleBtn btnGetCoins;

        private static MainMenuController _instance;
        public static MainMenuController Instance
        {
            get
            {
                // The instance is found in the scene if it is read before Awake has run; Awake
                // then assigns it directly.
                if (_instance == null) { _instance = FindObjectOfType<MainMenuController>(); }
                return _instance;
            }
        }

		void Awake()
		{
            _instance = this;

            DOTween.Init();

            SplashManager.IsSplashShowingAllowed = true;
            CoreData.gameState = CoreData.GameState.mainMenu;
            Input.multiTouchEnabled = false;
            NotificationManager.ClearApplicationBage();
            SequenceInitializer.AddInitialization(SequenceInitializer.Priority.first, "MainMenuController.findSpecialEvent", ()=>
                {
                    CoreData.FindSpecialEvent();
                }
            );
            SequenceInitializer.AddInitialization(SequenceInitializer.Priority.last, "MainMenuController.Awake() initialization",initialization );
		}

        void OnEnable()
        {
            SplashManager.loadAd(SplashManager.SplashType.InStart);
            devButton.gameObject.SetActive(false);
            versionText.gameObject.SetActive(false);
        }

        void OnDisable()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Back is handled in steps. The top popup is closed if there is one; otherwise the
            // menu goes back one page if the stack has entries. Only when both fail is exitGame
            // called on the current Android activity.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (SplashDevMenu.isLogDebugInfo) { Debug.Log("MainMenuController.Update"); }
                if (!SplashController.Instance.HideTopSplash()) //если всплывающего окна нет
                {
                    if (!PageController.PageStackIsClean()) //если стэк не пуст, возвращаемся в методе GoBackFunc()
                    {
                        PageController.GoBackFunc();
                        return;
                    }
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("exitGame");
                }
            }
        }

        void initialization()
		{
            // The fade-in animation plays unless the menu was reached from startLoadingMenu, in
            // which case the cross-fade element is just turned off.
            if (CoreData.lastGameState != CoreData.GameState.startLoadingMenu)
            {
                SceneSwitcher.StartFadeInAnimation();
            }
            else
            {
                SceneSwitcher.TurnOffCrossFadeElement();
            }
            
            SyncManager.SendDataToSrv(); //для отправки не отправлевшихся данных об отключении звука
            findAchievements();

            //обращаемся к текущей странице
            if (PageController.CurrentPage == Pages.Id.None)
            {
                // SetFisrtPage records the page without pushing it on the stack or moving the
                // camera; ReopenPage then snaps the camera to the current page.
                PageController.SetFisrtPage(Pages.Instance.MainMenu);
            }
            PageController.ReopenPage();
            if (PageController.CanShowOffers)
            {
                ShowOffers();
            }
        }

        static void findAchievements()
        {
            GameModeNormal.CheckLevelsForAchievements();

            // Отсылаем достижения на Game Centrer
            if (CoreDataShop.AllTrophies[561].State == RC.DataItem.TrophyData.TrophyState.EMPTY)
            {
                // Reported only while trophy 561 is in the EMPTY state.
                GameCenterSDK.SetAchievements(100, CoreDataSocial.Achievements.ViewFromAbove);
            }
        }    
        /// <summary>
        /// The method returns at the first offer that is shown, so this order sets the priority:
        /// level-up splash, message box, coupon reward, the two Xmas offers, the Bigfoot offer and
        /// the daily challenge offer. Nothing is shown while any splash is already open.
        /// </summary>
        public void ShowOffers()
        {
            SplashController splashMachine = SplashController.Instance;
            if (splashMachine.GetTopSplash() != null)  // Если какой то сплеш уже открыт
            {
                return;
            }

            if (splashMachine.splashLevelUp.CanOpenSplash())
            {
                splashMachine.splashLevelUp.OpenSplash();
                return;
            }

            //Старые предложения:
            if (MessageBox.ShowOffer())
            {
                return;
            }

            if (SplashCouponReward.ShowOffer())
            {
                return;
            }
            if (XmasIsOverOffer.ShowXmasIsOverOffer())
            {
                return;
            }
            if (XmasEventOffer.ShowXmasEventOffer())
            {
                return;
            }
            if (showBigfootOffer())
            {
                return;
            }

            bool isShowedDailyChallenge = showDailyChallengeOffer();
            if (isShowedDailyChallenge)
            {
                return;
            }
        }

        private bool showDailyChallengeOffer()
        {
            if (GameModeDailyChallenges.Timer.IsActive)
            {
                return false;
            }

            // The PlayerPrefs key is written only when the splash is registered, so while
            // SplashController is missing the offer is retried on later calls. Once the key
            // exists, this method returns false.
            if (!PlayerPrefs.HasKey("DailyChallengeOfferInCurrentSession"))
            {
                if (SplashController.Instance != null)
                {
                    PlayerPrefs.SetInt("DailyChallengeOfferInCurrentSession", 1);
                    SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.DailyChallengeOffer);
                    return true;
                }
            }
            return false;
        }

        private bool showBigfootOffer()
        {
            // Owning at least one front bigfoot wheel disables the offer; a missing key counts as
            // not owned.
            if(RC.RoverPart.GamePartData.UserParts.ContainsKey(RC.CoreDataShop.PartType.wheel_bigfoot_front) &&
                RC.RoverPart.GamePartData.UserParts[RC.CoreDataShop.PartType.wheel_bigfoot_front] > 0){
                return false;
            }
            
            if (!PlayerPrefs.HasKey("BigfootOfferInCurrentSession"))
            {
                // Shown only when the iterator is exactly 2 or 12, and, as with the daily offer,
                // never while the PlayerPrefs key exists.
                if (CoreDataSocial.BigFootOfferIterator == 2 || CoreDataSocial.BigFootOfferIterator == 12)
                {
                    if (SplashController.Instance != null)
                    {
                        PlayerPrefs.SetInt("BigfootOfferInCurrentSession", 1);
                        SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.BigfootOffer);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
