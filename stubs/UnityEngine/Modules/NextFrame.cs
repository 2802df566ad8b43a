// Helper for the SDK stand-ins here (store, social): runs their callbacks on the next frame of the
// engine loop, as the real SDKs answer later on the main thread.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class NextFrame
    {
        static readonly List<Action> pending = new List<Action>();

        static NextFrame()
        {
            Engine.Resetting += () => pending.Clear();
        }

        public static void Run(Action action)
        {
            pending.Add(action);
            Engine.Updated -= Flush;
            Engine.Updated += Flush;
        }

        static void Flush()
        {
            Engine.Updated -= Flush;
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
