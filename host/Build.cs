using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What the scene builders share: objects, components, prefabs, and the serialized fields that
    /// a scene file would have set, by name.
    /// </summary>
    public static class Build
    {
        /// <summary>A new scene object, under the parent if one is given.</summary>
        public static GameObject Object(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            return go;
        }

        /// <summary>A new scene object carrying one component.</summary>
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Object(name, parent).AddComponent<T>();
        }

        /// <summary>A prefab asset (not in the scene) carrying one component.</summary>
        public static T Prefab<T>(string name) where T : Component
        {
            return Engine.NewPrefab(name).AddComponent<T>();
        }

        /// <summary>A text mesh.</summary>
        public static tk2dTextMesh Text(string name, Transform parent, string text = "")
        {
            tk2dTextMesh mesh = Add<tk2dTextMesh>(name, parent);
            mesh.text = text;
            return mesh;
        }

        /// <summary>A tappable object: a UI item and its box collider.</summary>
        public static tk2dUIItem Item(string name, Transform parent)
        {
            tk2dUIItem item = Add<tk2dUIItem>(name, parent);
            item.gameObject.AddComponent<BoxCollider>();
            return item;
        }

        /// <summary>A tappable object carrying a button script of type T (the script reads its item).</summary>
        public static T Button<T>(string name, Transform parent) where T : Component
        {
            return Item(name, parent).gameObject.AddComponent<T>();
        }

        /// <summary>Sets serialized fields by name, as a scene file does: Set(script, "field", value, ...).</summary>
        public static T Set<T>(T target, params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                Field(target.GetType(), (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
            }
            return target;
        }

        /// <summary>Reads a field by name (tests look at a script's state).</summary>
        public static object Get(object target, string name)
        {
            return Field(target.GetType(), name).GetValue(target);
        }

        private static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            throw new MissingFieldException(type.Name, name);
        }
    }
}
