// Stand-in for UnityEngine.GameObject: active state, layer, tag, components, hierarchy (through
// its Transform), Find by name or path, and SendMessage by method name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform ownTransform;
        internal bool activeFlag = true;
        internal bool asset;
        internal int sceneHandle;

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag that is not defined is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            sceneHandle = SceneManagement.SceneManager.HandleForNewObjects;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        // Prefab assets are never active in the scene.
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; ; t = t.parentTransform)
                {
                    if (!t.owner.activeFlag)
                    {
                        return false;
                    }
                    if (t.parentTransform is null)
                    {
                        return !t.owner.asset;
                    }
                }
            }
        }

        // Active self and through the parents, ignoring whether the root is an asset.
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = ownTransform; t is not null; t = t.parentTransform)
                {
                    if (!t.owner.activeFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool IsAsset
        {
            get { return Root.asset; }
        }

        internal GameObject Root
        {
            get
            {
                Transform t = ownTransform;
                while (t.parentTransform is not null)
                {
                    t = t.parentTransform;
                }
                return t.owner;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeFlag || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeFlag = value;
            Lifecycle.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(c);
            c.owner = this;
            components.Add(c);
            if (activeInHierarchy)
            {
                Lifecycle.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            if (includeInactive || ActiveChain)
            {
                Collect(this, includeInactive, list);
            }
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            foreach (Component c in go.components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in go.ownTransform.children)
            {
                if (includeInactive || child.owner.activeFlag)
                {
                    Collect(child.owner, includeInactive, list);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched here too, while Unity's default returns components
            // only from active objects.
            for (Transform t = ownTransform; t is not null; t = t.parentTransform)
            {
                T found = t.owner.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Calls the named method on every component: with value when a one-parameter method
        // takes it, else the parameterless form.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = activeInHierarchy && Deliver(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private static bool Deliver(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed)
                {
                    received |= Messages.SendWithValue(c, methodName, value);
                }
            }
            return received;
        }

        // With a '/', the path's names must match the object and its parents upwards (a leading
        // '/' anchors it at a root); otherwise any active object with that name.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.ownTransform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parentTransform;
                    if (t is null || t.owner.name != parts[i])
                    {
                        break;
                    }
                }
                if (i < 0 && (!rooted || t.parentTransform is null))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
