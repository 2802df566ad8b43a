// Stand-in for UnityEngine.Resources: assets are small JSON files under Resources.Root.
//   data asset: {"type":"Full.Type.Name","name":"x","fields":{"field":value,...}}
//   prefab:     {"type":"GameObject","name":"x","layer":0,"tag":"","active":true,
//                "components":[{"type":"Full.Type.Name","fields":{...}}],"children":[<same shape>]}
// Fields (or settable properties) are filled by name with Json.NET; prefabs are Engine.NewPrefab
// assets. Each file is loaded once and then served from a cache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Every asset in the folder and its subfolders, ordered by file path.
        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path);
            List<Object> list = new List<Object>();
            if (!Directory.Exists(dir))
            {
                return list.ToArray();
            }
            string[] files = Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (!cache.TryGetValue(file, out Object asset))
                {
                    asset = Build(JObject.Parse(File.ReadAllText(file)), null);
                    cache[file] = asset;
                }
                if (asset != null)
                {
                    list.Add(asset);
                }
            }
            return list.ToArray();
        }

        internal static void Reset()
        {
            cache.Clear();
        }

        private static Object Build(JObject data, Transform parent)
        {
            string typeName = (string)data["type"];
            string name = (string)data["name"] ?? "";
            if (typeName == "GameObject" || typeName == "UnityEngine.GameObject")
            {
                GameObject go = Engine.NewPrefab(name);
                go.layer = (int?)data["layer"] ?? 0;
                go.tag = string.IsNullOrEmpty((string)data["tag"]) ? "Untagged" : (string)data["tag"];
                go.activeFlag = (bool?)data["active"] ?? true;
                if (parent is not null)
                {
                    go.transform.SetParent(parent, false);
                }
                foreach (JObject comp in (data["components"] as JArray) ?? new JArray())
                {
                    Type t = FindType((string)comp["type"]);
                    if (t == null)
                    {
                        continue;
                    }
                    Component c = t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
                    Fill(c, comp["fields"] as JObject);
                }
                foreach (JObject child in (data["children"] as JArray) ?? new JArray())
                {
                    Build(child, go.transform);
                }
                return go;
            }
            Type type = FindType(typeName);
            if (type == null || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            Object obj = (Object)Activator.CreateInstance(type, true);
            obj.name = name;
            Fill(obj, data["fields"] as JObject);
            return obj;
        }

        private static Type FindType(string fullName)
        {
            if (fullName == null)
            {
                return null;
            }
            if (!types.TryGetValue(fullName, out Type found))
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = a.GetType(fullName);
                    if (found != null)
                    {
                        break;
                    }
                }
                types[fullName] = found;
            }
            if (found == null)
            {
                Debug.LogError("Resources: unknown type " + fullName);
            }
            return found;
        }

        // Sets each named field (any access level, base classes included) or settable property.
        internal static void Fill(object target, JObject fields)
        {
            if (fields == null)
            {
                return;
            }
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (KeyValuePair<string, JToken> p in fields)
            {
                bool set = false;
                for (Type t = target.GetType(); t != null && !set; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(p.Key, all);
                    PropertyInfo prop = f == null ? t.GetProperty(p.Key, all) : null;
                    if (f != null)
                    {
                        f.SetValue(target, p.Value.ToObject(f.FieldType));
                        set = true;
                    }
                    else if (prop != null && prop.CanWrite)
                    {
                        prop.SetValue(target, p.Value.ToObject(prop.PropertyType));
                        set = true;
                    }
                }
                if (!set)
                {
                    Debug.LogWarning("Resources: " + target.GetType().Name + " has no field " + p.Key);
                }
            }
        }
    }
}
