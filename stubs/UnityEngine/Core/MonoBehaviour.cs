// Stand-in for UnityEngine.MonoBehaviour: script base class. Messages (Awake, Start, Update, ...)
// are found by reflection and sent by the engine; coroutines and InvokeRepeating run on its frames.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // The first step runs at once; the rest on later frames. Refused on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, 1);
            object[] args = { value };
            if (m == null)
            {
                m = Messages.Find(GetType(), methodName, 0);
                args = null;
            }
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            // As in Unity, a method that is not a coroutine is just called.
            if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && gameObject.activeInHierarchy)
            {
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
                return null;
            }
            if (!gameObject.activeInHierarchy)
            {
                return Begin(null, methodName);
            }
            return Begin((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null), methodName);
        }

        private Coroutine Begin(IEnumerator routine, string methodName)
        {
            // A destroyed script (fake null) starts nothing either.
            if (this == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            Engine.coroutines.Add(c);
            c.Resume();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.done = true;
            }
        }

        // Stops only coroutines started by this name.
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this && c.methodName == methodName)
                {
                    c.done = true;
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this)
                {
                    c.done = true;
                }
            }
        }

        // Calls the named parameterless method after time seconds, then every repeatRate (scaled time).
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Timed { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }

        internal void CancelInvoke()
        {
            Engine.invokes.RemoveAll(t => t.owner == this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
