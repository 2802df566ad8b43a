// Engine internals (no Unity API): the messages a component gets as it is activated,
// deactivated and destroyed, and message lookup by name through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        // While a scene builder runs, Awake/OnEnable wait until the whole scene exists (as when
        // Unity loads a scene), so builders can wire fields first.
        internal static int deferDepth;

        internal static bool IsAsset(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.owner;
            return go != null && go.IsAsset;
        }

        // Awake once, then OnEnable if the component is on; queues Start.
        internal static void Wake(Component c)
        {
            if (deferDepth > 0 || c.destroyed || c.owner == null || !c.owner.activeInHierarchy)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Engine.Track(c);
                Messages.Send(c, "Awake");
                if (c.destroyed || !c.owner.activeInHierarchy)
                {
                    return;
                }
            }
            if (c.IsOn && !c.enableSent)
            {
                c.enableSent = true;
                if (!c.started)
                {
                    Engine.pendingStart.Add(c);
                }
                Messages.Send(c, "OnEnable");
            }
        }

        internal static void SendDisable(Component c)
        {
            if (c.enableSent)
            {
                c.enableSent = false;
                Messages.Send(c, "OnDisable");
            }
        }

        // Call after anything that may change go's activeInHierarchy (was = the value before).
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now && !was)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Wake(c);
            }
            foreach (Transform child in go.ownTransform.children.ToArray())
            {
                if (child.owner.activeFlag && child.parentTransform == go.ownTransform)
                {
                    Activate(child.owner);
                }
            }
        }

        // The object left the active hierarchy: coroutines stop, OnDisable for enabled parts.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                }
                SendDisable(c);
            }
            foreach (Transform child in go.ownTransform.children.ToArray())
            {
                if (child.owner.activeFlag)
                {
                    Deactivate(child.owner);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                Transform parent = go.ownTransform.parentTransform;
                if (parent is not null)
                {
                    parent.children.Remove(go.ownTransform);
                }
                Kill(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    mb.CancelInvoke();
                }
                SendDisable(c);
                if (c.awoken)
                {
                    Messages.Send(c, "OnDestroy");
                }
                c.destroyed = true;
                c.owner?.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // OnDestroy for every awoken part of the tree, then everything is marked destroyed.
        private static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Transform child in go.ownTransform.children.ToArray())
            {
                Kill(child.owner);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    mb.CancelInvoke();
                }
                if (c.awoken && !c.destroyed)
                {
                    Messages.Send(c, "OnDestroy");
                }
                c.destroyed = true;
            }
        }
    }

    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived instance method with that name and parameter count, any access level,
        // declared below the engine's own base classes.
        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            if (cache.TryGetValue((type, name, paramCount), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            cache[(type, name, paramCount)] = found;
            return found;
        }

        internal static bool Has(Component c, string name)
        {
            return Find(c.GetType(), name, 0) != null;
        }

        internal static bool Send(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, 0);
            if (m == null)
            {
                return false;
            }
            Call(c, m, null);
            return true;
        }

        internal static bool Send(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name, 1);
            if (m == null)
            {
                return false;
            }
            Call(c, m, new[] { arg });
            return true;
        }

        // SendMessage rule: the one-parameter form when it takes the value, else the parameterless one.
        internal static bool SendWithValue(Component c, string name, object value)
        {
            MethodInfo one = Find(c.GetType(), name, 1);
            if (one != null && (value == null ? !one.GetParameters()[0].ParameterType.IsValueType : one.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Call(c, one, new[] { value });
                return true;
            }
            if (Send(c, name))
            {
                return true;
            }
            if (one != null)
            {
                Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": wrong argument type");
            }
            return false;
        }

        // Exceptions thrown by a message are logged and do not stop the frame, as in Unity.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
