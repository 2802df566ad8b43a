/*
 * Keeps one persistent instance that connects to every trophy and trophy task in CoreDataShop,
 * forwards their state changes as events, and queues completed tasks for display. Init clones a
 * prefab once and connects right away if assets are already loaded. It also reconnects on every
 * later asset load, and OnDisable disconnects everything and clears the init flag. The
 * completed-task queue is saved through CoreDataSaver after each change and reloaded from saved
 * data on asset load. OpenNotification shows the oldest queued task in the splash's trophy task
 * notification and removes it from the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RC.DataItem;
using RC.Level;
using RC.UI;

namespace RC
{
    /// <summary>
    /// Менеджер активностей трофей, будет накапливать в себе все активности
    /// </summary>
    public class TrophyActivityManager : BaseSDKManager
    {
        /// <summary>
        /// Each event starts as an empty lambda, so it can be invoked without a null check.
        /// </summary>
        public Action<CoreDataShop.TrophyTask> SomeTrophyTaskCompleted = (id) => { };
        public Action<int> SomeTrophyCompleted = (id) => { };
        public Action<int> TrophyChangedState = (id) => { };

        /// <summary>
        /// Completed tasks not yet shown, in order of completion; index 0 is shown first. It is
        /// replaced by the saved list on each asset load.
        /// </summary>
        private List<CoreDataShop.TrophyTask> completedTask = new List<CoreDataShop.TrophyTask>();

        private static TrophyActivityManager instanceCache;

        private TrophyActivityManager() { }
        //--------------------------------
        public static TrophyActivityManager Instance
        {
            get
            {
                return instanceCache;
            }
        }
        //--------------------------------
        public static bool WasInit
        {
            get
            {
                if (Instance != null && Instance.InitWasSuccess)
                    return true;
                return false;
            }
        }
        //--------------------------------
        public static void Init(TrophyActivityManager trophyActivityManager)
        {
            if (instanceCache == null)
            {
                // Instantiate clones the given object, and the clone becomes the instance. Later
                // Init calls are ignored.
                TrophyActivityManager gb = (TrophyActivityManager)UnityEngine.MonoBehaviour.Instantiate((TrophyActivityManager)trophyActivityManager);
                instanceCache = gb;
                Instance.InitTrophyActivityManager();
            }
        }
        //--------------------------------
        private void OnDisable()
        {
            // Detaches from every trophy, task and the asset-loaded event, so they no longer call
            // into this object, and WasInit becomes false.
            InitWasSuccess = false;
            disconnectAllTrophy();
            disconnectAllTrophyTask();
            CoreDataLoader.AllAssetWasLoadedAction -= AllAssetWasLoadedReaction;            
        }

        //--------------------------------
        public bool CanOpenNotification()
        {
            // A notification can open only when a task is queued, a SplashController exists, and
            // its notification box is not already active.
            bool atLeastOne = completedTask.Count > 0;
            bool haveTSKNotification = SplashController.Instance != null;
            bool isNotificationShowing = haveTSKNotification && SplashController.Instance.trophyTskNotification.isActiveAndEnabled;
            bool canOpenNotify = atLeastOne && haveTSKNotification && !isNotificationShowing;

            return canOpenNotify;
        }
        //--------------------------------
        public void OpenNotification(Action onClose = null)
        {
            if (!CanOpenNotification())
                return;            

            CoreDataShop.TrophyTask currentTask = completedTask[0];
            TrophyData trophyData = CoreDataShop.GetTrophyDataGyTask(currentTask);

            // A queued task without trophy data is dropped without being shown.
            if (trophyData == null)
            {
                removeCompletedTask(currentTask);
                return;
            }

            BaseTrophyTask trophyTask = CoreDataShop.AllTrophyTask.ContainsKey(currentTask) ? CoreDataShop.AllTrophyTask[currentTask] : null;

            // A task missing from AllTrophyTask stays queued, so each later call returns here
            // again and leaves the list unchanged.
            if (trophyTask == null)
            {
                return;
            }
            TrophyTskNotification notification = SplashController.Instance.trophyTskNotification;
            // OnClose is assigned before the box opens and may be null.
            notification.OnClose = onClose;
            notification.ShowNotificationBox(trophyData, trophyTask);
            removeCompletedTask(currentTask);
        }
        //--------------------------------
        public void InitTrophyActivityManager()
        {
            if (SplashDevMenu.isLogDebugInfo)
                Debug.Log("TrophyActivityManager.InitTrophyActivityManager");            
            
            // If assets are already loaded, the instance connects now. The subscription below
            // covers later loads.
            if(CoreDataLoader.AllAssetWasLoaded)
                 AllAssetWasLoadedReaction();
            DontDestroyOnLoad(gameObject);

            InitWasSuccess = true;

            CoreDataLoader.AllAssetWasLoadedAction += AllAssetWasLoadedReaction;
        }
        //--------------------------------
        public void ReloadData()
        {
            // A manual reload runs only after init and once all assets are loaded.
            if (InitWasSuccess && CoreDataLoader.AllAssetWasLoaded)
            {
                reloadData();
            }
        }
        //--------------------------------
        //--------------------------------
        private void addCompletedTask(CoreDataShop.TrophyTask id)
        {
            // Every add or remove saves the whole list, so the saved copy matches memory.
            completedTask.Add(id);
            CoreDataSaver.SetNotShowedTrophyTasks(completedTask);
        }
        private void removeCompletedTask(CoreDataShop.TrophyTask id)
        {
            completedTask.Remove(id);
            CoreDataSaver.SetNotShowedTrophyTasks(completedTask);
        }
        private void loadNotShowedTasks()
        {
            completedTask = CoreDataLoader.GetNotShowedTrophyTasks();
        }
        //------------data reload------------
        private void AllAssetWasLoadedReaction()
        {
            // Assets load again with every reload of scene 0; reloadData disconnects first.
            reloadData();
            loadNotShowedTasks();
        }
        /// <summary>
        /// Disconnecting before connecting keeps repeated reloads from stacking handlers. Tasks are
        /// connected before trophies, and each trophy checks its state only after connecting to
        /// task events.
        /// </summary>
        private void reloadData()
        {
            disconnectAllTrophy();
            disconnectAllTrophyTask();
            connectToAllTrophyTask();
            connectToAllTrophy();
        }
        private void connectToAllTrophyTask()
        {
            foreach (KeyValuePair<CoreDataShop.TrophyTask, BaseTrophyTask> tt in CoreDataShop.AllTrophyTask)
            {
                tt.Value.StateChangeAction += trophyTaskStateChangereaction;
                tt.Value.LoadTrophyTaskData();
                tt.Value.ConnectToEvents();
            }
        }
        private void disconnectAllTrophyTask()
        {
            foreach (KeyValuePair<CoreDataShop.TrophyTask, BaseTrophyTask> tt in CoreDataShop.AllTrophyTask)
            {
                tt.Value.DisconnectEvents();
                tt.Value.StateChangeAction -= trophyTaskStateChangereaction;
            }
        }
        private void connectToAllTrophy()
        {
            foreach (KeyValuePair<int, TrophyData> tt in CoreDataShop.AllTrophies)
            {
                tt.Value.StateChangeAction += trophyStateChangereaction;
                tt.Value.LoadTrophyData();
                tt.Value.ConnectToTaskEvents();
                tt.Value.CheckState();
            }
        }
        private void disconnectAllTrophy()
        {
            foreach (KeyValuePair<int, TrophyData> tt in CoreDataShop.AllTrophies)
            {
                tt.Value.DisconnectTaskEvents();
                tt.Value.StateChangeAction -= trophyStateChangereaction;
            }
        }
        //------------data reload------------
        private void trophyTaskStateChangereaction(CoreDataShop.TrophyTask id, BaseTrophyTask.TrophyTaskState state)
        {
            // Only the COMPLETE state is handled. The event and the "SomeTrophyTaskCompleted" pref
            // update happen on every COMPLETE report, but a task is queued only once.
            if (state != BaseTrophyTask.TrophyTaskState.COMPLETE)
                return;
            SomeTrophyTaskCompleted(id); // id of upgraded task
            PlayerPrefs.SetInt("SomeTrophyTaskCompleted", (int)id);

            if (!completedTask.Contains(id))
            {
                addCompletedTask(id);
            }
        }
        private void trophyStateChangereaction(int id, TrophyData.TrophyState state)
        {
            TrophyChangedState(id);
            // Every state change is forwarded. Completion of trophy 561 also calls
            // SyncManager.SendBigfootEvent.
            if (state == TrophyData.TrophyState.COMPLETE && id == 561)
                SyncManager.SendBigfootEvent();
        }
    }
}
