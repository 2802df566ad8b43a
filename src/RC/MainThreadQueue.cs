using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Runs actions queued from other threads on the main thread, in the next frame's Update.
    /// </summary>
    public static class MainThreadQueue
    {
        private static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        private static Runner runner;

        /// <summary>
        /// Creates the object that runs the queue; it survives scene loads. Later calls do nothing
        /// while it exists.
        /// </summary>
        public static void Init()
        {
            if (runner != null)
            {
                return;
            }
            GameObject go = new GameObject("MainThreadQueue");
            runner = go.AddComponent<Runner>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        /// <summary>
        /// Safe to call from any thread.
        /// </summary>
        public static void Enqueue(Action action)
        {
            if (action != null)
            {
                queue.Enqueue(action);
            }
        }

        private class Runner : MonoBehaviour
        {
            private void Update()
            {
                Action action;
                while (queue.TryDequeue(out action))
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("MainThreadQueue : " + e);
                    }
                }
            }
        }
    }
}
