// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): scenes built by host-registered builders, loaded at frame end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int nextHandle;
        internal readonly int handle = ++nextHandle;
        internal string name;
        internal int buildIndex = -1;
        internal bool loaded;
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) => this.data = data;

        public string name => data?.name;

        public bool isLoaded => data != null && data.loaded;

        public int buildIndex => data?.buildIndex ?? -1;

        public int handle => data?.handle ?? 0;

        public string path => data == null ? "" : "Assets/Scenes/" + data.name + ".unity";

        public bool IsValid() => data != null;

        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return d == null ? new GameObject[0] : Engine.LiveObjects(true).Where(g => g.transform.parent == null && g.sceneData == d).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.data == b.data;

        public static bool operator !=(Scene a, Scene b) => a.data != b.data;

        public bool Equals(Scene other) => data == other.data;

        public override bool Equals(object obj) => obj is Scene s && s.data == data;

        public override int GetHashCode() => handle;

        public override string ToString() => name ?? "";
    }

    public static class SceneManager
    {
        sealed class Pending
        {
            internal string name;
            internal LoadSceneMode mode;
            internal bool unload;
            internal AsyncOperation op;
        }

        static readonly Dictionary<string, (Action build, int index)> builders = new Dictionary<string, (Action, int)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<Pending> queue = new List<Pending>();
        static SceneData active;
        static SceneData building;
        internal static readonly SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() => ResetState();

        // Host-facing

        public static void RegisterScene(string name, Action build)
        {
            int index = builders.TryGetValue(name, out var old) ? old.index : builders.Count;
            builders[name] = (build, index);
        }

        internal static void ResetState()
        {
            loaded.Clear();
            queue.Clear();
            building = null;
            active = new SceneData { name = "", loaded = true };
            loaded.Add(active);
        }

        internal static SceneData SceneForNewObject() => building ?? active;

        // Script API

        public static int sceneCount => loaded.Count;

        public static int sceneCountInBuildSettings => builders.Count;

        public static Scene GetActiveScene() => new Scene(active);

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !loaded.Contains(scene.data))
            {
                return false;
            }
            var old = active;
            active = scene.data;
            activeSceneChanged?.Invoke(new Scene(old), scene);
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);

        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));

        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(loaded.FirstOrDefault(s => s.buildIndex == buildIndex));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(NameOf(sceneBuildIndex), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(NameOf(sceneBuildIndex), mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            bool known = loaded.Any(s => s.name == sceneName) || queue.Any(p => !p.unload && p.name == sceneName);
            if (!known)
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            var p = new Pending { name = sceneName, unload = true, op = new AsyncOperation() };
            queue.Add(p);
            return p.op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene.name);

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(NameOf(sceneBuildIndex));

        static string NameOf(int index) => builders.FirstOrDefault(b => b.Value.index == index).Key ?? "#" + index;

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var p = new Pending { name = name, mode = mode, op = new AsyncOperation { progress = 0.9f } };
            queue.Add(p);
            return p.op;
        }

        // Runs at the end of a frame: the loads and unloads queued before it, in order.
        internal static void ProcessQueue()
        {
            foreach (Pending p in queue.ToArray())
            {
                if (!p.unload && !p.op.allowSceneActivation)
                {
                    continue;
                }
                queue.Remove(p);
                if (p.unload)
                {
                    foreach (SceneData s in loaded.Where(s => s.name == p.name).ToList())
                    {
                        Unload(s);
                    }
                    if (!loaded.Contains(active))
                    {
                        active = loaded.FirstOrDefault() ?? new SceneData { name = "", loaded = true };
                        if (loaded.Count == 0)
                        {
                            loaded.Add(active);
                        }
                    }
                }
                else
                {
                    Load(p.name, p.mode);
                }
                p.op.Complete();
            }
        }

        static void Unload(SceneData s)
        {
            foreach (GameObject go in Engine.LiveObjects(true).Where(g => g.transform.parent == null && g.sceneData == s).ToList())
            {
                Engine.DestroyNow(go);
            }
            s.loaded = false;
            loaded.Remove(s);
            var h = sceneUnloaded;
            if (h != null)
            {
                Engine.Guard(() => h(new Scene(s)));
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            var (build, index) = builders[name];
            var scene = new SceneData { name = name, buildIndex = index, loaded = true };
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in loaded.ToList())
                {
                    Unload(s);
                }
                var old = active;
                active = scene;
                loaded.Add(scene);
                var h = activeSceneChanged;
                if (h != null)
                {
                    Engine.Guard(() => h(new Scene(old), new Scene(scene)));
                }
            }
            else
            {
                loaded.Add(scene);
            }
            building = scene;
            Engine.BeginDefer();
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                try
                {
                    Engine.EndDefer();
                }
                finally
                {
                    building = null;
                }
            }
            var loadedHandler = sceneLoaded;
            if (loadedHandler != null)
            {
                Engine.Guard(() => loadedHandler(new Scene(scene), mode));
            }
        }
    }
}
