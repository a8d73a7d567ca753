// Stand-in for the Unity engine's ScriptableObject and Resources (UnityEngine): data assets read from JSON files, host-registered objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(string className) => CreateInstance(Resources.FindType(className));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Wake();
            return so;
        }

        internal void Wake()
        {
            Engine.CallMessage(this, Engine.FindMethod(GetType(), "Awake", 0), null);
            Engine.CallMessage(this, Engine.FindMethod(GetType(), "OnEnable", 0), null);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> loadedAssets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static string root;

        public static string Root
        {
            get => root ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set
            {
                root = value;
                loadedAssets.Clear();
            }
        }

        // Host-facing

        public static void Register(string path, Object obj)
        {
            registered[Normalize(path)] = obj;
            if (obj is GameObject go)
            {
                foreach (GameObject d in GameObject.Descendants(go))
                {
                    d.isAsset = true;
                }
                go.sceneData = null;
            }
        }

        public static void ClearRegistered() => registered.Clear();

        // Script API

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            if (registered.TryGetValue(path, out Object obj) && obj && systemTypeInstance.IsInstanceOfType(obj))
            {
                return obj;
            }
            obj = LoadFile(path);
            return obj && systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            string prefix = path.Length == 0 ? "" : path + "/";
            var found = new SortedDictionary<string, Object>(StringComparer.Ordinal);
            foreach (var pair in registered)
            {
                if ((pair.Key.Equals(path, StringComparison.OrdinalIgnoreCase) || pair.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) && pair.Value)
                {
                    found[pair.Key] = pair.Value;
                }
            }
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories))
                {
                    string rel = Normalize(Path.GetRelativePath(Root, file));
                    if (!found.ContainsKey(rel))
                    {
                        found[rel] = LoadFile(rel);
                    }
                }
            }
            return found.Values.Where(o => o && systemTypeInstance.IsInstanceOfType(o)).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        // Data assets

        static string Normalize(string path)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            return path.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? path.Substring(0, path.Length - 5) : path;
        }

        static Object LoadFile(string path)
        {
            if (loadedAssets.TryGetValue(path, out Object cached))
            {
                return cached;
            }
            string file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            loadedAssets[path] = null;
            try
            {
                JObject json = JObject.Parse(File.ReadAllText(file));
                string className = (string)json["$class"];
                Type type = FindType(className);
                if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    Debug.LogError("Resources: unknown ScriptableObject class '" + className + "' in " + file);
                    return null;
                }
                json.Remove("$class");
                var asset = (ScriptableObject)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileNameWithoutExtension(file);
                loadedAssets[path] = asset;
                JsonUtility.Populate(json, asset);
                asset.Wake();
                return asset;
            }
            catch (Exception e)
            {
                Debug.LogError("Resources: can't load " + file + ": " + e.Message);
                return null;
            }
        }

        static string FindFile(string path)
        {
            string file = Path.Combine(Root, path + ".json");
            if (File.Exists(file))
            {
                return file;
            }
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            return Directory.GetFiles(dir, "*.json").FirstOrDefault(f => string.Equals(Path.GetFileName(f), Path.GetFileName(file), StringComparison.OrdinalIgnoreCase));
        }

        internal static Type FindType(string name)
        {
            if (name == null)
            {
                return null;
            }
            lock (types)
            {
                if (!types.TryGetValue(name, out Type t))
                {
                    try
                    {
                        System.Reflection.Assembly.Load("Assembly-CSharp");
                    }
                    catch (Exception)
                    {
                    }
                    t = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(a =>
                        {
                            try
                            {
                                return a.GetTypes();
                            }
                            catch (System.Reflection.ReflectionTypeLoadException e)
                            {
                                return e.Types.Where(x => x != null).ToArray();
                            }
                        })
                        .Where(x => x.Name == name || x.FullName == name)
                        .OrderBy(x => typeof(ScriptableObject).IsAssignableFrom(x) ? 0 : 1)
                        .FirstOrDefault();
                    if (t != null)
                    {
                        types[name] = t;
                    }
                }
                return t;
            }
        }
    }
}
