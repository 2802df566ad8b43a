using System;
using UnityEngine;

namespace RC.DataItem
{
    /// <summary>
    /// One trophy task, a component on a prefab under Resources/DataStorage/Trophy/Task.
    /// Subclasses listen to game events while connected and call completeTask when the goal is
    /// met; a task completes once, is saved and grants its experience.
    /// </summary>
    public class BaseTrophyTask : MonoBehaviour
    {
        public enum TrophyTaskState
        {
            NOT_COMPLETE,
            COMPLETE
        }

        // Same key and "1=<state>" record that CoreDataSaver.SetTrophyTaskData writes.
        private const string PLAYERPREFS_KEY_TROPHY_TASK = "TrophyTask_";

        [SerializeField]
        private CoreDataShop.TrophyTask id;
        [SerializeField]
        private int experience;

        private TrophyTaskState state = TrophyTaskState.NOT_COMPLETE;

        /// <summary>
        /// Set by ConnectToEvents and cleared by DisconnectEvents, so subclasses subscribe once.
        /// </summary>
        protected bool connected;

        public Action<CoreDataShop.TrophyTask, TrophyTaskState> StateChangeAction = (id, state) => { };

        public CoreDataShop.TrophyTask ID
        {
            get { return id; }
        }

        public TrophyTaskState State
        {
            get { return state; }
        }

        public ExperienceItem Experience
        {
            get { return new ExperienceItem(experience); }
        }

        /// <summary>
        /// Reads the saved state; a record that fails its check leaves the task not complete.
        /// </summary>
        public void LoadTrophyTaskData()
        {
            string key = PLAYERPREFS_KEY_TROPHY_TASK + (int)id;
            state = TrophyTaskState.NOT_COMPLETE;
            string[] record = PlayerPrefsX.GetStringArray(key);
            int value;
            if (record.Length > 0 && CoreDataProtection.CheckData(key, record[0])
                && int.TryParse(record[0].Substring(record[0].IndexOf('=') + 1), out value)
                && Enum.IsDefined(typeof(TrophyTaskState), value))
            {
                state = (TrophyTaskState)value;
            }
        }

        public virtual void ConnectToEvents()
        {
            connected = true;
        }

        public virtual void DisconnectEvents()
        {
            connected = false;
        }

        protected void completeTask()
        {
            if (state == TrophyTaskState.COMPLETE)
            {
                return;
            }
            state = TrophyTaskState.COMPLETE;
            CoreDataSaver.SetTrophyTaskData(this);
            ExperienceManager.AddExperience(Experience, id.ToString());
            StateChangeAction(id, state);
        }

        /// <summary>
        /// Completes the task without its goal (a bought or granted trophy).
        /// </summary>
        internal void ForceComplete()
        {
            completeTask();
        }
    }
}
