// Stand-in for UnityEngine.Events (UnityEventBase, UnityEvent): the listeners come from scene data as
// persistent calls (a target object and the name of a public parameterless method), which Invoke calls
// by reflection. A scene builder wires them through `persistentCalls`.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;

        public PersistentCall()
        {
        }

        public PersistentCall(Object target, string methodName)
        {
            this.target = target;
            this.methodName = methodName;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return persistentCalls[index].target;
        }

        public string GetPersistentMethodName(int index)
        {
            return persistentCalls[index].methodName;
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                // A destroyed or missing target is skipped, as in Unity.
                if (call.target == null)
                {
                    continue;
                }
                MethodInfo method = call.target.GetType().GetMethod(call.methodName,
                    BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (method == null)
                {
                    Debug.LogError("UnityEvent: no method " + call.methodName + "() on " + call.target.GetType().Name);
                    continue;
                }
                try
                {
                    method.Invoke(call.target, null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokePersistent();
        }
    }
}
