// Stand-in for UnityEngine.Object: base of every engine object, with Unity's "fake null" (a
// destroyed object compares equal to null), Destroy at the end of the frame, Instantiate as a deep
// copy, DontDestroyOnLoad and FindObjectOfType(s).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private int instanceId = ++nextId;
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.owner is not null ? c.owner.objectName : objectName; }
            set
            {
                if (this is Component c && c.owner is not null)
                {
                    c.owner.objectName = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        // For objects without a parameterless constructor: a field-by-field copy with a new id.
        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextId;
            return copy;
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return Same(this, (Object)other);
        }

        // Unity's comparison: a destroyed object equals null, live objects compare by identity.
        private static bool Same(Object a, Object b)
        {
            bool aNull = a is null, bNull = b is null;
            if (aNull && bNull)
            {
                return true;
            }
            if (bNull)
            {
                return a.destroyed;
            }
            if (aNull)
            {
                return b.destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Same(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !Same(a, b);
        }

        public static implicit operator bool(Object o)
        {
            return !Same(o, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        // Gone at the end of the frame (GameObjects with their children and components).
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (Lifecycle.IsAsset(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            Engine.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Lifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.owner;
            if (go == null)
            {
                return;
            }
            if (go.ownTransform.parentTransform is not null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        // Components on active scene objects only, like Unity.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T c in Engine.Components<T>(false))
            {
                return c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(Engine.Components<T>(false)).ToArray();
        }
    }

    // Data assets (made from JSON by Resources, or by CreateInstance).
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)System.Activator.CreateInstance(typeof(T), true);
        }
    }
}
