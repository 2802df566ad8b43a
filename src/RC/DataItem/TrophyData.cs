using System;
using System.Collections.Generic;
using RC.Currency;
using RC.RoverPart;
using UnityEngine;

namespace RC.DataItem
{
    /// <summary>
    /// A trophy, an asset under Resources/DataStorage/Trophy/Pack: a set of tasks whose
    /// completion unlocks a reward of parts, equipment and currency. A trophy with no tasks is
    /// BLOCKED until it is granted (bought); EMPTY means its reward was claimed.
    /// </summary>
    public class TrophyData : ScriptableObject
    {
        public enum TrophyState
        {
            EMPTY,
            NOT_COMPLETE,
            BLOCKED,
            COMPLETE
        }

        // Same key and "1=<state>" record that CoreDataSaver.SetTrophyData writes.
        private const string PLAYERPREFS_KEY_TROPHY = "Trophy_";

        /// <summary>
        /// Also the icon's tk2d sprite id.
        /// </summary>
        [SerializeField]
        private int id;
        [SerializeField]
        private int position;
        [SerializeField]
        private string localizationCodeName = string.Empty;
        [SerializeField]
        private List<CoreDataShop.TrophyTask> taskList = new List<CoreDataShop.TrophyTask>();
        [SerializeField]
        private List<CoreDataShop.PartType> parts = new List<CoreDataShop.PartType>();
        [SerializeField]
        private List<int> equipments = new List<int>();
        [SerializeField]
        private CurrencyItem reward;

        private TrophyState state = TrophyState.NOT_COMPLETE;

        public Action<int, TrophyState> StateChangeAction = (id, state) => { };

        public int ID
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public int Position
        {
            get { return position; }
        }

        public string LocalizationCodeName
        {
            get { return localizationCodeName; }
        }

        public TrophyState State
        {
            get { return state; }
        }

        public List<CoreDataShop.TrophyTask> TaskList
        {
            get { return taskList; }
        }

        /// <summary>
        /// Saves the state and reports a change.
        /// </summary>
        public void SetState(TrophyState newState)
        {
            bool changed = state != newState;
            state = newState;
            CoreDataSaver.SetTrophyData(this);
            if (changed)
            {
                StateChangeAction(id, state);
            }
        }

        /// <summary>
        /// Reads the saved state; with none (or a record that fails its check) CheckState decides.
        /// </summary>
        public void LoadTrophyData()
        {
            string key = PLAYERPREFS_KEY_TROPHY + id;
            state = TrophyState.NOT_COMPLETE;
            string[] record = PlayerPrefsX.GetStringArray(key);
            int value;
            if (record.Length > 0 && CoreDataProtection.CheckData(key, record[0])
                && int.TryParse(record[0].Substring(record[0].IndexOf('=') + 1), out value)
                && Enum.IsDefined(typeof(TrophyState), value))
            {
                state = (TrophyState)value;
            }
        }

        public void ConnectToTaskEvents()
        {
            foreach (BaseTrophyTask task in tasks())
            {
                task.StateChangeAction += taskStateChanged;
            }
        }

        public void DisconnectTaskEvents()
        {
            foreach (BaseTrophyTask task in tasks())
            {
                task.StateChangeAction -= taskStateChanged;
            }
        }

        /// <summary>
        /// Recomputes the state from the tasks. COMPLETE and EMPTY are kept: a finished trophy
        /// stays so until it is claimed, and a claimed one for good.
        /// </summary>
        public void CheckState()
        {
            if (state == TrophyState.COMPLETE || state == TrophyState.EMPTY)
            {
                return;
            }
            TrophyState newState;
            if (taskList.Count == 0)
            {
                newState = TrophyState.BLOCKED;
            }
            else
            {
                newState = GetCountCompletedTask() == taskList.Count ? TrophyState.COMPLETE : TrophyState.NOT_COMPLETE;
            }
            if (newState != state)
            {
                SetState(newState);
            }
        }

        /// <summary>
        /// Tasks without a loaded task prefab never count as complete.
        /// </summary>
        public int GetCountCompletedTask()
        {
            int count = 0;
            foreach (BaseTrophyTask task in tasks())
            {
                if (task.State == BaseTrophyTask.TrophyTaskState.COMPLETE)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Completes every task and the trophy itself, ready to be claimed (a bought trophy).
        /// </summary>
        public void MakeAllTaskComplate()
        {
            foreach (BaseTrophyTask task in tasks())
            {
                task.ForceComplete();
            }
            if (state != TrophyState.EMPTY)
            {
                SetState(TrophyState.COMPLETE);
            }
        }

        /// <summary>
        /// Claims the reward of a COMPLETE trophy, which becomes EMPTY; any other state gives
        /// nothing.
        /// </summary>
        public void GetAllPartsAndEquips()
        {
            if (state != TrophyState.COMPLETE)
            {
                return;
            }
            foreach (CoreDataShop.PartType part in parts)
            {
                GamePartData.AddNewPart(part);
            }
            foreach (int equipmentID in equipments)
            {
                CoreDataShop.PurchaseEquipment(equipmentID);
            }
            if (reward != null && reward.Money > 0)
            {
                CurrencyManager.AddMoney(reward, CurrencyManager.REASON_OF_CHANGE.provide_trophy);
            }
            SetState(TrophyState.EMPTY);
        }

        private IEnumerable<BaseTrophyTask> tasks()
        {
            foreach (CoreDataShop.TrophyTask taskId in taskList)
            {
                BaseTrophyTask task;
                if (CoreDataShop.AllTrophyTask.TryGetValue(taskId, out task))
                {
                    yield return task;
                }
            }
        }

        private void taskStateChanged(CoreDataShop.TrophyTask taskId, BaseTrophyTask.TrophyTaskState taskState)
        {
            CheckState();
        }
    }
}
