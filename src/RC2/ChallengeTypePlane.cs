/*
 * A selectable card for one challenge mode, whose lock state is a small state machine. Setting
 * status refreshes the lock icon, the fade and the progress text. On a real change, it also moves
 * the tk2dUIItem click handlers from the old state to the new one. A click while ready to be
 * unlocked starts unlocking, and the plane animation's completion moves the card to unlocked. From
 * then on, a click fills the tier generator with this mode and moves to the tiers page.
 */
using UnityEngine;
using RC;
using RC.UI;

namespace RC2
{
    public class ChallengeTypePlane : BasePlane
    {
        [SerializeField]
        tk2dSprite lockIcon;
        [SerializeField]
        tk2dSprite fade;
        [SerializeField]
        tk2dSprite title;
        [SerializeField]
        tk2dSprite icon;
        [SerializeField]
        ShadowTextMesh infoText;
        [SerializeField]
        ShadowTextMesh progressText;

        [SerializeField]
        PlaneAnimation planeAnimation;
        [SerializeField]
        DOEOpeningClosing openCloseAnimation;

        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a null check.
        /// </summary>
        public System.Action<GameModeChallenges> OnPanelClick = delegate (GameModeChallenges a) { };

        static ChallengeTypePlane _instance;
        public static ChallengeTypePlane Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<ChallengeTypePlane>();
                }
                return _instance;
            }
        }

        tk2dUIItem item;
        GameModeChallenges gameMode;
        int rankToUnlock;
        PlaneAnimation.Status statusCache;

        PlaneAnimation.Status status
        {
            get { return statusCache; }
            set
            {
                // Visuals are refreshed even when the value is unchanged, so setting the same
                // status again updates the texts.
                switch (value)
                {
                    case PlaneAnimation.Status.LOCKED:
                        lockIcon.gameObject.SetActive(true);
                        fade.gameObject.SetActive(true);
                        progressText.setText(TextPresets.Get(TextPresets.Unlocked_on_rank).Replace(TextPresets.NUM, rankToUnlock.ToString()));
                        break;
                    case PlaneAnimation.Status.UNLOCKED:
                        lockIcon.gameObject.SetActive(false);
                        fade.gameObject.SetActive(false);
                        progressText.setText(TextPresets.GetFormat("{0}: " + gameMode.ChallengeData.CompletedCount + "/" + gameMode.ChallengeData.LevelsStatus.Length, TextPresets.Progress));
                        break;
                    default:
                        lockIcon.gameObject.SetActive(true);
                        fade.gameObject.SetActive(true);
                        progressText.setText(TextPresets.GetFormat("{0}: " + gameMode.ChallengeData.CompletedCount + "/" + gameMode.ChallengeData.LevelsStatus.Length, TextPresets.Progress));
                        break;
                }

                // Handlers change only on a real transition, so none is added twice.
                if (statusCache == value)
                    return;

                // Leaving a state removes its handlers and resets the plane animation where one
                // was running.
                switch (statusCache)
                {
                    case PlaneAnimation.Status.UNLOCKED:
                        item.OnDown -= downPanel;
                        item.OnUp -= upPanel;
                        item.OnClick -= clikPanel;
                        break;
                    case PlaneAnimation.Status.READY_TO_BE_UNLOCKED:
                        item.OnClick -= unlocking;
                        planeAnimation.Reset();
                        break;
                    case PlaneAnimation.Status.UNLOCKING:
                        planeAnimation.Reset();
                        break;
                }
                statusCache = value;
                switch (statusCache)
                {
                    case PlaneAnimation.Status.READY_TO_BE_UNLOCKED:
                        item.OnClick += unlocking;
                        planeAnimation.ReadySync();
                        break;
                    case PlaneAnimation.Status.UNLOCKING:
                        // onCompleteUnlocking removes itself from OnComplete and switches to
                        // UNLOCKED when the animation ends.
                        planeAnimation.OnComplete += onCompleteUnlocking;
                        planeAnimation.Unlock();
                        break;
                    case PlaneAnimation.Status.UNLOCKED:
                        item.OnDown += downPanel;
                        item.OnUp += upPanel;
                        item.OnClick += clikPanel;
                        // Marks in PlayerPrefs, under a key built from the challenge name, that
                        // this challenge's tier was unlocked.
                        PlayerPrefs.SetInt("TierWasUnlocked_" + gameMode.ChallengeName, 1);
                        break;
                }
            }
        }

        void Awake()
        {
            _instance = this;

            item = GetComponent<tk2dUIItem>();
        }

        void OnDisable()
        {
            // Disabling drops back to LOCKED, which detaches the handlers of the previous state.
            status = PlaneAnimation.Status.LOCKED;
        }

        public void SetContent(RC.Level.Level.LevelType type)
        {
            // Only the Moons type maps to a mode; with any other type, a plane that was never
            // given a mode returns without setting sprites or text.
            switch (type)
            {
                case RC.Level.Level.LevelType.Moons:
                    gameMode = CoreData.GameModes.Moon;
                    break;
            }
            if (gameMode == null)
            {
                return;
            }
            string challengeName = gameMode.ChallengeName;

            // Sprite names are built from the challenge name, so each challenge needs background_,
            // planet_ and title_ sprites under its name.
            backgroundSprite.SetSprite("background_" + challengeName);
            icon.SetSprite("planet_" + challengeName);
            title.SetSprite("title_" + challengeName);

            rankToUnlock = 0;
            infoText.setText(TextPresets.Get(TextPresets.Description_of_challenge + challengeName));
        }

        public override void OnEnter()
        {
            openCloseAnimation.Open();
        }

        public override void OnExit()
        {
            openCloseAnimation.Close();
        }

        private void unlocking()
        {
            status = PlaneAnimation.Status.UNLOCKING;
        }

        private void onCompleteUnlocking()
        {
            planeAnimation.OnComplete -= onCompleteUnlocking;
            status = PlaneAnimation.Status.UNLOCKED;
        }

        private void downPanel()
        {
            planeAnimation.Down();
        }

        private void upPanel()
        {
            planeAnimation.Up();
        }

        void clikPanel()
        {
            // The tier generator is filled for this mode before the page switch.
            ChallengeTierGenerator.Instance.UpdateContent(gameMode);
            PageController.MoveToPageFunc(Pages.Instance.TiersOfChallengesMenu);
        }
    }
}
