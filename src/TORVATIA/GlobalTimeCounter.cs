/*
 * Keeps countdown alarms, two kinds of stopwatches and a linked list of Timer objects in static
 * collections, and advances them all once per frame in LateUpdate. The step is the wall-clock gap
 * since the previous frame. When the app is paused, loses focus, quits or is disabled, alarms,
 * timers and total uptime go to PlayerPrefs; on resume they are reloaded and shifted by the time
 * spent away, measured by the device clock or, for validated entries, by NTP. The canLoad and
 * canSave flags alternate, so a save and a load never run twice in a row. InitGlobalTimeCounter
 * must run first, because Instance is read when the validation reload subscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RC
{
    public partial class GlobalTimeCounter : MonoBehaviour
    {
        /// <summary>
        /// The private constructor leaves InitGlobalTimeCounter, which clones the object passed to
        /// it, as the route for callers to get the component.
        /// </summary>
        private GlobalTimeCounter() { }

        /// <summary>
        /// Both sentinels are negative, so the loaders' `&lt; 0` check also catches them; a real
        /// negative difference between NTP time and the saved time takes the same fallback.
        /// </summary>
        private const double NTP_IS_NOT_OK = -1d;
        private const double CAN_NOT_PARSE_DATE = -2d;

        /// <summary>
        /// Backing field for reloadWithValidationTime; it is true while the two NTP correction
        /// handlers are subscribed.
        /// </summary>
        private static bool reloadWithValidationTimeCache = false;

        /// <summary>
        /// Setting true subscribes both correction handlers to NTP.DateChanged, and setting false
        /// removes them. The handlers set it false themselves, so a successful correction runs once
        /// per load.
        /// </summary>
        private static bool reloadWithValidationTime {
            get {
                return GlobalTimeCounter.reloadWithValidationTimeCache;
            }
            set {
                // Assigning the same value again returns early, so repeated true from loadAlarms
                // and loadTimers never subscribes a handler twice.
                if (GlobalTimeCounter.reloadWithValidationTimeCache == value)
                    return;

                GlobalTimeCounter.reloadWithValidationTimeCache = value;
                if (value) {
                    // Instance is dereferenced here, so this setter must not be set true before
                    // InitGlobalTimeCounter has stored the instance.
                    NTP.DateChanged += Instance.reloadingAlarmsWithValidationTime;
                    NTP.DateChanged += reloadTimersWithValid;
                } else {
                    NTP.DateChanged -= Instance.reloadingAlarmsWithValidationTime;
                    NTP.DateChanged -= reloadTimersWithValid;
                }
            }
        }


        /// <summary>
        /// Списки таймеров
        /// </summary>
        private static Dictionary<string, LinkedListNode<Timer>> idToTimer = new Dictionary<string, LinkedListNode<Timer>>();
        /// <summary>
        /// A Timer counts as running exactly when its own node sits in this list; Run, Disable and
        /// IsActive all compare against it.
        /// </summary>
        private static LinkedList<Timer> activeTimers = new LinkedList<Timer>();
        /// <summary>
        /// Reused every frame by updateTimers to hold nodes whose target was reached, so their
        /// callbacks can run after the list walk ends.
        /// </summary>
        private static List<LinkedListNode<Timer>> listToComplete = new List<LinkedListNode<Timer>>();

        /// <summary>
        /// Each event starts as an empty lambda, so it can be invoked without a null check as long
        /// as no caller assigns null.
        /// </summary>
        public static Action<String> AlarmActivate = (alarmID) => { };
        public static Action<String> NewAlarmAdded = (alarmID) => { };
        public static Action<int> OnApplicationActive = (state) => { };
        public static Action NewDayHasCome = () => { };

        #region Alarm_and_Stopwatch

        /// <summary>
        /// Словарь содержищий будильники
        /// </summary>
        private static Dictionary<String, float> allAlarms = new Dictionary<string, float>();
        /// <summary>
        /// Holds one entry per alarm key, added and removed together with allAlarms; saveAlarms
        /// indexes this by every alarm key, so the two dictionaries must stay in step.
        /// </summary>
        private static Dictionary<String, bool> withValidationTime = new Dictionary<string, bool>();

        /// <summary>
        /// Словарь содержащий секундомеры
        /// </summary>
        private static Dictionary<String, double> allStopwatches = new Dictionary<string, double>();

        /// <summary>
        /// Словарь содержащий секундомеры
        /// </summary>
        private static Dictionary<String, double> allRealStopwatches = new Dictionary<string, double>();

        /// <summary>
        /// UTC time of the previous LateUpdate. It is also reset on show and hide, so time spent
        /// away is not counted again as a frame step.
        /// </summary>
        private static DateTime oldTime;
        /// <summary>
        /// Start of the current session, used by both uptime calculations.
        /// </summary>
        private static DateTime showApplicationTime;

        /// <summary>
        /// Параметры по умолчанию
        /// </summary>
        private static bool canLoad = false;
        /// <summary>
        /// canLoad starts true from StartTimeCounter, so the first show event loads. After that
        /// each show enables one hide and each hide enables one show.
        /// </summary>
        private static bool canSave = false;

        /// <summary>
        /// Словарь для обработки будильников
        /// </summary>
        private static List<String> decAlarm = new List<string>();

        /// <summary>
        /// Время проёденое с момента создания
        /// </summary>
        private static float deltatime = 0.0f;

        /// <summary>
        /// Set once by InitGlobalTimeCounter and exposed through Instance.
        /// </summary>
        private static GlobalTimeCounter instanceCache;

        public static GlobalTimeCounter Instance {
            get { return instanceCache; }
        }

        /// <summary>
        /// Запуск счётчика
        /// </summary>
        public static void InitGlobalTimeCounter(GlobalTimeCounter globalTimeCounter)
        {
            // Later calls are ignored, even if they pass a different object.
            if (instanceCache == null) {
                GlobalTimeCounter instance = Instantiate(globalTimeCounter);
                instanceCache = instance;
                // Arms canLoad so that the next focus or unpause event runs the first load.
                instance.StartTimeCounter();
            }
        }

        public void StartTimeCounter()
        {
            Debug.LogWarning("StartTimer init");
            // Keeps the counter and its per-frame updates alive across scene loads.
            DontDestroyOnLoad(gameObject);
            oldTime = DateTime.UtcNow;
            canLoad = true;
            canSave = false;
        }

        /// <summary>
        /// LateUpdate вызывается после того как все Update отработали
        /// Т.к. deltatime общая для таймеров, то и вызывается в одном месте
        /// </summary>
        private void LateUpdate()
        {
            // The absolute value makes a backward clock jump count forward: if the clock is set
            // back 5 s between frames, deltatime is 5.
            deltatime = System.Math.Abs((float)(oldTime - DateTime.UtcNow).TotalSeconds);
            // Alarms, real stopwatches and timers all use this same deltatime, and oldTime is only
            // moved forward after all of them have run.
            checkAllAlarms();
            incrimentedStopwatch();
            incrimentedRealStopwatch();
            updateTimers();
            oldTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Прерывание при сворачивании игры
        /// </summary>
        /// <param name="pauseStatus">Status.</param>
        private void OnApplicationPause(bool pauseStatus)
        {
            // Pause and focus events can both arrive for one transition; the canLoad and canSave
            // flags turn the second call into a no-op.
            if (pauseStatus)
                hideApplicationAction();
            else
                showApplicationAction();
        }

        /// <summary>
        /// Прерывание при переходе в фоновый режим
        /// </summary>
        /// <param name="focusStatus">Status.</param>
        private void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus)
                showApplicationAction();
            else
                hideApplicationAction();
        }

        /// <summary>
        /// Прерывание при закрытии
        /// </summary>
        private void OnApplicationQuit()
        {
            // Quit and disable also save; if a hide already ran, canSave is false and nothing is
            // written twice.
            hideApplicationAction();
        }

        private void OnDisable()
        {
            hideApplicationAction();
        }

        /// <summary>
        /// Subtracts this frame's deltatime from every alarm, then removes and announces those that
        /// reached zero or below.
        /// </summary>
        private void checkAllAlarms()
        {
            decAlarm.Clear();
            // A copy of the keys is iterated, so the dictionary can be written and changed by
            // handlers inside the loop.
            decAlarm = allAlarms.Keys.ToList<String>();
            foreach (String key in decAlarm)
                allAlarms[key] -= deltatime;
            clearCompletedAlarms();
        }

        /// <summary>
        /// Очистка будильников
        /// Отсылка уведомления о срабатывании.
        /// </summary>
        private void clearCompletedAlarms()
        {
            foreach (String key in decAlarm)
            {
                // The ContainsKey check is needed because an AlarmActivate handler earlier in this
                // loop may already have deleted a later key. An alarm that lands at exactly 0 also
                // fires.
                if (allAlarms.ContainsKey(key) && allAlarms[key] <= 0f) {
                    // The alarm is removed before its event fires, so a handler can re-add the
                    // same ID as a fresh alarm.
                    allAlarms.Remove(key);

                    if (withValidationTime.ContainsKey(key))
                        withValidationTime.Remove(key);

                    AlarmActivate(key);

                    // The daily alarm re-arms itself; AlarmIsActive is false here after the
                    // removal, so createDailyAlarm adds the next one and raises NewDayHasCome.
                    if (key.Equals("NewDayAlarm"))
                        createDailyAlarm();

                    if (RC.UI.SplashDevMenu.isLogDebugInfo)
                        Debug.Log("===> TORVATIA ACTIVE_ALARM: " + key);
                }
            }
        }

        /// <summary>
        /// Увеличиваем секундомеры
        /// </summary>
        private void incrimentedStopwatch()
        {
            // Plain stopwatches advance by Unity's frame Time.deltaTime, which follows
            // Time.timeScale, and nothing here adds the time spent away to them.
            List<String> keys = allStopwatches.Keys.ToList<String>();
            foreach (String key in keys)
                if (allStopwatches.ContainsKey(key))
                    allStopwatches[key] += UnityEngine.Time.deltaTime;
        }

        /// <summary>
        /// Увеличиваем реальные секундомеры
        /// </summary>
        private void incrimentedRealStopwatch()
        {
            // Real stopwatches use the wall-clock deltatime, and loadAlarms also adds the offline
            // time to them on resume.
            List<String> keys = allRealStopwatches.Keys.ToList<String>();
            foreach (String key in keys)
                if (allRealStopwatches.ContainsKey(key))
                    allRealStopwatches[key] += deltatime;
        }

        /// <summary>
        /// Загружаемся при открытии игры
        /// </summary>
        private void showApplicationAction()
        {
            // Runs only when armed by StartTimeCounter or by a previous hide, which makes repeated
            // focus and unpause calls harmless.
            if (canLoad)
            {
                if (RC.UI.SplashDevMenu.isLogDebugInfo)
                    Debug.Log("TORVATIA *Show* ApplicationAction");

                canLoad = false;
                canSave = true;
                // Resetting oldTime keeps the first frame after resume from counting the gap that
                // the loaders already subtract.
                oldTime = DateTime.UtcNow;

                // The NTP result may not be ready when the loaders run. In that case they use a
                // server delta of 0 and subscribe to DateChanged to correct it later.
                NTP.RequestDate();

                loadAlarms();
                loadTimers();

                // Marks the session start for uptime; the hide handler measures from here.
                showApplicationTime = DateTime.UtcNow;
                OnApplicationActive(1);
            }
        }

        /// <summary>
        /// Сохраняемся при сворачивании игры или перехода в background
        /// </summary>
        private void hideApplicationAction()
        {
            // Saves only after a load has run, so an early pause cannot overwrite saved data with
            // empty collections.
            if (canSave)
            {
                if (RC.UI.SplashDevMenu.isLogDebugInfo)
                    Debug.Log("TORVATIA *Hide* ApplicationAction");

                canSave = false;
                canLoad = true;
                oldTime = DateTime.UtcNow;

                CoreDataSaver.SaveCurrentTime();
                saveAlarms();
                saveTimers();                
                PlayerPrefs.Save();

                OnApplicationActive(0);

                DateTime hideApplicationTime = DateTime.UtcNow;
                // The session length is clamped to zero if the clock moved backwards during the
                // session.
                TimeSpan applicationUptime = hideApplicationTime.Ticks - showApplicationTime.Ticks <= 0 ? new TimeSpan(0) : new TimeSpan(hideApplicationTime.Ticks - showApplicationTime.Ticks);
                if (RC.UI.SplashDevMenu.isLogDebugInfo)
                    Debug.Log("TORVATIA ApplicationUptime currentsession: " + applicationUptime.TotalSeconds);

                // The stored total is kept as a tick string. Example: a stored 600000000 ticks (60
                // s) plus a 30 s session is written back as 900000000.
                if (PlayerPrefs.HasKey("Globaltime.ApplicationUptime"))
                {
                    Int64 ftime = Convert.ToInt64(PlayerPrefs.GetString("Globaltime.ApplicationUptime", "0"));
                    applicationUptime = applicationUptime.Add(new TimeSpan(ftime));
                }

                if (RC.UI.SplashDevMenu.isLogDebugInfo)
                    Debug.Log("TORVATIA ApplicationUptime total: " + applicationUptime.TotalSeconds);

                PlayerPrefs.SetString("Globaltime.ApplicationUptime", applicationUptime.Ticks.ToString());

                CoreDataSaver.SaveGameStopwatch();

                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Сохраняемся
        /// </summary>
        private void saveAlarms()
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("SaveAlarms enter");

            // Each entry is "id/secondsLeft/validationFlag", for example "Chest/125.5/False",
            // which loadAlarms splits on '/'.
            List<String> just4save = new List<string>();
            foreach (KeyValuePair<String, float> pair in allAlarms)
                just4save.Add(pair.Key + "/" + pair.Value + "/" + withValidationTime[pair.Key]);
            try
            {
                PlayerPrefsX.SetStringArray("AllAlarms", just4save.ToArray());
                if (RC.UI.SplashDevMenu.isLogDebugInfo)
                    Debug.Log("Alarms updated");
            }
            catch (Exception ex)
            {
               Debug. LogError(ex.Message);
            }
        }
        
        /// <summary>
        /// Время не в игре
        /// </summary>
        /// <returns>The delta date as double.</returns>
        private double getTimeNotInGame()
        {
            // The saved time string is parsed and compared with UTC now.
            DateTime prefsTime = DateTime.Parse(CoreDataLoader.GetSaveTime());
            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("PrefsTime: " + prefsTime);
            if (prefsTime > DateTime.UtcNow)
                Debug.LogWarning("You time traveler");
            // The absolute value keeps the result positive even when the saved time is ahead.
            // Example: saved 10:00:00, now 10:05:00, giving 300.
            return System.Math.Abs((prefsTime - DateTime.UtcNow).TotalSeconds);
        }

        /// <summary>
        /// Returns NTP now minus the "LocalTimeWasValid" pref in signed seconds. It returns -1 when
        /// NTP is not ready and -2 when that pref can't be parsed.
        /// </summary>
        private static double getTimeNotInGameByServer() {
            if (!NTP.IsOk)
                return NTP_IS_NOT_OK;

            DateTime now = NTP.Instance.DateNow;
            DateTime was;
            if (!DateTime.TryParse(PlayerPrefs.GetString("LocalTimeWasValid"), out was))
                return CAN_NOT_PARSE_DATE;

            return (now - was).TotalSeconds;
        }


        /// <summary>
        /// Загрузка из сохранений
        /// </summary>
        private void loadAlarms()
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("LoadAlarms active");

            // The saved copy replaces whatever alarms are in memory.
            allAlarms.Clear();
            withValidationTime.Clear();
            // This local shadows the per-frame deltatime field and holds the device-clock time
            // spent away.
            double deltatime = getTimeNotInGame();
            double serverDeltaTime = getTimeNotInGameByServer();

            // With no usable server delta, validated alarms are loaded with no offline time and
            // corrected by reloadingAlarmsWithValidationTime once NTP reports a date.
            if (serverDeltaTime < 0)
            {
                serverDeltaTime = 0;
                reloadWithValidationTime = true;
            }

            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("DeltaTime: " + deltatime);
            // Real stopwatches are not saved or cleared here; they stay in memory and receive the
            // offline gap at this point.
            List<String> keys = allRealStopwatches.Keys.ToList<String>();
            foreach (String key in keys)
                allRealStopwatches[key] += deltatime;

            try
            {
                List<String> just4load = PlayerPrefsX.GetStringArray("AllAlarms").ToList<String>();
                foreach (String value in just4load)
                {
                    // Three fields carry the validation flag; two-field entries are treated as
                    // unvalidated. An exception from any entry, such as an unreadable flag, ends
                    // the loop, and later entries are not loaded.
                    String[] keyWithValue = value.Split(new char[] { '/' });
                    bool validAlarm = keyWithValue.Length == 3 ? bool.Parse(keyWithValue[2]) : false;
                    if (keyWithValue.Length == 3 || keyWithValue.Length == 2)
                    {
                        float offset;
                        // Validated alarms subtract the server delta and others the device delta.
                        // Example: 100 s saved and 30 s away leaves 70. A result at or below zero
                        // fires on the next LateUpdate.
                        if (validAlarm)
                            offset = (float)(Convert.ToDouble(keyWithValue[1]) - serverDeltaTime);
                        else
                            offset = (float)(Convert.ToDouble(keyWithValue[1]) - deltatime);

                        allAlarms.Add(keyWithValue[0], offset);

                        withValidationTime.Add(keyWithValue[0], validAlarm);
                    }
                    else
                        UnityEngine.Debug.LogWarning("Problem of loading alarm item");
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
            }

            // Adds the daily alarm if the save did not contain one.
            createDailyAlarm();
        }
        
        [Obsolete("in future should be all alarms shold be with validation")]
        private void reloadingAlarmsWithValidationTime(DateTime date) {
            // The date argument is not used; the offline time is recomputed from NTP and the saved
            // pref.
            double deltatime = GlobalTimeCounter.getTimeNotInGameByServer();
            // When the pref can't be parsed, the handler stays subscribed and returns, so it runs
            // again on the next date change.
            if (deltatime == CAN_NOT_PARSE_DATE) {
                return;
            }
            // Clearing the flag unsubscribes both correction handlers, including the timer one.
            reloadWithValidationTime = false;
            // When NTP is not ready, the handlers are unsubscribed but no offline time is applied.
            if (deltatime == NTP_IS_NOT_OK)
                return;

            // Keys are gathered first, so alarm values are changed only after enumeration of
            // allAlarms ends.
            List<string> keys = new List<string>();
            foreach (string key in allAlarms.Keys)
                if (withValidationTime[key])
                    keys.Add(key);

            foreach (string key in keys)
                allAlarms[key] -= (float)deltatime;
        }

        /// <summary>
        /// Arms "NewDayAlarm" for the next local midnight. It uses DateTime.Now, not the UTC used
        /// elsewhere. Example: at 22:30 the alarm gets 5400 s.
        /// </summary>
        private void createDailyAlarm()
        {
            if(!AlarmIsActive("NewDayAlarm"))
            {
                DateTime tomorrow = DateTime.Today.AddDays(1);
                DateTime now = DateTime.Now;
                TimeSpan secondsToNext = tomorrow - now;
                AddNewAlarm("NewDayAlarm", (float)secondsToNext.TotalSeconds);
                // This runs every time a daily alarm is created, including a load that found none
                // saved, not only at midnight.
                NewDayHasCome();
            }
        }
        
        /// <summary>
        /// Время проведённое в игре
        /// </summary>
        /// <returns>The application uptime in seconds as int value.</returns>
        public static int GetApplicationUptime()
        {
            // Stored total plus the current session, computed like in hideApplicationAction but
            // without writing it back.
            DateTime hideApplicationTime = DateTime.UtcNow;
            TimeSpan applicationUptime = hideApplicationTime.Ticks - showApplicationTime.Ticks <= 0 ? new TimeSpan(0) : new TimeSpan(hideApplicationTime.Ticks - showApplicationTime.Ticks);
            if (PlayerPrefs.HasKey("Globaltime.ApplicationUptime"))
            {
                Int64 ftime = Convert.ToInt64(PlayerPrefs.GetString("Globaltime.ApplicationUptime", "0"));
                applicationUptime = applicationUptime.Add(new TimeSpan(ftime));
            }

            return (int)applicationUptime.TotalSeconds;
        }

        /// <summary>
        ///Секундомеры
        /// </summary>
        /// <param name="stopwatchID">ID секундомера.</param>
        public static void AddStopwatch(String stopwatchID)
        {
            // Adding an existing ID restarts that stopwatch from zero.
            if (allStopwatches.ContainsKey(stopwatchID))
                allStopwatches[stopwatchID] = 0.0;
            else
                allStopwatches.Add(stopwatchID, 0.0);
        }

        /// <summary>
        ///Секундомеры
        /// </summary>
        /// <param name="stopwatchID">ID секундомера.</param>
        public static void AddRealStopwatch(String stopwatchID)
        {
            if (allRealStopwatches.ContainsKey(stopwatchID))
                allRealStopwatches[stopwatchID] = 0.0;
            else
                allRealStopwatches.Add(stopwatchID, 0.0);
        }

        /// <summary>
        ///Проверка активности ID секундомера.
        /// </summary>
        /// <param name="stopwatchID">ID секундомера.</param>
        public static bool IsStopwatchEnabled(String stopwatchID)
        {
            return allStopwatches.ContainsKey(stopwatchID);
        }

        /// <summary>
        ///Проверка активности ID секундомера.
        /// </summary>
        /// <returns>Время работы секундомера</returns>
        /// <param name="stopwatchID">ID секундомера.</param>
        public static double GetTimeOfStopwatch(String stopwatchID)
        {
            // An unknown ID also returns 0, so use IsStopwatchEnabled to tell it apart from a
            // stopwatch that has just started.
            return (allStopwatches.ContainsKey(stopwatchID)) ? allStopwatches[stopwatchID] : 0.0;
        }

        /// <summary>
        ///Проверка активности ID секундомера.
        /// </summary>
        /// <param name="stopwatchID">ID секундомера.</param>
        public static bool IsRealStopwatchEnabled(String stopwatchID)
        {
            return allRealStopwatches.ContainsKey(stopwatchID);
        }

        /// <summary>
        ///Проверка активности ID секундомера.
        /// </summary>
        /// <returns>Реальное время работы секундомера</returns>
        /// <param name="stopwatchID">ID секундомера.</param>
        public static double GetTimeOfrealStopwatch(String stopwatchID)
        {
            return (allRealStopwatches.ContainsKey(stopwatchID)) ? allRealStopwatches[stopwatchID] : 0.0;
        }

        /// <summary>
        /// Удалить секундомер.
        /// </summary>
        /// <param name="stopwatchID">ID секундомера.</param>
        public static bool DeleteStopwatch(String stopwatchID)
        {
            if (allStopwatches.ContainsKey(stopwatchID))
                return allStopwatches.Remove(stopwatchID);
            return false;
        }

        /// <summary>
        /// Удалить реальный секундомер.
        /// </summary>
        /// <param name="stopwatchID">ID секундомера.</param>
        public static bool DeleteRealStopwatch(String stopwatchID)
        {
            if (allRealStopwatches.ContainsKey(stopwatchID))
                return allRealStopwatches.Remove(stopwatchID);
            return false;
        }

        /// <summary>
        /// Будильники
        /// </summary>
        /// <param name="alarmID">ID будильника.</param>
        public static void AddNewAlarm(String alarmID, float time, bool withValidation = false)
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("TORVATIA GlobalTimeCounter: AddNewAlarm alarmID " + alarmID + " time " + time);

            // NewAlarmAdded fires before storage, and also when an existing alarm is replaced;
            // replacing resets both its time and its validation flag.
            NewAlarmAdded(alarmID);
            if (allAlarms.ContainsKey(alarmID)) {
                allAlarms[alarmID] = time;
                withValidationTime[alarmID] = withValidation;
            } else {
                allAlarms.Add(alarmID, time);
                withValidationTime.Add(alarmID, withValidation);
            }
        }

        /// <summary>
        /// Проверка активности ID будильника.
        /// </summary>
        /// <param name="alarmID">ID будильника.</param>
        public static bool AlarmIsActive(String alarmID)
        {
            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("TORVATIA GlobalTimeCounter: AlarmIsActive " + alarmID + " " + allAlarms.ContainsKey(alarmID));
            return allAlarms.ContainsKey(alarmID);
        }

        /// <summary>
        /// Количество имеющихся будильников
        /// </summary>
        public static int CountOfAlarms
        {
            get
            {
                return allAlarms.Count;
            }
        }

        /// <summary>
        /// Удалить все будильники
        /// </summary>
        public static void ClearAllAlarms()
        {
            allAlarms.Clear();
            withValidationTime.Clear();
        }

        /// <summary>
        /// Удалить будильник/проверка.
        /// </summary>
        /// <param name="alarmID">ID будильника.</param>
        public static bool DeleteAlarm(String alarmID)
        {
            if (allAlarms.ContainsKey(alarmID)) {
                withValidationTime.Remove(alarmID);
                allAlarms.Remove(alarmID);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Получить оставшееся время до срабатывания будильника.
        /// </summary>
        /// <param name="alarmID">ID будильника.</param>
        public static float GetLeftTime(String alarmID)
        {
            // A loaded alarm whose time ran out while away can hold a value at or below zero until
            // the next LateUpdate removes it, so AlarmIsActive is the dependable test.
            if (allAlarms.ContainsKey(alarmID))
                return allAlarms[alarmID];
            return -1;
        }

        // loading
        public static Timer GetOrCreateTimer(string id) {
            // Returns the registered timer for this ID, creating and registering one if needed; it
            // does not start it.
            return GetOrAddNode(new Timer(id)).Value;
        }

        /// <summary>
        /// Создаёт таймер с указанным Id, если таймера с таким Id не было
        /// Возвращает ранее созданный таймер/только что созданный таймер
        /// </summary>
        /// <param name="timer">Параметры уже созданного таймера</param>
        /// <returns name="Timer">Параметры уже созданного таймера</returns>
        public static Timer GetOrAddTimer(Timer timer) {
            return GetOrAddNode(timer).Value;
        }

        /// <summary>
        /// Создает таймер с указанным Id, если таймера с таким Id не было
        /// Возвращает существующий узел/созданный узел
        /// </summary>
        /// <param name="id">Id таймера</param>
        /// <returns name="LinkedListNode<Timer>">Существующий узел/созданный узел</returns>
        public static LinkedListNode<Timer> GetOrCreateNode(string id) {
            return GetOrAddNode(new Timer(id));
        }

        /// <summary>
        /// Добавляет таймер в словарь по Id таймера, если таймера с таким Id не было
        /// Возвращает существующий узел/созданный узел
        /// </summary>
        /// <param name="timer">Параметры уже созданного таймера</param>
        /// <returns name="LinkedListNode<Timer>">Существующий узел/созданный узел</returns>
        public static LinkedListNode<Timer> GetOrAddNode(Timer timer) {
            // If the ID is already registered, the passed timer is ignored, including its
            // callbacks, and the existing node is returned.
            string id = timer.Id;
            if (idToTimer.ContainsKey(id))
                return idToTimer[id];

            LinkedListNode<Timer> node = timer.node;
            // This file never removes entries from the registry, so a deleted ID later resolves to
            // the same Timer object.
            idToTimer[id] = node;
            return node;
        }

        /// <summary>
        /// Удаление таймера
        /// </summary>
        /// <param name="id">Id таймера</param>
        /// <returns>Результат удаления таймера</returns>
        public static bool DeleteTimerById(string id) {
            if (!idToTimer.ContainsKey(id))
                return false;

            // Disable only takes the timer out of activeTimers, and it returns false when the
            // timer was not running.
            return idToTimer[id].Value.Disable();
        }

        //runtime
        /// <summary>
        /// Добавляет таймер в activeTimers
        /// </summary>
        /// <param name="timer">Параметры таймера</param>
        /// <returns name="Timer">Таймер</returns>
        public static Timer AddTimer(Timer timer) {
            // Copies seconds, target and type onto the registered timer, keeping that timer's
            // callbacks. Run adds it only if it is not already active. Example: AddTimer of a new
            // "Build" with target 60 resets an existing "Build" to 0/60.
            LinkedListNode<Timer> node = GetOrAddNode(timer);
            Timer currentTimer = node.Value.SetParameters(timer);
            currentTimer.Run();
            return currentTimer;
        }

        #endregion

        #region Timer

        // Таймеры, которые жили, когда закрыли игру
        private void saveTimers() {
            List<string> just4save = new List<string>();
            // OnSave runs before ToString, so a callback can update the timer's fields before they
            // are written as "id/seconds/target/type".
            foreach (Timer timer in activeTimers) {
                timer.OnSave();
                just4save.Add(timer.ToString());
            }

            try {
                PlayerPrefsX.SetStringArray("AllTimers", just4save.ToArray());
                if (RC.UI.SplashDevMenu.isLogDebugInfo)
                    Debug.Log("Timers updated");
            }
            catch (Exception ex) {
                Debug.LogError(ex.Message);
            }
        }
        
        private void loadTimers() {
            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("(79122f-0) LoadTimers active");


            // Clearing detaches every node, so each loaded node can be appended again; the
            // callbacks stay on the registered Timer objects.
            activeTimers.Clear();
            double deltatime = getTimeNotInGame();
            double serverDeltaTime = getTimeNotInGameByServer();

            // Same fallback as in loadAlarms: ServerTime timers get no offline time now, and
            // reloadTimersWithValid adds it once NTP reports a date.
            if (serverDeltaTime < 0) {
                serverDeltaTime = 0;
                reloadWithValidationTime = true;
            }

            if (RC.UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("(79122f-1) DeltaTime: " + deltatime);

            try {
                List<string> just4load = PlayerPrefsX.GetStringArray("AllTimers").ToList<string>();
                foreach (string value in just4load) {
                    Timer parsedTimer = Timer.Parse(value);
                    if (parsedTimer == null)
                        continue;

                    // Loaded values are copied onto the registered timer, so callbacks attached
                    // before the load survive it.
                    LinkedListNode<Timer> node = GetOrAddNode(parsedTimer);
                    Timer currentTimer = node.Value.SetParameters(parsedTimer);
                    // OnlyRealtimeTime timers get no offline time. LocalTime timers get the device
                    // delta, and ServerTime timers the server delta.
                    switch (currentTimer.type) {
                        case TimerType.LocalTime:
                            currentTimer.seconds += (float)deltatime;
                            break;
                        case TimerType.ServerTime:
                            currentTimer.seconds += (float)serverDeltaTime;
                            break;
                    }

                    activeTimers.AddLast(node);
                    // OnLoad runs after the node is back in activeTimers, so the callback sees
                    // IsActive as true.
                    currentTimer.OnLoad();
                }
            }
            catch (Exception ex) {
                Debug.LogError(ex.Message);
            }
        }


        private static void reloadTimersWithValid(DateTime time) {
            // The sentinels -1 and -2 are exact in float, so the comparisons still match after the
            // cast.
            float deltatime = (float)GlobalTimeCounter.getTimeNotInGameByServer();
            if (deltatime == GlobalTimeCounter.CAN_NOT_PARSE_DATE) {
                return;
            }
            reloadWithValidationTime = false;
            if (deltatime == GlobalTimeCounter.NTP_IS_NOT_OK)
                return;

            // Only ServerTime timers receive the delayed offline time.
            foreach (Timer timer in activeTimers)
                if (timer.type == TimerType.ServerTime)
                    timer.seconds += deltatime;
        }

        /// <summary>
        /// Обновляет все активные таймеры 
        /// Срабатывание колбеков происходит в конце Update
        /// </summary>
        private void updateTimers() {
            listToComplete.Clear();
            // Logs frame gaps over 60 s, for example after a system clock change; the gap is still
            // applied.
            if(deltatime > 60f) {
                Debug.LogWarning("deltatime:" + deltatime);
            }

            for (LinkedListNode<Timer> node = activeTimers.First; node != null; ) {
                // Next is read before Remove, because removing the node detaches it from the list.
                LinkedListNode<Timer> next = node.Next;
                Timer timer = node.Value;
                timer.seconds += deltatime;

                // Timers with target 0 or less act as stopwatches and never complete. Example:
                // target 10, seconds 9.5 and deltatime 0.7 give 10.2, so it completes with
                // Overtime 0.2.
                if (timer.target > 0 && timer.seconds >= timer.target) {
                    listToComplete.Add(node);
                    activeTimers.Remove(node);
                }
                node = next;
            }

            // Callbacks run after the walk, with the timer already out of activeTimers. A callback
            // can restart it with Run(0), while a plain Run keeps seconds past the target and
            // completes again on the next frame.
            foreach (LinkedListNode<Timer> node in listToComplete) {
                Timer timer = node.Value;
                timer.OnTimeHasCome();
            }
        }

        #endregion
    }
}
