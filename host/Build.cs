using System;
using System.Reflection;
using RC;
using RC.UI;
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

        /// <summary>
        /// Gives each unset serialized field of the script that holds a UI part a blank
        /// placeholder child named after the field, so the names a person taps are the scripts' own
        /// field names (texts, shadow texts, buttons, sprites, items,
        /// objects, animations); an item or open/close field takes the script's own one when its
        /// object has it. Fields named in skip, and fields of other types, are left as they are.
        /// </summary>
        public static T Fill<T>(T script, params string[] skip) where T : Component
        {
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)
                        && (UnityEngine.Object)f.GetValue(script) == null && Array.IndexOf(skip, f.Name) < 0)
                    {
                        Component part = Part(f.FieldType, f.Name, script.transform);
                        if (part != null)
                        {
                            Set(script, f.Name, f.FieldType == typeof(GameObject) ? (object)part.gameObject : part);
                        }
                    }
                }
            }
            return script;
        }

        /// <summary>Adds a component of a type known at run time.</summary>
        public static Component Add(GameObject go, Type type)
        {
            return (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
        }

        /// <summary>The blank placeholder Fill makes for a field of that type (null for other types).</summary>
        public static Component Part(Type type, string name, Transform parent)
        {
            Component own = (Component)typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(parent.gameObject, null);
            if (own != null && (type == typeof(tk2dUIItem) || type == typeof(DOEOpeningClosing)))
            {
                return own;
            }
            if (type == typeof(tk2dTextMesh))
            {
                return Text(name, parent);
            }
            if (type == typeof(ShadowTextMesh))
            {
                ShadowTextMesh shadow = Add<ShadowTextMesh>(name, parent);
                return Set(shadow, "mainMesh", shadow.gameObject.AddComponent<tk2dTextMesh>(), "needToTranslate", false);
            }
            if (typeof(BaseButton).IsAssignableFrom(type))
            {
                return Fill(Add(Item(name, parent).gameObject, type));
            }
            if (type == typeof(tk2dUIItem))
            {
                return Item(name, parent);
            }
            if (typeof(tk2dBaseSprite).IsAssignableFrom(type))
            {
                return Add(Object(name, parent), type == typeof(tk2dBaseSprite) ? typeof(tk2dSprite) : type);
            }
            if (type == typeof(GameObject) || type == typeof(Transform))
            {
                return Object(name, parent).transform;
            }
            if (type == typeof(BoxCollider) || typeof(DOEAnimation).IsAssignableFrom(type) || type == typeof(DOEOpeningClosing))
            {
                return Add(Object(name, parent), type);
            }
            return null;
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
