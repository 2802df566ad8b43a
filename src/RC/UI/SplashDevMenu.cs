/*
 * Builds an in-game developer menu whose panels edit live game state: currencies, experience,
 * spins, trophies, time scale, roulette timing and test notifications. SplashDevMenu is the screen
 * component, and the nested serializable panels keep their own button wiring. Each panel attaches
 * handlers in its OnEnable and detaches them in OnDisable, so the two must stay paired. Most
 * values go straight into static stores such as CoreDataOptions, CoreDataShop, CurrencyManager,
 * ExperienceManager and CoreData. DevRoulette also persists its choices in PlayerPrefs, and shares
 * its step value and change callback through static members across instances.
 */
using System.Collections;
using System.Collections.Generic;
using RC2;
using UnityEngine;
using System;
using DG.Tweening;
using System.Linq;
using RC.DataItem;
using RC.Currency;
using RC.SDK;

namespace RC.UI
{
    /// <summary>
    /// Screen component that owns the panel references and the on/off toggles, and resets those
    /// toggles each time it is shown.
    /// </summary>
    public class SplashDevMenu : SplashBase
    {
        [SerializeField]
        RCScrollbar scrollBar;
        [SerializeField]
        Setter setter;
        [Header("Other")]
        [SerializeField]
        SimpleBtn goToFinish;
        [SerializeField]
        SimpleBtn clearPrefs;
        [SerializeField]
        SimpleBtn reopenScene;
        [SerializeField]
        SimpleBtn unlockTier;
        [SerializeField]
        BtnOnOff logDebugInfo;
        [SerializeField]
        BtnOnOff godMode;
        [SerializeField]
        BtnOnOff undestructMode;
        [SerializeField]
        BtnOnOff unlimitedFuel;
        [SerializeField]
        BtnOnOff flatTitan;
        [SerializeField]
        SimpleBtn getAllParts;
        [SerializeField]
        SimpleBtn getAllEquips;
        [SerializeField]
        TrophyProvider trophyProvider;
        [SerializeField]
        DevRoulette roulette;
        [SerializeField]
        Notification notification;
        [SerializeField]
        BoolSector boolSector;

        [SerializeField]
        SimpleBtn forceLoginGCPS;

        [Header("UserInfo")]
        [SerializeField]
        tk2dTextMesh gameVersionText;
        [SerializeField]
        tk2dTextMesh userIdText;
        [SerializeField]
        tk2dTextMesh userNameText;
        [SerializeField]
        tk2dTextMesh lastTrnSeedText;
        [SerializeField]
        tk2dTextMesh lastUserIdText;
        [SerializeField]
        tk2dTextMesh lastSyncIdText;
        [SerializeField]
        tk2dTextMesh deviceIdText;
        [Header("TimeControl")]
        [SerializeField]
        TimeScale timeScale;
        [SerializeField]
        BtnOnOff saveTimeScale;
        [SerializeField]
        BtnOnOff ntpTimeCheat;
        [SerializeField]
        BtnOnOff enableShortDailyTime;
        [Header("Crashes")]
        [SerializeField]
        SimpleBtn makeZeroCrash;
        [SerializeField]
        SimpleBtn makeForceAppCrash;
        [SerializeField]
        SimpleBtn makeOutOfRangeCrash;
        [SerializeField]
        SimpleBtn makeCustomExceptionCrash;
        [SerializeField]
        SimpleBtn makeCustomCourutineCrash;
        [SerializeField]
        SimpleBtn makeHandledNullPointerCrash;
        [SerializeField]
        SimpleBtn makeCrash;
        [SerializeField]
        SimpleBtn makeFeedbackCrash;
        [Header("Ad")]
        [SerializeField]
        SimpleBtn startInterstitialAD;
        [SerializeField]
        SimpleBtn startRewardedAD;
        [SerializeField]
        tk2dTextMesh activeAd;

        [SerializeField]
        BtnOnOff usRegionEnable;
        
        public static bool isLogDebugInfo { get { return false; } set { isLogDebugInfoCache = RC2Utill.SetBool("LogDebugInfo", value); } }
        /// <summary>
        /// Starts at -1 and receives the int returned by RC2Utill.SetBool whenever isLogDebugInfo
        /// is assigned.
        /// </summary>
        static int isLogDebugInfoCache = -1;

        /// <summary>
        /// base.Awake runs first. The stored time scale is then loaded, and the object is
        /// deactivated so the menu starts hidden until something activates it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            timeScale.LoadTimeScale();

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Forces every toggle to a fixed default on each show, before this class attaches its own
        /// handlers further down.
        /// </summary>
        protected override void OnEnable()
        {
            ntpTimeCheat.stateOn = false;
            enableShortDailyTime.stateOn = false;
            saveTimeScale.stateOn = false;
            godMode.stateOn = false;
            undestructMode.stateOn = false;
            unlimitedFuel.stateOn = false;
            logDebugInfo.stateOn = true;
            usRegionEnable.stateOn = true;

            // Replaces the true assigned just above with the value read from isLogDebugInfo.
            logDebugInfo.stateOn = isLogDebugInfo;

            ntpTimeCheat.OnStateChanged += ntpTimeCheatStateChanged;
            enableShortDailyTime.OnStateChanged += enableShortDailyTimeStateChanged;
            saveTimeScale.OnStateChanged += saveTimeScaleStateChanged;
            godMode.OnStateChanged += godModeOnStateChanged;
            undestructMode.OnStateChanged += undestructModeOnStateChanged;
            unlimitedFuel.OnStateChanged += unlimitedFuelOnStateChanged;
            flatTitan.OnStateChanged += flatTitanOnStateChanged;
            logDebugInfo.OnStateChanged += LogDebugInfoOnStateChanged;
        }

        /// <summary>
        /// Detaches toggle handlers attached in OnEnable, so that repeated show/hide cycles do not
        /// stack them on these toggles.
        /// </summary>
        protected override void OnDisable()
        {
            enableShortDailyTime.OnStateChanged -= enableShortDailyTimeStateChanged;
            ntpTimeCheat.OnStateChanged -= ntpTimeCheatStateChanged;
            godMode.OnStateChanged -= godModeOnStateChanged;
            undestructMode.OnStateChanged -= undestructModeOnStateChanged;
            unlimitedFuel.OnStateChanged -= unlimitedFuelOnStateChanged;
            flatTitan.OnStateChanged -= flatTitanOnStateChanged;
            logDebugInfo.OnStateChanged -= LogDebugInfoOnStateChanged;
        }

        /// <summary>
        /// Copies identity and sync values from CoreDataSync into the text meshes. The tournament
        /// seed comes from PlayerPrefs and shows "NULL" when the key is absent.
        /// </summary>
        private void updateUserInfo()
        {
            gameVersionText.text = CoreDataSync.service_GVer;
            userIdText.text = CoreDataSync.service_GCUserID;
            userNameText.text = CoreDataSync.service_GCUserName;
            lastTrnSeedText.text = PlayerPrefs.GetString("TournamentTodaySeed", "NULL");
            lastUserIdText.text = CoreDataSync.service_OldGCUserID;
            lastSyncIdText.text = CoreDataSync.service_lastSyncID.ToString();
            deviceIdText.text = CoreDataSync.service_DeviceID;
        }


        /// <summary>
        /// Switching this toggle on sets it straight back to off, and switching it off does
        /// nothing. The handlers below follow the same pattern for their own toggles.
        /// </summary>
        private void enableShortDailyTimeStateChanged(bool state)
        {
            if (state)
                enableShortDailyTime.stateOn = false;
        }

        private void ntpTimeCheatStateChanged(bool state)
        {
            if (state)
                ntpTimeCheat.stateOn = false;
        }

        private void saveTimeScaleStateChanged(bool state)
        {
            if (state)
                saveTimeScale.stateOn = false;
        }

        private void godModeOnStateChanged(bool state)
        {
            if (state)
                godMode.stateOn = false;
        }

        private void undestructModeOnStateChanged(bool state)
        {
            if (state)
                undestructMode.stateOn = false;
        }

        private void unlimitedFuelOnStateChanged(bool state)
        {
            if (state)
                unlimitedFuel.stateOn = false;
        }

        private void flatTitanOnStateChanged(bool state)
        {
            if (state)
                flatTitan.stateOn = false;
        }

        /// <summary>
        /// Same pattern for the debug-info toggle: an on state is reset to off at once.
        /// </summary>
        private void LogDebugInfoOnStateChanged(bool state)
        {
            if (state)
                logDebugInfo.stateOn = false;
        }
    }

    /// <summary>
    /// Panel whose plus and minus buttons step CoreDataOptions.GameTimeScale by DELTA_TIME_SCALE
    /// and show the result.
    /// </summary>
    [Serializable]
    class TimeScale
    {
        const float INACCURACY = 0.05f;
        const float DELTA_TIME_SCALE = 0.1f;

        [SerializeField]
        SimpleBtn TimeScaleDown;
        [SerializeField]
        SimpleBtn TimeScaleUp;
        [SerializeField]
        tk2dTextMesh TimeScaleText;

        /// <summary>
        /// Static backing field, so the save flag is shared by all TimeScale instances.
        /// </summary>
        static bool saveTimeScaleCache;

        public static bool SaveTimeScale
        {
            get { return saveTimeScaleCache; }
            set
            {
                saveTimeScaleCache = value;
                float set = -1;
                if (value)
                {
                    set = CoreDataOptions.GameTimeScale;
                }
            }
        }

        /// <summary>
        /// Attaches the buttons, then refreshes the label so it shows the current scale as soon as
        /// the panel opens.
        /// </summary>
        public void OnEnable()
        {
            TimeScaleDown.OnButtonClick += downClick;
            TimeScaleUp.OnButtonClick += upClick;

            updateText();
        }

        public void OnDisable()
        {
            TimeScaleDown.OnButtonClick -= downClick;
            TimeScaleUp.OnButtonClick -= upClick;
        }

        /// <summary>
        /// Steps down only while the scale is above 0.15. Starting from 1.0, nine clicks reach
        /// about 0.1, and later clicks are ignored, so the scale never reaches 0 or goes negative.
        /// </summary>
        private void downClick(object obj)
        {
            if (CoreDataOptions.GameTimeScale > 0.15f)
                CoreDataOptions.GameTimeScale -= DELTA_TIME_SCALE;

            updateText();
        }

        /// <summary>
        /// Has no upper bound; each click adds 0.1.
        /// </summary>
        private void upClick(object obj)
        {
            CoreDataOptions.GameTimeScale += DELTA_TIME_SCALE;

            updateText();
        }

        /// <summary>
        /// The "F" format uses the current culture's default decimal digits; with two digits, 1.1
        /// shows as "1.10".
        /// </summary>
        private void updateText()
        {
            TimeScaleText.text = CoreDataOptions.GameTimeScale.ToString("F");

            if (SaveTimeScale)
            {
            }
        }

        public void LoadTimeScale()
        {
        }
    }

    /// <summary>
    /// Links a draggable thumb to a tk2d scrollable area. The area's Value from 0 to 1 maps
    /// linearly onto thumb x positions from -scrollBarLength/2 to +scrollBarLength/2.
    /// </summary>
    [Serializable]
    class RCScrollbar
    {
        [SerializeField]
        tk2dUIScrollableArea scrollableArea;
        [SerializeField]
        tk2dUIItem scrollBar;
        [SerializeField]
        float scrollBarLength = 13.5f;
        [SerializeField]
        Transform thumbTransform;

        /// <summary>
        /// Host supplied to OnEnable; it runs the drag coroutine and gives the world x of the menu.
        /// OnEnable must run before any press.
        /// </summary>
        MonoBehaviour devMenu;
        Tween areaAnimation;
        /// <summary>
        /// Length in seconds of each scroll tween started by moveArea.
        /// </summary>
        float duration = 0.3f;
        /// <summary>
        /// Keeps the thumb's starting y and z; only x is rewritten by onScroll.
        /// </summary>
        Vector3 thumbPosition;

        /// <summary>
        /// Stores the host and thumb position, and attaches press and scroll events. It then sizes
        /// the visible area to the screen width in units and calls onScroll once so the thumb
        /// matches the current Value.
        /// </summary>
        public void OnEnable(MonoBehaviour monoBehaviour)
        {
            devMenu = monoBehaviour;
            thumbPosition = new Vector3(0, thumbTransform.localPosition.y, thumbTransform.localPosition.z);

            scrollBar.OnDown += onDown;
            scrollableArea.OnScroll += onScroll;

            scrollableArea.VisibleAreaLength = CameraConfig.ScreenWidthPerUnits;
            onScroll(scrollableArea);
        }

        public void OnDisable()
        {
            scrollBar.OnDown -= onDown;
            scrollableArea.OnScroll -= onScroll;
        }

        private void onDown()
        {
            devMenu.StartCoroutine(onDownCourutine());
        }

        /// <summary>
        /// While the touch lasts, converts its pixel x into units from the screen centre. It then
        /// shifts that by the menu's and the bar's world x to get an offset from the bar centre.
        /// The offset is clamped to half the bar and mapped to 0..1; with length 13.5, an offset of
        /// 6.75 gives 1.0 and 0 gives 0.5.
        /// </summary>
        private IEnumerator onDownCourutine()
        {
            tk2dUITouch tk2dUITouch = scrollBar.Touch;
            float x;


            while (tk2dUITouch.phase != TouchPhase.Ended)
            {
                x = (tk2dUITouch.position.x - CameraConfig.ScreenWidth / 2) / CameraConfig.PixelsPerMeter;
                x = x + devMenu.transform.position.x - scrollBar.transform.position.x;
                x = Mathf.Clamp(x, -scrollBarLength / 2, scrollBarLength / 2);
                moveArea(x / scrollBarLength + 0.5f);

                // Samples once per fixed update and reads the touch again, because the loop
                // condition depends on the fresh phase.
                yield return new WaitForFixedUpdate();
                tk2dUITouch = scrollBar.Touch;
            }
        }

        /// <summary>
        /// Inverse of the drag mapping: a Value of 0.25 puts the thumb at (0.25 - 0.5) * 13.5 =
        /// -3.375.
        /// </summary>
        private void onScroll(tk2dUIScrollableArea scroll)
        {
            float x = (scrollableArea.Value - 0.5f) * scrollBarLength;
            thumbPosition.x = x;
            thumbTransform.localPosition = thumbPosition;
        }

        /// <summary>
        /// Clamps the target to 0..1, then tweens scrollableArea.Value from its current value to
        /// the target over duration. The tween goes to DOEAnimation.SetTween together with
        /// areaAnimation passed by ref.
        /// </summary>
        private void moveArea(float target)
        {
            target = Mathf.Clamp(target, 0, 1);
            DOEAnimation.SetTween(ref areaAnimation, DOTween.To(
                () => scrollableArea.Value,
                value => scrollableArea.Value = value,
                target, duration));
        }
    }

    /// <summary>
    /// Panel that steps through trophies and marks the selected one COMPLETE, which also grants its
    /// parts and equips.
    /// </summary>
    [Serializable]
    class TrophyProvider
    {
        [SerializeField]
        SimpleBtn idPrevButton;
        [SerializeField]
        SimpleBtn idNextButton;
        [SerializeField]
        tk2dTextMesh trophyIDText;
        [SerializeField]
        SimpleBtn provideButton;

        /// <summary>
        /// Keys of CoreDataShop.AllTrophies in Position order. updateData removes entries whose
        /// state is COMPLETE or EMPTY only when it lands on them.
        /// </summary>
        List<int> trophiesId = new List<int>();
        string currentTrophyID;
        int currentTrophyIdIndex;

        /// <summary>
        /// Rebuilds the list on every show, so trophies pruned earlier are checked again against
        /// their current state.
        /// </summary>
        public void OnEnable()
        {
            trophiesId = new List<int>();
            foreach (var key in CoreDataShop.AllTrophies.OrderBy(key => key.Value.Position))
            {
                trophiesId.Add(key.Key);
            }


            idPrevButton.OnButtonClick += prev;
            idNextButton.OnButtonClick += next;
            provideButton.OnButtonClick += provide;
            updateData();
        }

        public void OnDisable()
        {
            idPrevButton.OnButtonClick -= prev;
            idNextButton.OnButtonClick -= next;
            provideButton.OnButtonClick -= provide;
        }

        /// <summary>
        /// Wraps the index into range; C# % keeps the sign of the left operand, so -1 % 5 is -1 and
        /// becomes 4. If the selected trophy is COMPLETE or EMPTY, it is removed and the method
        /// recurses, so the same index now points at the next entry. This repeats until a trophy in
        /// another state is found or the list is empty, which shows "[Nothing]".
        /// </summary>
        private void updateData()
        {
            if(trophiesId.Count == 0)
            {
                currentTrophyIdIndex = 0;
                currentTrophyID = null;
            }
            else
            {
                currentTrophyIdIndex %= trophiesId.Count;
                if (currentTrophyIdIndex < 0)
                    currentTrophyIdIndex += trophiesId.Count;


                if (CoreDataShop.AllTrophies[trophiesId[currentTrophyIdIndex]].State == TrophyData.TrophyState.COMPLETE ||
                    CoreDataShop.AllTrophies[trophiesId[currentTrophyIdIndex]].State == TrophyData.TrophyState.EMPTY)
                {
                    trophiesId.RemoveAt(currentTrophyIdIndex);

                    updateData();
                    return;
                }
                else

                    currentTrophyID = CoreDataShop.AllTrophies[trophiesId[currentTrophyIdIndex]].Name;
            }

            if (currentTrophyID == null)
                trophyIDText.text = "[Nothing]";
            else
                trophyIDText.text = currentTrophyID;
        }

        /// <summary>
        /// Does nothing on an empty list. The index is in range here because updateData wraps it
        /// after every change. The final updateData drops the trophy just completed and selects the
        /// next one.
        /// </summary>
        private void provide(object obj = null)
        {
            if (trophiesId.Count==0)
                return;

            CoreDataShop.AllTrophies[trophiesId[currentTrophyIdIndex]].SetState(TrophyData.TrophyState.COMPLETE);

            if (CoreDataShop.AllTrophies.ContainsKey(trophiesId[currentTrophyIdIndex]))
            { 
                  CoreDataShop.AllTrophies[trophiesId[currentTrophyIdIndex]].GetAllPartsAndEquips();
            }
            updateData();
        }

        /// <summary>
        /// Steps back without a bound check; updateData wraps the index.
        /// </summary>
        private void prev(object obj = null)
        {
            currentTrophyIdIndex--;
            updateData();
        }

        private void next(object obj = null)
        {
            currentTrophyIdIndex++;
            updateData();
        }
    }

    /// <summary>
    /// Panel that chooses a delay step for the next spin and applies it as an absolute time. Both
    /// values persist in PlayerPrefs.
    /// </summary>
    [Serializable]
	public class DevRoulette
	{
        private const string DevNextSpinKey = "DevNextSpinKey";
        
		[SerializeField]
		SimpleBtn nextSpinDownBtn;
		[SerializeField]
		SimpleBtn nextSpinUpBtn;
		[SerializeField]
		tk2dTextMesh nextSpinText;
		[SerializeField]
		SimpleBtn applyBtn;


		const float sec_per_minut = 60;
		const float sec_per_fiveMinut = 300;
		const float sec_per_halfHour = 1800;
		const float sec_per_day = 86400;

		const int day_by_halfHour = 48;
		const int halfHour_by_fiveMinuts = 6;
		const int fiveMinut_by_minut = 5;
		/// <summary>
		/// Top step; NextSpinSeconds maps it to 1800 * 48 = 86400 seconds.
		/// </summary>
		const int MAX_NEXT_SPIN = 57;
        
        /// <summary>
        /// A negative value means the step has not been read from PlayerPrefs yet; the getter loads
        /// it on first access.
        /// </summary>
        static int nextSpinCache = -1;
        
        static int nextSpin {
            get 
            {
                if(nextSpinCache < 0)
                    nextSpinCache = PlayerPrefs.GetInt(DevNextSpinKey, 0);
                return nextSpinCache;
            }
            
            // Clamps to 0..MAX_NEXT_SPIN, so pressing down at 0 keeps 0. It then writes
            // PlayerPrefs and notifies every enabled panel.
            set 
            {
                nextSpinCache = Mathf.Clamp(value, 0, MAX_NEXT_SPIN);
                PlayerPrefs.SetInt(DevNextSpinKey, nextSpin);
                onNextSpinChanged();
            }
        }

        /// <summary>
        /// Starts as an empty lambda, so invoking it works even when no panel has added updateText.
        /// </summary>
        static Action onNextSpinChanged = () =>
        {
        };
        

        /// <summary>
        /// Maps the step to seconds. Steps 1-5 give 1-5 minutes, steps 6-10 give 10-30 minutes in
        /// 5-minute steps, and higher steps give whole half-hours. For example, step 6 becomes 2
        /// after subtracting 4, giving 600 s; step 11 becomes 7, then 2 after subtracting 5, giving
        /// 3600 s.
        /// </summary>
        public static float NextSpinSeconds
        {
            get
            {
                float seconds = nextSpin;
				if (seconds == 0)
					return 0;
				else if (seconds <= fiveMinut_by_minut)
					return sec_per_minut * seconds;
				seconds -= fiveMinut_by_minut - 1;

				if (seconds <= halfHour_by_fiveMinuts)
					return sec_per_fiveMinut * seconds;
				seconds -= halfHour_by_fiveMinuts - 1;
				
				return sec_per_halfHour * seconds;
			}
        }

		const string spinTimePlayerPrefsKey = "spinTimePlayerPrefsKey";
        
        /// <summary>
        /// Lazily loaded absolute spin time. An empty stored string leaves it null. A parse error
        /// is logged and also leaves it null, so the next read tries to parse again.
        /// </summary>
        static DateTime? spinsTimes = null;
        public static DateTime? SpinsTimes 
        {
            get
            {
                if(!spinsTimes.HasValue)
                {
                    string s = PlayerPrefs.GetString(spinTimePlayerPrefsKey, string.Empty);
                    try 
                    {
                        if(s != null && s.Length > 0)
                            spinsTimes = DateTime.Parse(s);
                    }
                    catch(Exception e)
                    {
                        Debug.LogError("SplashDevMenu.SpinsTimes : " + e);
                    }
                }
                return spinsTimes;
            }
            
            // Null deletes the key. Otherwise the time is written with DateTime.ToString(), which
            // the getter reads back with DateTime.Parse; both use the current culture.
            set 
            {
                spinsTimes = value;
                if(spinsTimes.HasValue)
                    PlayerPrefs.SetString(spinTimePlayerPrefsKey, spinsTimes.Value.ToString());
                else
                    PlayerPrefs.DeleteKey(spinTimePlayerPrefsKey);
            }
        }
    
		/// <summary>
		/// updateText is added to the static callback, so a step change from any instance refreshes
		/// the label of every enabled panel.
		/// </summary>
		public void OnEnable() 
		{
			nextSpinDownBtn.OnButtonClick += nextSpinDownBtnClick;
			nextSpinUpBtn.OnButtonClick += nextSpinUpBtnClick;
			applyBtn.OnButtonClick += applyBtnClick;

            onNextSpinChanged += updateText;
            updateText();
		}
	  
		public void OnDisable() 
		{
			nextSpinDownBtn.OnButtonClick -= nextSpinDownBtnClick;
			nextSpinUpBtn.OnButtonClick -= nextSpinUpBtnClick;
			applyBtn.OnButtonClick -= applyBtnClick;

            onNextSpinChanged -= updateText;
		}
	  
		private void nextSpinDownBtnClick(object obj) 
		{
            nextSpin--;
		}
			
		private void nextSpinUpBtnClick(object obj) 
		{
            nextSpin++;
        }
        
        /// <summary>
        /// Sets the spin time to local now plus the chosen delay; a delay of 0 clears it. With step
        /// 11, the time becomes one hour from now.
        /// </summary>
        private void applyBtnClick(object obj)
        {
            float seconds = NextSpinSeconds;
            if(seconds > 0)
                SpinsTimes = DateTime.Now.AddSeconds(seconds);
            else
                SpinsTimes = null;   
        }

		/// <summary>
		/// Shows "off" for step 0, otherwise the delay as hh:mm:ss.
		/// </summary>
		private void updateText() 
		{
            float seconds = NextSpinSeconds;
            if(seconds <= 0)
                nextSpinText.text = "off";
            else
    			nextSpinText.text = TextFormatter.FormatTimeHhmmss(NextSpinSeconds);
		}
	}

    /// <summary>
    /// Panel that cycles through preset alarm times and schedules or cancels a test notification
    /// for the selected preset.
    /// </summary>
    [Serializable]
    class Notification
    {
        [SerializeField]
        SimpleBtn idPrevButton;
        [SerializeField]
        SimpleBtn idNextButton;
        [SerializeField]
        tk2dTextMesh text;
        [SerializeField]
        SimpleBtn test;
        [SerializeField]
        SimpleBtn cancellNotificationBtn;
        [SerializeField]
        SimpleBtn cancellAllNotificationBtn;

        float[] alarmTimes = { 5f, 10f, 30f, 60f };
        int index;
        float currentAlarmTime;
        int currentIndex;

        public void OnEnable()
        {
            idPrevButton.OnButtonClick += prev;
            idNextButton.OnButtonClick += next;
            test.OnButtonClick += testClick;
            cancellNotificationBtn.OnButtonClick += cancellNotifClick;
            cancellAllNotificationBtn.OnButtonClick += cancellAllNotifClick;

            updateData();
        }

        public void OnDisable()
        {
            idPrevButton.OnButtonClick -= prev;
            idNextButton.OnButtonClick -= next;
            test.OnButtonClick -= testClick;
            cancellNotificationBtn.OnButtonClick -= cancellNotifClick;
            cancellAllNotificationBtn.OnButtonClick -= cancellAllNotifClick;
        }

        /// <summary>
        /// Wraps the index the same way as TrophyProvider, so stepping back from 0 selects the last
        /// of the four presets.
        /// </summary>
        private void updateData()
        {
            currentIndex %= alarmTimes.Length;
            if (currentIndex < 0)
                currentIndex += alarmTimes.Length;


            currentAlarmTime = alarmTimes[currentIndex];

            text.text = TextFormatter.FormatTimeHhmmss(currentAlarmTime);
        }


        private void testNotification(string text, double alertTime)
        {
            NotificationManager.SetOnesNotification(text, text, alertTime);
        }

        /// <summary>
        /// The text and the id are both "Test" plus the preset index, so scheduling the same preset
        /// twice reuses the same string.
        /// </summary>
        private void testClick(object obj = null)
        {
            testNotification("Test" + currentIndex, currentAlarmTime);

            index++;
        }

        /// <summary>
        /// Cancels by the id for the currently selected preset, so the preset must match the one
        /// used when scheduling.
        /// </summary>
        private void cancellNotifClick(object obj = null)
        {
            NotificationManager.CancelNotificationBuId("Test" + currentIndex);
        }

        /// <summary>
        /// Cancels through AndroidNotificationManager rather than NotificationManager.
        /// </summary>
        private void cancellAllNotifClick(object obj = null)
        {
            AndroidNotificationManager.CancelAll();
        }

        private void prev(object obj = null)
        {
            currentIndex--;
            updateData();
        }

        private void next(object obj = null)
        {
            currentIndex++;
            updateData();
        }
    }

    [Serializable]
    class BoolSector
    {

    }

    /// <summary>
    /// Keypad panel. Digits build an unsigned number, next cycles the target among six kinds, plus
    /// and minus add or subtract the number, and set assigns it.
    /// </summary>
    [Serializable]
    class Setter
    {
        [SerializeField]
        tk2dTextMesh valueText;

        /// <summary>
        /// _value is built only from digits and never goes negative here. _type is kept in 0..5 and
        /// indexes both _typeToText and the switch cases.
        /// </summary>
        int _value;
        int _type;

        private const int NUMBER_OF_TYPS = 6;
        /// <summary>
        /// Order must match the constants COINS through ATTEMPTS and NUMBER_OF_TYPS.
        /// </summary>
        static readonly string[] _typeToText = { "‰", "Œ", "XP", "LVL", "¾", "Attempts" };

        private const int COINS = 0;
        private const int CRYSTALS = 1;
        private const int XP = 2;
        private const int LVL = 3;
        private const int SPIN = 4;
        private const int ATTEMPTS = 5;

        [SerializeField]
        SimpleBtn btn_0;
        [SerializeField]
        SimpleBtn btn_1;
        [SerializeField]
        SimpleBtn btn_2;
        [SerializeField]
        SimpleBtn btn_3;
        [SerializeField]
        SimpleBtn btn_4;
        [SerializeField]
        SimpleBtn btn_5;
        [SerializeField]
        SimpleBtn btn_6;
        [SerializeField]
        SimpleBtn btn_7;
        [SerializeField]
        SimpleBtn btn_8;
        [SerializeField]
        SimpleBtn btn_9;
        [SerializeField]
        SimpleBtn btn_del;
        [SerializeField]
        SimpleBtn btn_minus;
        [SerializeField]
        SimpleBtn btn_set;
        [SerializeField]
        SimpleBtn btn_plus;
        [SerializeField]
        SimpleBtn btn_next;

        public void OnEnable()
        {
            btn_0.OnButtonClick += btn_0_Action;
            btn_1.OnButtonClick += btn_1_Action;
            btn_2.OnButtonClick += btn_2_Action;
            btn_3.OnButtonClick += btn_3_Action;
            btn_4.OnButtonClick += btn_4_Action;
            btn_5.OnButtonClick += btn_5_Action;
            btn_6.OnButtonClick += btn_6_Action;
            btn_7.OnButtonClick += btn_7_Action;
            btn_8.OnButtonClick += btn_8_Action;
            btn_9.OnButtonClick += btn_9_Action;
            btn_del.OnButtonClick += btn_del_Action;
            btn_minus.OnButtonClick += btn_minus_Action;
            btn_set.OnButtonClick += btn_set_Action;
            btn_plus.OnButtonClick += btn_plus_Action;
            btn_next.OnButtonClick += btn_next_Action;

            updateText();
        }

        public void OnDisable()
        {
            btn_0.OnButtonClick -= btn_0_Action;
            btn_1.OnButtonClick -= btn_1_Action;
            btn_2.OnButtonClick -= btn_2_Action;
            btn_3.OnButtonClick -= btn_3_Action;
            btn_4.OnButtonClick -= btn_4_Action;
            btn_5.OnButtonClick -= btn_5_Action;
            btn_6.OnButtonClick -= btn_6_Action;
            btn_7.OnButtonClick -= btn_7_Action;
            btn_8.OnButtonClick -= btn_8_Action;
            btn_9.OnButtonClick -= btn_9_Action;
            btn_del.OnButtonClick -= btn_del_Action;
            btn_minus.OnButtonClick -= btn_minus_Action;
            btn_set.OnButtonClick -= btn_set_Action;
            btn_plus.OnButtonClick -= btn_plus_Action;
            btn_next.OnButtonClick -= btn_next_Action;
        }

        /// <summary>
        /// Appends a decimal digit: with 12 entered, pressing 3 gives 120 + 3 = 123.
        /// </summary>
        private void addNum(int num)
        {
            _value = _value * 10 + num;
            updateText();
        }

        /// <summary>
        /// Dispatches the signed amount to the selected target's store. _value is left as it is, so
        /// pressing plus twice with 100 and COINS adds 200 in total.
        /// </summary>
        private void addVal(int val)
        {
            switch (_type)
            {
                case COINS:
                    CurrencyManager.GetCurrency(CurrencyType.COINS).AddMoney(val);
                    break;
                case CRYSTALS:
                    CurrencyManager.GetCurrency(CurrencyType.CRYSTALS).AddMoney(val);
                    break;
                case XP:
                    ExperienceManager.AddExperience(new ExperienceItem(val), ExperienceManager.REASON_OF_CHANGE.dev.ToString());
                    break;
                case LVL:
                    ExperienceManager.Level += val;
                    break;
                case SPIN:
                    CoreData.SpinsAvailable += val;
                    break;
                case ATTEMPTS:
                    CoreData.GameModes.Moon.ChallengeData.Attempts += val;
                    break;
            }
            updateText();
        }

        private void updateText()
        {
            valueText.text = _value.ToString() + _typeToText[_type];
        }

        private void btn_0_Action(object obj = null) { addNum(0); }

        private void btn_1_Action(object obj = null) { addNum(1); }

        private void btn_2_Action(object obj = null) { addNum(2); }

        private void btn_3_Action(object obj = null) { addNum(3); }

        private void btn_4_Action(object obj = null) { addNum(4); }

        private void btn_5_Action(object obj = null) { addNum(5); }

        private void btn_6_Action(object obj = null) { addNum(6); }

        private void btn_7_Action(object obj = null) { addNum(7); }

        private void btn_8_Action(object obj = null) { addNum(8); }

        private void btn_9_Action(object obj = null) { addNum(9); }

        private void btn_plus_Action(object obj = null) { addVal(_value); }

        /// <summary>
        /// Negates the entered number so the same dispatch subtracts.
        /// </summary>
        private void btn_minus_Action(object obj = null) { addVal(-_value); }

        /// <summary>
        /// Assigns the entered number as an absolute value instead of adding it.
        /// </summary>
        private void btn_set_Action(object obj = null)
        {
            switch (_type)
            {
                case COINS:
                    CurrencyManager.GetCurrency(CurrencyType.COINS).SetBalance(_value);
                    break;
                case CRYSTALS:
                    CurrencyManager.GetCurrency(CurrencyType.CRYSTALS).SetBalance(_value);
                    break;
                case XP:
                    ExperienceManager.SetExperience(new ExperienceItem(_value));
                    break;
                case LVL:
                    ExperienceManager.Level = _value;
                    break;
                case SPIN:
                    CoreData.SpinsAvailable = _value;
                    break;
                case ATTEMPTS:
                    CoreData.GameModes.Moon.ChallengeData.Attempts = _value;
                    break;
            }
            updateText();
        }

        /// <summary>
        /// Cycles the target and wraps from 5 back to 0.
        /// </summary>
        private void btn_next_Action(object obj = null)
        {
            _type = (_type + 1) % NUMBER_OF_TYPS;
            updateText();
        }

        /// <summary>
        /// Integer division drops the last digit: 123 becomes 12, and 0 stays 0.
        /// </summary>
        private void btn_del_Action(object obj = null)
        {
            _value /= 10;
            updateText();
        }
    }
}
