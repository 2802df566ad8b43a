// Engine internals (no Unity API) behind Object.Instantiate: copies a GameObject hierarchy with
// its components and their serialized fields (public or [SerializeField] instance fields), and
// points references to objects inside the copy at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.owner;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object copy = original.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? (Object)Activator.CreateInstance(original.GetType(), true)
                    : original.ShallowCopy();
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            root.transform.position = source.transform.position;
            root.transform.rotation = source.transform.rotation;
            if (root.activeInHierarchy && Lifecycle.deferDepth == 0)
            {
                Lifecycle.Activate(root);
            }
            return map[original];
        }

        // Objects and components first (no messages yet), fields afterwards so references remap.
        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, false);
            go.layer = source.layer;
            go.tag = source.tag;
            go.activeFlag = source.activeFlag;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent is not null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.owner, go.transform, map);
            }
            return go;
        }

        private static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (marked && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        // As Unity's serializer does for a new component: null serialized strings, arrays, lists
        // and [Serializable] class fields get an empty value.
        internal static void FillDefaults(object target, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType)
                {
                    continue;
                }
                if (t == typeof(string))
                {
                    f.SetValue(target, string.Empty);
                }
                else if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (depth < 4 && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(t);
                    FillDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        // Types Unity's serializer keeps: primitives, enums, strings, structs, engine objects,
        // [Serializable] classes, and arrays or List<> of those.
        private static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                // Arrays of arrays and lists of lists pass here, though Unity's serializer skips
                // such nested collections.
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsValueType)
            {
                return !t.IsGenericType;
            }
            return !t.IsAbstract && !t.IsInterface && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (depth > 10)
            {
                return null;
            }
            if (v is Array a)
            {
                Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    arr.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return arr;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            // A struct or [Serializable] class: a fresh instance with its serialized fields copied.
            Type type = v.GetType();
            object fresh = type.IsValueType ? RuntimeHelpers.GetObjectValue(v)
                : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in SerializedFields(type))
            {
                f.SetValue(fresh, CopyValue(f.GetValue(v), map, depth + 1));
            }
            return fresh;
        }
    }
}
