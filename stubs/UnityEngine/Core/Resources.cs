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
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string root;

        public static string Root
        {
            get => root ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set
            {
                root = value;
                assets.Clear();
            }
        }

        // Host-facing: a registered GameObject becomes an asset (a prefab): no messages, in no scene, kept by Engine.Reset.
        public static void Register(string path, Object obj)
        {
            registered[Normalize(path)] = obj;
            if (obj is GameObject go)
            {
                GameObject.Descendants(go).ForEach(d => d.isAsset = true);
                go.sceneData = null;
            }
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Object obj = registered.TryGetValue(path, out Object r) && r ? r : LoadFile(path);
            return obj && systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        // Everything registered or stored as a JSON file at or under the folder, by path order.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            string dir = Path.Combine(Root, path);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).Select(f => Normalize(Path.GetRelativePath(Root, f))) : new string[0];
            var inFolder = registered.Keys.Where(k => path == "" || k.Equals(path, StringComparison.OrdinalIgnoreCase) || k.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase));
            return inFolder.Union(files, StringComparer.OrdinalIgnoreCase).OrderBy(k => k, StringComparer.Ordinal)
                .Select(k => Load(k, systemTypeInstance)).Where(o => o).ToArray();
        }

        /// <summary>
        /// Unloads nothing and returns an operation that is already complete, whereas Unity frees
        /// unused assets over the following frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation().Complete();

        static string Normalize(string path)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            return path.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? path.Substring(0, path.Length - 5) : path;
        }

        // <Root>/<path>.json: {"$class": "ScriptableObjectClass", field: value...}; loaded once.
        static Object LoadFile(string path)
        {
            if (assets.TryGetValue(path, out Object cached))
            {
                return cached;
            }
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            assets[path] = null;
            try
            {
                JObject json = JObject.Parse(File.ReadAllText(file));
                string className = (string)json["$class"];
                Type type = FindType(className);
                if (type == null)
                {
                    Debug.LogError("Resources: unknown ScriptableObject class '" + className + "' in " + file);
                    return null;
                }
                json.Remove("$class");
                var asset = (ScriptableObject)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileNameWithoutExtension(file);
                assets[path] = asset;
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

        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
            .SelectMany(a => a.GetExportedTypes()).FirstOrDefault(t => t.Name == name && typeof(ScriptableObject).IsAssignableFrom(t));
    }
}
