/*
 * Keeps the daily-challenge button in step with the challenge timer from GameModeDailyChallenges.
 * On enable, and then about once a second from Update, it switches the button sprite and text
 * between a countdown and a localized daily-challenge label. Instance returns the last awakened
 * controller or finds one in the scene.
 */
using static RC.GameModeDailyChallenges;
using RC.UI;
using UnityEngine;

namespace RC2
{
    public class DailyChallengeButtonController : MonoBehaviour
    {
        [SerializeField]
        private Transform dailyChallengeButtonTransform;

        [SerializeField]
        private SimpleBtn dailyChallengeButton;

        [SerializeField]
        private tk2dTextMesh dailyChallengeText;

        private float realTimer;

        private static readonly int DAILY_CHALLENGE_SPRITE_DONE = 38;
        private static readonly int DAILY_CHALLENGE_SPRITE_TIMER = 39;

        private static readonly float UPDATE_TIME = 1f;

        private static DailyChallengeButtonController _instance;

        public static DailyChallengeButtonController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<DailyChallengeButtonController>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
        }

        private void OnEnable()
        {
            updateTimerButtonState();
        }

        private void Update()
        {
            // Polls instead of refreshing every frame. The counter is zeroed on each refresh, so
            // the text changes at most about once per UPDATE_TIME.
            if (realTimer >= UPDATE_TIME)
            {
                realTimer = 0;
                updateTimerButtonState();
            }
            realTimer += Time.deltaTime;
        }

        private void OnDisable()
        {
        }

        private void updateTimerButtonState()
        {
            var active = Timer.IsActive;
            if (active)
            {
                // The sprite ID is written only when it differs, so the per-second refresh does
                // not reassign an unchanged sprite.
                if (dailyChallengeButton.btnFirstSpriteID != DAILY_CHALLENGE_SPRITE_TIMER)
                {
                    dailyChallengeButton.btnFirstSpriteID = DAILY_CHALLENGE_SPRITE_TIMER;
                }

                // While the timer runs, the text shows the remaining time as HH:MM:SS.
                dailyChallengeText.text = Timer.RemainingToHHMMSS();
            }
            else
            {
                if (dailyChallengeButton.btnFirstSpriteID != DAILY_CHALLENGE_SPRITE_DONE)
                {
                    dailyChallengeButton.btnFirstSpriteID = DAILY_CHALLENGE_SPRITE_DONE;
                }

                dailyChallengeText.text = TextPresets.Get(TextPresets.Daily_challenge);
            }
        }
    }
}
