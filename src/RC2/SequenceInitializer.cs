using System;
using System.Collections.Generic;
using UnityEngine;

namespace RC2
{
    /// <summary>
    /// Start-up work queued by the scene's objects in Awake. It runs once every object of the
    /// scene is awake (from a helper's Start): all `first` work, then all `last` work. Work added
    /// after that runs at once; a new scene starts a new queue.
    /// </summary>
    public static class SequenceInitializer
    {
        public enum Priority { first, last }

        private class Work
        {
            public string DebugName;
            public Action Init;
        }

        private static readonly List<Work> firstQueue = new List<Work>();
        private static readonly List<Work> lastQueue = new List<Work>();
        private static Runner runner;
        private static bool done;

        public static void AddInitialization(Priority priority, string debugName, Action init)
        {
            // The helper lives in the scene, so a destroyed one means a new scene is starting.
            if (runner == null)
            {
                firstQueue.Clear();
                lastQueue.Clear();
                done = false;
                runner = new GameObject("SequenceInitializer").AddComponent<Runner>();
            }

            if (done)
            {
                run(debugName, init);
                return;
            }

            Work work = new Work { DebugName = debugName, Init = init };
            if (priority == Priority.first)
                firstQueue.Add(work);
            else
                lastQueue.Add(work);
        }

        private static void runAll()
        {
            // Work queued while this runs is taken in turn, `first` before any `last`.
            while (firstQueue.Count > 0 || lastQueue.Count > 0)
            {
                List<Work> queue = firstQueue.Count > 0 ? firstQueue : lastQueue;
                Work work = queue[0];
                queue.RemoveAt(0);
                run(work.DebugName, work.Init);
            }
            done = true;
        }

        private static void run(string debugName, Action init)
        {
            try
            {
                init();
            }
            catch (Exception e)
            {
                Debug.LogError("SequenceInitializer : " + debugName + " failed: " + e);
            }
        }

        private class Runner : MonoBehaviour
        {
            private void Start()
            {
                if (runner == this)
                    runAll();
            }
        }
    }
}
