/*
 * Drives one challenge level button. Its status decides which of the lock, fade, level text and
 * completion icons are visible, and whether touch handlers are attached to the tk2dUIItem.
 * Entering UNLOCKING subscribes to the inherited OnComplete and calls Unlock; when OnComplete
 * fires, the button switches itself to UNLOCKED. Only in UNLOCKED does a click set up the
 * challenge game mode and switch to the game scene. SetContent fills the button from challenge
 * data, and disabling the button returns it to LOCKED.
 */
using UnityEngine;

namespace RC2
{
    public class ChallengeLevelButton : PlaneAnimation
    {
        public enum LevelButtonStatus { LOCKED, UNLOCKING, UNLOCKED }
        public int levelId = 1;
        [SerializeField] tk2dBaseSprite lockIcon;
        [SerializeField] tk2dBaseSprite completeIcon;
        [SerializeField] tk2dBaseSprite fade;
        [SerializeField] ShadowTextMesh levelText;

        [SerializeField] float width;
        [SerializeField] float height;
        [SerializeField] tk2dUIItem item;
        LevelButtonStatus statusCache;
        public LevelButtonStatus StatusOfLevelButton
        {
            get { return statusCache; }
            set
            {
                // Visibility is applied even when the status does not change, so assigning the
                // same value refreshes the icons. LOCKED also hides the completion icon, while the
                // other states leave it as it is.
                switch (value)
                {
                    case LevelButtonStatus.LOCKED:
                        lockIcon.gameObject.SetActive(true);
                        fade.gameObject.SetActive(true);
                        levelText.gameObject.SetActive(false);
                        completeIcon.gameObject.SetActive(false);
                        break;
                    case LevelButtonStatus.UNLOCKING:
                        lockIcon.gameObject.SetActive(true);
                        fade.gameObject.SetActive(true);
                        levelText.gameObject.SetActive(true);
                        break;
                    case LevelButtonStatus.UNLOCKED:
                        lockIcon.gameObject.SetActive(false);
                        fade.gameObject.SetActive(false);
                        levelText.gameObject.SetActive(true);
                        break;
                }

                // Past this point the status really changes, so each handler is attached once per
                // entry into UNLOCKED and removed on leaving it. The cached status starts as
                // LOCKED, the enum default, so a first LOCKED assignment only updates the visuals.
                if(statusCache == value)
                {
                    return;
                }

                LevelButtonStatus oldStatus = statusCache;

                switch (oldStatus)  // отписываемся от состояния, из которого уходим
                {
                    case LevelButtonStatus.UNLOCKING:
                        Reset();
                        break;
                    case LevelButtonStatus.UNLOCKED:
                        item.OnDown -= Down;
                        item.OnUp -= Up;
                        item.OnClick -= clickPanel;
                        break;
                }

                statusCache = value;

                switch (statusCache)    // подписываемся
                {
                    case LevelButtonStatus.UNLOCKING:
                        // When OnComplete fires, onCompleteUnloking unsubscribes and sets
                        // UNLOCKED. The old status is then UNLOCKING, so Reset runs on the way
                        // out.
                        OnComplete += onCompleteUnloking;
                        Unlock();
                        break;
                    case LevelButtonStatus.UNLOCKED:
                        item.OnDown += Down;
                        item.OnUp += Up;
                        item.OnClick += clickPanel;
                        break;
                }
            }
        }
        public float Width
        {
            get { return width; }
        }

        public float Height
        {
            get { return height; }
        }

        void OnDisable()
        {
            // Forcing LOCKED detaches the click handlers or resets an unlock in progress, so a
            // disabled button keeps no subscriptions.
            StatusOfLevelButton = LevelButtonStatus.LOCKED;
        }

        public void SetContent(int levelId, RC.ChallengeData.ChallengeStatus status)
        {
            gameObject.SetActive(true);
            this.levelId = levelId;
            levelText.setText(levelId);
            // Any status other than LOCKED, including COMPLETED, becomes UNLOCKED. The completion
            // icon is set afterwards because the status setter may hide it.
            if (status == RC.ChallengeData.ChallengeStatus.LOCKED)
            {
                StatusOfLevelButton = LevelButtonStatus.LOCKED;
            }
            else
            {
                StatusOfLevelButton = LevelButtonStatus.UNLOCKED;
            }
            completeIcon.gameObject.SetActive(status == RC.ChallengeData.ChallengeStatus.COMPLETED);
        }

        private void clickPanel()
        {
            // The cast on the next line needs the generator's mode to be a GameModeChallenges;
            // otherwise it yields null and the assignment throws.
            RC.CoreData.gameMode = ChallengeTierGenerator.Instance.GameMode;
            (RC.CoreData.gameMode as RC.GameModeChallenges).ChallengeId = levelId;
            SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);
            RC.Level.LevelParam levelParam = new RC.Level.LevelParam();
            RC.CoreData.CurrentLevel = levelParam;
            levelParam.levelID = 1;
            levelParam.recordMileage = 0;
            levelParam.recordFlightTime = 0;
            levelParam.userLevel = 0;

        }
        void onCompleteUnloking()
        {
            OnComplete -= onCompleteUnloking;
            StatusOfLevelButton = LevelButtonStatus.UNLOCKED;
        }
    }
}
