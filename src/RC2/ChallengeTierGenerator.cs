/*
 * Drives the scrolling page of challenge tiers, where each plane shows ten levels of a challenge
 * mode and the plane count follows that mode's level count. When the page comes in, UpdateContent
 * fills each plane with its first level index and refreshes the views. It then picks a scroll
 * position, animating the unlock of tiers the player's experience level has reached, and passes
 * the cached position to the base generator. Camera zoom changes resize and re-place the planes,
 * and experience level changes run the scroll and unlock pass again.
 */
using UnityEngine;
using RC;
using RC.UI;

namespace RC2
{
    public class ChallengeTierGenerator : PlaneGenerator<ChallengeTierPlane>
    {
        [Header("ChallengeTierGenerator")]
        [SerializeField] Page page;

        static ChallengeTierGenerator _instance;
        public static ChallengeTierGenerator Instance
        {
            get { return RC2Utill.GetInstance<ChallengeTierGenerator>(ref _instance); }
        }

        /// <summary>
        /// Scroll position kept across visits to the page; updateScroll overwrites it, and
        /// UpdateContent then passes it to saveScrollPosition along with a setter.
        /// </summary>
        public static float scrollPositionCache;

        GameModeChallenges gameMode;
        public GameModeChallenges GameMode
        {
            get { return gameMode; }
        }

        /// <summary>
        /// Returns null instead of throwing when there is no scroll manager or i is outside
        /// 0..numberOfPlanes-1, so ChallengeTierPlane.Provide can walk the planes until it gets
        /// null.
        /// </summary>
        public ChallengeTierPlane GetPlane(int i)
        {
            if (scrollManager != null && i >= 0 && i < numberOfPlanes)
                return scrollManager.Planes[i];

            return null;
        }

        protected override void OnEnable()
        {
            SplashManager.loadAd(0);

            base.OnEnable();

            // Each handler added here is removed in OnDisable, so repeated enable cycles never
            // register it twice.
            CameraConfig.OnCameraZoomFactorChanged += updateSize;
            ExperienceManager.OnLevelChanged += updateScroll;

            updateSize();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            CameraConfig.OnCameraZoomFactorChanged -= updateSize;
            ExperienceManager.OnLevelChanged -= updateScroll;
        }

        protected override void preGenerationInitialize()
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("ChallengeTierGenerator.preGenerationInitialize (469105)");

            _instance = this;

            page.OnComeInStart = onComeInStart;
            page.OnGoOutEnd = onGoOutEnd;

            // Ten planes are generated up front; UpdateContent later sets numberOfPlanes to the
            // count the current mode needs.
            numberOfPlanes = 10;
            numberOfDotPage = 10;

            visibleAreaLength = 0;

            planePref.Init();

            gameMode = CoreData.gameMode as GameModeChallenges;
        }

        protected override void setContentOfPlane(ChallengeTierPlane basePlane, int index)
        {

        }

        protected override void postGenerationInitialize()
        {

        }

        /// <summary>
        /// Does nothing while the daily challenge timer is active or no SplashController exists.
        /// Otherwise it records in PlayerPrefs that the offer was shown this session and registers
        /// the offer splash.
        /// </summary>
        public void StartDailyChallenge()
        {
            if (GameModeDailyChallenges.Timer.IsActive)
                return;

            if (SplashController.Instance != null)
            {
                PlayerPrefs.SetInt("DailyChallengeOfferInCurrentSession", 1);
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.DailyChallengeOffer);
                return;
            }
        }

        #region UpdateContent
        public void UpdateContent(GameModeChallenges gameMode = null)
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("ChallengeTierGenerator.UpdateContent (fd337)");

            // A null argument means the Moon mode, which onComeInStart relies on.
            gameMode = gameMode ?? CoreData.GameModes.Moon;
            this.gameMode = gameMode;
            if (gameMode.ChallengeData.LevelsStatus == null)
            {
                Debug.LogWarning("ChallengeTierGenerator.UpdateContent (fd337) : LevelsStatus is null");
                return;
            }
            if (gameMode.ChallengeData.LevelsStatus.Length == 0)
            {
                Debug.LogWarning("ChallengeTierGenerator.UpdateContent (fd337) : LevelsStatus.Length == 0");
                return;
            }
            // One plane per ten levels, rounding up: 25 levels give ceil(2.5) = 3 planes, starting
            // at levels 0, 10 and 20.
            int count = (int)Mathf.Ceil(gameMode.ChallengeData.LevelsStatus.Length / 10f);
            numberOfPlanes = count;
            numberOfDotPage = count;
            updateStatusOfTiers();
            updateViewOfTiers();
            updateScroll();
            saveScrollPosition(scrollPositionCache, delegate (float x) { scrollPositionCache = x; });
        }

        public void UnlockNextTier()
        {
        }

        /// <summary>
        /// Returns the 1-based number of the first locked tier, so planes[result - 1] is that
        /// plane. With tiers 1 and 2 unlocked and tier 3 locked, it returns 3. If no tier is
        /// locked, it returns the plane count.
        /// </summary>
        int findFirstLockedTierNumber()
        {
            Pool<ChallengeTierPlane> planes = scrollManager.Planes;
            ChallengeTierPlane plane = planes[0];
            ChallengeData.ChallengeStatus tierStatus = plane.TierStatus;
            int i = 1;
            while (i < scrollManager.Planes.Count && tierStatus != ChallengeData.ChallengeStatus.LOCKED)
            {
                tierStatus = planes[i++].TierStatus;
            }
            return i;
        }

        void updateStatusOfTiers()
        {
            ChallengeTierPlane plane;
            for (int i = 0; i < numberOfPlanes; i++)
            {
                plane = planes[i];
                plane.SetContent(i * 10);
            }
        }

        void updateViewOfTiers()
        {
            ChallengeTierPlane plane;
            for (int i = 0; i < numberOfPlanes; i++)
            {
                plane = planes[i];
                plane.UpdateView();
            }
        }

        void updateScroll()
        {
            ScrollManager<ChallengeTierPlane> scrollManager = this.scrollManager;

            int firstLockedTierNumber = findFirstLockedTierNumber();
            ChallengeTierPlane plane = planes[firstLockedTierNumber - 1];

            // If the first locked tier's level requirement is met, the view jumps to that tier. It
            // and each following locked tier whose requirement is also met then unlock with
            // animation, stopping past LevelToUnlockTierCount.
            bool isLvlReady = ExperienceManager.Level >= GameModeChallenges.GetLevelToUnlockTier(firstLockedTierNumber);
            if (plane.TierStatus == ChallengeData.ChallengeStatus.LOCKED && isLvlReady)
            {
                scrollPositionCache = scrollManager.GetPositionOfPlane(firstLockedTierNumber - 1);
                scrollManager.FindeCurrentPlane(scrollPositionCache, true, sensitivity, true);
                do
                {
                    plane.AnimatedUnlockTier();
                    firstLockedTierNumber++;
                    if (firstLockedTierNumber > GameModeChallenges.LevelToUnlockTierCount)
                        break;
                    isLvlReady = ExperienceManager.Level >= GameModeChallenges.GetLevelToUnlockTier(firstLockedTierNumber);
                    plane = planes[firstLockedTierNumber - 1];
                } while (plane.TierStatus == ChallengeData.ChallengeStatus.LOCKED && isLvlReady);
                return;
            }
            // Otherwise the cached position is kept when it shows a tier that isn't locked.
            int planeIndex = scrollManager.GetPlanesIndexByScrollPosition(scrollPositionCache);
            plane = planes[planeIndex];
            if (plane.TierStatus != ChallengeData.ChallengeStatus.LOCKED)
            {
                return;
            }

            // A locked tier is on screen: move to the next unlocked tier after it if there is one,
            // else to the first tier from the start that isn't locked.
            int i = planeIndex + 1;
            ChallengeData.ChallengeStatus planeStatus;
            for (; i < numberOfPlanes; i++)
            {
                planeStatus = planes[i].TierStatus;
                if (planeStatus == ChallengeData.ChallengeStatus.UNLOCKED)
                {
                    break;
                }
            }
            if (i < numberOfPlanes)
            {
                scrollPositionCache = scrollManager.GetPositionOfPlane(i);
                return;
            }

            i = 0;
            for (; i < numberOfPlanes; i++)
            {
                planeStatus = planes[i].TierStatus;
                if (planeStatus != ChallengeData.ChallengeStatus.LOCKED)
                {
                    break;
                }
            }
            // When every tier is locked the loop ends at numberOfPlanes, and the clamp turns that
            // into the last plane; with 3 planes, i goes from 3 to 2.
            i = Mathf.Clamp(i, 0, numberOfPlanes - 1);
            scrollPositionCache = scrollManager.GetPositionOfPlane(i);
        }
        #endregion

        #region Page
        void onGoOutEnd()
        {
            gameObject.SetActive(false);
        }

        void onComeInStart()
        {
            // Activated at the start of the entry transition so the planes are visible while the
            // page moves in; the play button stays hidden while this page is shown.
            gameObject.SetActive(true);

            BarController.Show(this);
            KTplayButtonController.Instance.gameObject.SetActive(false);

            UpdateContent();
        }
        #endregion

        #region Controlls
        void updateSize()
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("ChallengeTierGenerator.updateSize (8291eb)");

            // Until post-generation completes there are no laid-out planes to resize, so the call
            // only warns.
            if (!postGenerationComplate)
            {
                Debug.LogWarning("ChallengeTierGenerator.updateSize (8291eb) : postGeneration not complate");
                return;
            }

            visibleAreaLength = 0f;

            ChallengeTierPlane plane;
            // Each plane takes the current screen size in units and is then placed again at its
            // index.
            for (int i = 0; i < planes.Count; i++)
            {
                plane = planes[i];
                plane.UpdateSize();
                setPositiontOfPlane(plane, i);
            }
        }
        #endregion
    }
}
