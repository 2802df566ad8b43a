// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction and the wait instructions,
// CustomYieldInstruction and AsyncOperation. Coroutine also holds the engine's runner state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Yielded like a nested routine: waits a frame at a time while keepWaiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    // Unscaled (real) time, which still runs while timeScale is 0.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < until; }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            // Only 0 or 1 here; Unity's AsyncOperation reports intermediate progress while the
            // operation runs.
            get { return isDone ? 1f : 0f; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            Frame,
            Seconds,
            Fixed,
            EndOfFrame,
            Until
        }

        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal bool done;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private Wait wait;
        private int frame;
        private float until;
        private Func<bool> condition;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Ready(Wait phase)
        {
            if (done)
            {
                return false;
            }
            switch (wait)
            {
                case Wait.Fixed:
                case Wait.EndOfFrame:
                    return phase == wait;
                case Wait.Seconds:
                    return phase == Wait.Frame && Time.frameCount > frame && Time.time >= until;
                case Wait.Until:
                    return phase == Wait.Frame && Time.frameCount > frame && condition();
                default:
                    return phase == Wait.Frame && Time.frameCount > frame;
            }
        }

        // Runs until the next yield that has to wait; nested routines run inside this one.
        internal void Resume()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                SetWait(y);
                return;
            }
        }

        private void SetWait(object y)
        {
            frame = Time.frameCount;
            condition = null;
            if (y is WaitForSeconds s)
            {
                wait = Wait.Seconds;
                until = Time.time + s.seconds;
            }
            else if (y is WaitForFixedUpdate)
            {
                wait = Wait.Fixed;
            }
            else if (y is WaitForEndOfFrame)
            {
                wait = Wait.EndOfFrame;
            }
            else if (y is Coroutine inner)
            {
                wait = Wait.Until;
                condition = () => inner.done;
            }
            else if (y is AsyncOperation op)
            {
                wait = Wait.Until;
                condition = () => op.isDone;
            }
            else if (y != null && y.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance) is PropertyInfo p && p.PropertyType == typeof(bool))
            {
                // Anything with an isDone flag, such as WWW.
                wait = Wait.Until;
                // Unity waits a single frame for a yielded object it does not know; this stub
                // waits for any public bool isDone.
                condition = () => (bool)p.GetValue(y);
            }
            else
            {
                wait = Wait.Frame;
            }
        }
    }
}
