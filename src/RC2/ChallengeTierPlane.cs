/*
 * One page of the tier scroller: a screen-sized plane holding up to ten level buttons for one tier
 * of a challenge mode. Init builds the button grid once on the prefab, and SetContent picks the
 * tier's slice of the mode's level list. UpdateView then pushes level status and tier text onto
 * the buttons and labels. Unlocking changes the mode's challenge data for that slice, and
 * AnimatedUnlockTier reveals the buttons in timed steps through a single tracked coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DarkTonic.MasterAudio;
using RC;
using RC.UI;

namespace RC2
{
    public class ChallengeTierPlane : BasePlane
    {
        /// <summary>
        /// Width and height are the screen size in units, read in Awake and again on UpdateSize, so
        /// each plane fills one screen.
        /// </summary>
        public override float Width { get { return width; } }
        public override float Height { get { return height; } }
        public override float Border { get { return 0f; } }

        [Header("For buttons of level")]
        [SerializeField] ChallengeLevelButton buttonPref;
        [SerializeField] Transform container;

        [Header("For informations")]
        [SerializeField] ShadowTextMesh numberTierText;
        [SerializeField] tk2dTextMesh lockTierInfoText;
        [SerializeField] tk2dTextMesh unlockTierInfoText;

        [Header("Animation controll")]
        [SerializeField] UnityEvent onReadyToBeUnlock;
        [SerializeField] UnityEvent onReset;

        [SerializeField, HideInInspector]
        private ChallengeLevelButton[] buttons;
        ChallengeData challengeData;

        int startLevelId;
        int countOfActiveButtons;
        int tierNumber;

        float width;
        float height;

        /// <summary>
        /// Read from the challenge data on every access, so it reflects unlocks made through
        /// ChallengeData as well as through this plane.
        /// </summary>
        public ChallengeData.ChallengeStatus TierStatus
        {
            get { return challengeData.GetTierStatus(tierNumber); }
        }

        #region Initialize
        private void Awake()
        {
            UpdateSize();
        }

        private void OnDisable()
        {
            // Assigning null stops any unlock animation still running and forgets it.
            animationCoroutine = null;
        }

        public void Init()
        {
            buttonPref.transform.parent = container;

            // The prefab's own button is reused as slot 0, and nine copies fill the rest.
            buttons = new ChallengeLevelButton[10];
            buttons[0] = buttonPref;
            for (int i = 1; i < buttons.Length; i++)
            {
                buttons[i] = Instantiate(buttonPref);
            }
            ChallengeLevelButton button;
            for (int i = 0; i < buttons.Length; i++)
            {
                button = buttons[i];
                button.transform.parent = container;

                int row = i / 5;
                int collumn = i % 5;

                button.name = "Level " + i;
                // Two rows of five centred on the container: x = (column - 2) × button width, so
                // columns sit from -2W to 2W, and y is +0.5H for row 0 and -0.5H for row 1.
                button.transform.localPosition = new Vector3((collumn + 0.5f - 2.5f) * buttonPref.Width, (1 - row - 0.5f) * buttonPref.Height);
            }
        }
        #endregion

        #region TierControll
        public void UnlockTier()
        {
            unlockLevels();
            updateLevelButtons();
        }

        Coroutine animationCoroutineCache;
        /// <summary>
        /// Setting this stops the previously started coroutine before storing the new one, so only
        /// one reveal animation runs at a time.
        /// </summary>
        Coroutine animationCoroutine
        {
            set
            {
                if (animationCoroutineCache != null)
                    StopCoroutine(animationCoroutineCache);
                animationCoroutineCache = value;
            }
        }

        /// <summary>
        /// Unlike UnlockTier, this does not refresh the buttons at once; animatedShowLevels moves
        /// them to the unlocking state instead.
        /// </summary>
        public void AnimatedUnlockTier()
        {
            unlockLevels();
            updateTextInfo();
            animationCoroutine = StartCoroutine(animatedShowLevels());
        }

        public void LockTier()
        {
            lockLevels();
            updateLevelButtons();
        }

        public void SetContent(int start)
        {
            challengeData = ChallengeTierGenerator.Instance.GameMode.ChallengeData;
            int countOfAllLevels = challengeData.LevelsStatus.Length;

            // A start past the end leaves an empty plane with no active buttons, labelled tier 1.
            if (start >= countOfAllLevels)
            {
                startLevelId = countOfActiveButtons = 0;
                tierNumber = 1;
                return;
            }

            // Example: with 25 levels and start 20, the plane gets 5 active buttons and tier
            // number 3.
            startLevelId = start;
            countOfActiveButtons = Mathf.Min(countOfAllLevels - startLevelId, buttons.Length);

            int x10x = startLevelId / 10;
            tierNumber = x10x + 1;
        }

        public void UpdateView()
        {
            updateLevelButtons();
            numberTierText.setText(TextPresets.GetFormat("{0} " + tierNumber, TextPresets.Tier));
        }

        public void UpdateSize()
        {
            width = CameraConfig.ScreenWidthPerUnits;
            height = CameraConfig.ScreenHeightPerUnits;
        }

        /// <summary>
        /// Unlocks the first tierNumbere tiers of mode id. When no generator is showing that mode,
        /// only the data changes: tierNumbere 2 unlocks levels 0 to 19. Otherwise the generator's
        /// planes 0 to tierNumbere - 1 each run the animated unlock, stopping early when GetPlane
        /// returns null.
        /// </summary>
        public static void Provide(CoreData.GameModeId id, int tierNumbere)
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("ChallengeTierPlane.Provide : Tier GameModeId : " + id.ToString() + ",  tierNumbere : " + tierNumbere);

            var generator = ChallengeTierGenerator.Instance;

            if (generator == null || generator.GameMode == null || generator.GameMode.Id != id)
            {
                var gameMode = CoreData.GameModes.get(id) as GameModeChallenges;
                gameMode.ChallengeData.UnlockLevels(0, tierNumbere * 10, true);
                return;
            }

            {
                int i = 0;
                ChallengeTierPlane tierPlane = generator.GetPlane(0);
                while (tierPlane != null && i < tierNumbere)
                {
                    tierPlane.AnimatedUnlockTier();
                    tierPlane = generator.GetPlane(++i);
                }
            }
        }
        #endregion

        #region Update
        void updateLevelButtons()
        {
            var data = challengeData.LevelsStatus;
            for (int i = 0; i < countOfActiveButtons; i++)
            {
                var supposedLevelId = startLevelId + i;
                // Buttons show 1-based level numbers: slot i of the tier starting at level 20
                // shows level 21 + i.
                buttons[i].SetContent(supposedLevelId + 1, data[supposedLevelId]);
            }
            // Unused slots of a short last tier are hidden.
            for (int i = countOfActiveButtons; i < buttons.Length; i++)
            {
                buttons[i].gameObject.SetActive(false);
            }
            updateTextInfo();
        }

        void updateTextInfo()
        {
            // A locked tier shows the experience level needed to unlock it; any other status shows
            // the reward each completed level gives.
            if (TierStatus == ChallengeData.ChallengeStatus.LOCKED)
            {
                unlockTierInfoText.gameObject.SetActive(false);
                lockTierInfoText.gameObject.SetActive(true);
                lockTierInfoText.text = TextPresets.Get(TextPresets.ReachLevelToUnlockTier).Replace(TextPresets.NUM, GameModeChallenges.GetLevelToUnlockTier(tierNumber).ToString());
            }
            else
            {
                lockTierInfoText.gameObject.SetActive(false);
                unlockTierInfoText.gameObject.SetActive(true);
                int reward = challengeData.GetRewardOfTier(tierNumber);
                unlockTierInfoText.text = TextPresets.Get(TextPresets.Each_completed_level_gives).Replace("{1}", reward.ToString());
            }
        }

        void unlockLevels()
        {
            challengeData.UnlockLevels(startLevelId, countOfActiveButtons, true);
        }

        void lockLevels()
        {
            challengeData.LockLevels(startLevelId, countOfActiveButtons);
        }
        #endregion

        #region Animation
        /// <summary>
        /// Five steps 0.05 s apart. Step i sets buttons i and i + 5, the same column in both rows,
        /// to UNLOCKING, so the tier opens column by column from left to right.
        /// </summary>
        private IEnumerator animatedShowLevels()
        {
            const int STEP = 5;
            for (int i = 0; i < STEP; i++)
            {
                if (i < buttons.Length)
                    buttons[i].StatusOfLevelButton = ChallengeLevelButton.LevelButtonStatus.UNLOCKING;
                if (i + STEP < buttons.Length)
                    buttons[i + STEP].StatusOfLevelButton = ChallengeLevelButton.LevelButtonStatus.UNLOCKING;
                yield return new WaitForSeconds(0.05f);
            }
        }
        #endregion
    }
}
