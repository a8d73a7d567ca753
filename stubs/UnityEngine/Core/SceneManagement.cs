// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): scenes built by host-registered builders, loaded at frame end.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        internal string name = "";
        internal int buildIndex = -1;
        internal bool loaded = true;
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) => this.data = data;

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public bool Equals(Scene other) => data == other.data;
        public override bool Equals(object obj) => obj is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;

        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return Engine.LiveObjects(true).Where(g => (object)g.transform.parent == null && g.sceneData == d).ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, (Action build, int index)> builders = new Dictionary<string, (Action, int)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(string name, LoadSceneMode mode, bool unload, AsyncOperation op)> queue = new List<(string, LoadSceneMode, bool, AsyncOperation)>();
        static SceneData active, building;
        internal static readonly SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };

        static SceneManager() => ResetState();

        // Host-facing: the builder creates the scene's objects when it loads.
        public static void RegisterScene(string name, Action build) => builders[name] = (build, builders.TryGetValue(name, out var old) ? old.index : builders.Count);

        internal static void ResetState()
        {
            loaded.Clear();
            queue.Clear();
            building = null;
            // Before any load, an unnamed empty scene with build index -1 is active. Unity instead
            // starts with the first scene from the build settings already loaded.
            loaded.Add(active = new SceneData());
        }

        internal static SceneData SceneForNewObject() => building ?? active;

        public static int sceneCount => loaded.Count;
        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

        // Queued; done at the end of the current frame (or of the next one when called between frames).
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            queue.Add((sceneName, mode, false, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!loaded.Exists(s => s.name == sceneName) && !queue.Exists(p => !p.unload && p.name == sceneName))
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            var op = new AsyncOperation();
            queue.Add((sceneName, LoadSceneMode.Single, true, op));
            return op;
        }

        internal static void ProcessQueue()
        {
            foreach (var p in queue.ToList().Where(p => p.unload || p.op.allowSceneActivation))
            {
                queue.Remove(p);
                if (p.unload)
                {
                    loaded.Where(s => s.name == p.name).ToList().ForEach(Unload);
                    if (!loaded.Contains(active))
                    {
                        // Unloading every loaded scene is allowed here and leaves a fresh unnamed
                        // scene active. Unity refuses to unload the last loaded scene and logs a
                        // message instead.
                        active = loaded.FirstOrDefault() ?? new SceneData();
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
            Engine.LiveObjects(true).Where(g => (object)g.transform.parent == null && g.sceneData == s).ToList().ForEach(Engine.DestroyNow);
            s.loaded = false;
            loaded.Remove(s);
        }

        // Single mode first destroys the loaded scenes (not DontDestroyOnLoad objects); Awake/OnEnable run after the builder.
        static void Load(string name, LoadSceneMode mode)
        {
            var scene = new SceneData { name = name, buildIndex = builders[name].index };
            if (mode == LoadSceneMode.Single)
            {
                loaded.ToList().ForEach(Unload);
                active = scene;
            }
            loaded.Add(scene);
            building = scene;
            Engine.BeginDefer();
            try
            {
                builders[name].build();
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
        }
    }
}
