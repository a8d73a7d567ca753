// Stand-in for the Unity engine's player loop (UnityEngine): the host-facing frame driver, lifecycle messages, destroy queue.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives the player loop by hand. The host calls Frame once per tick, and Frame pumps awaited
    /// continuations, runs pending Starts, then FixedUpdate, a physics step, Update, coroutines,
    /// timers, LateUpdate, end-of-frame coroutines, due destroys and queued scene work. Reset tears
    /// down all non-asset objects and clears the shared state between runs. Objects registered
    /// inside a BeginDefer/EndDefer span get Awake and OnEnable only when the outermost span ends.
    /// Lifecycle messages are found by name through cached reflection.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static int frameId;
        static bool inFrame;
        static int deferDepth;
        static readonly List<GameObject> deferred = new List<GameObject>(), objects = new List<GameObject>();
        static readonly List<Component> unstarted = new List<Component>(), updaters = new List<Component>();
        static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        static readonly FrameSyncContext syncContext = new FrameSyncContext();

        // One frame, in the engine's order (see the contract's runtime rules).
        public static void Frame(float deltaTime = FrameTime)
        {
            SynchronizationContext.SetSynchronizationContext(syncContext);
            if (inFrame)
            {
                throw new InvalidOperationException("Engine.Frame called from inside a frame");
            }
            inFrame = true;
            frameId++;
            try
            {
                Time.BeginFrame(deltaTime);
                syncContext.Pump();
                RunStarts();
                // FixedUpdate and the physics step run exactly once per frame with Time.deltaTime,
                // unlike Unity, which runs them zero or more times per frame at a fixed timestep.
                RunStage(m => m.FixedUpdate);
                Physics.Step(Time.deltaTime);
                RunStage(m => m.Update);
                CoroutineRunner.Resume(false);
                MonoBehaviour.RunTimers();
                RunStage(m => m.LateUpdate);
                CoroutineRunner.Resume(true);
                RunDestroys();
                SceneManager.ProcessQueue();
                objects.RemoveAll(o => o.destroyed);
                updaters.RemoveAll(c => c.destroyed);
                Input.EndFrame();
                Time.EndFrame(deltaTime);
            }
            finally
            {
                inFrame = false;
            }
        }

        public static void Reset()
        {
            SynchronizationContext.SetSynchronizationContext(syncContext);
            foreach (GameObject go in objects.Where(o => !o.isAsset && (object)o.transformRef.parentRef == null).ToList())
            {
                DestroyNow(go);
            }
            objects.RemoveAll(o => o.destroyed || !o.isAsset);
            deferred.Clear();
            deferDepth = 0;
            unstarted.Clear();
            updaters.Clear();
            pendingDestroys.Clear();
            CoroutineRunner.running.Clear();
            MonoBehaviour.ClearTimers();
            Physics.ResetState();
            SceneManager.ResetState();
            Time.ResetState();
            Input.ResetState();
            Cursor.ResetState();
            Application.QuitRequested = false;
            syncContext.Clear();
        }

        // Registration and activation

        internal static void RegisterObject(GameObject go)
        {
            objects.Add(go);
            Defer(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
        }

        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive) => objects.Where(go => !go.destroyed && !go.isAsset && (includeInactive || go.activeInHierarchy)).ToList();

        internal static void BeginDefer() => deferDepth++;

        internal static void EndDefer()
        {
            if (--deferDepth > 0)
            {
                return;
            }
            deferDepth = 0;
            while (deferred.Count > 0)
            {
                var batch = deferred.ToArray();
                deferred.Clear();
                foreach (GameObject go in batch)
                {
                    Activate(go, go.components.ToArray());
                }
            }
        }

        static bool Defer(GameObject go)
        {
            if (deferDepth > 0 && !deferred.Contains(go))
            {
                deferred.Add(go);
            }
            return deferDepth > 0;
        }

        internal static void ComponentAdded(Component c) => Activate(c.owner, new[] { c });

        // Awake (once) then OnEnable for the given components of an object active in hierarchy.
        static void Activate(GameObject go, Component[] comps)
        {
            if (go.destroyed || go.isAsset || !go.activeInHierarchy || Defer(go))
            {
                return;
            }
            foreach (Component c in comps.Where(c => !c.awoken && !c.destroyed))
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                c.awoken = true;
                Messages info = Messages.Of(c.GetType());
                if (info.Start != null || info.Update != null || info.FixedUpdate != null || info.LateUpdate != null)
                {
                    unstarted.Add(c);
                    updaters.Add(c);
                }
                CallMessage(c, info.Awake, null);
            }
            foreach (Component c in comps)
            {
                Notify(c, true);
            }
        }

        // Sends OnEnable/OnDisable when the component's effective enabled state changes.
        static void Notify(Component c, bool enable)
        {
            if (enable ? c.awoken && !c.destroyed && !c.enableNotified && c.EnabledSelf && c.owner.activeInHierarchy : c.enableNotified)
            {
                c.enableNotified = enable;
                CallMessage(c, enable ? Messages.Of(c.GetType()).OnEnable : Messages.Of(c.GetType()).OnDisable, null);
            }
        }

        internal static void EnabledChanged(Component c)
        {
            if (!c.destroyed && c.awoken && c.owner?.isAsset == false)
            {
                Notify(c, c.EnabledSelf);
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool was)
        {
            if (was == go.activeInHierarchy || go.isAsset)
            {
                return;
            }
            foreach (GameObject d in ActiveSubtree(go, new List<GameObject>()))
            {
                if (!was)
                {
                    Activate(d, d.components.ToArray());
                }
                else
                {
                    Deactivate(d);
                }
            }
        }

        // The object and the descendants whose own active flags are all set.
        static List<GameObject> ActiveSubtree(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform c in g.transformRef.children.Where(c => c.owner.activeSelf).ToList())
            {
                ActiveSubtree(c.owner, list);
            }
            return list;
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Notify(c, false);
                if (c is MonoBehaviour mb)
                {
                    CoroutineRunner.StopAll(mb);
                }
            }
        }

        internal static Component SwapToRect(GameObject go)
        {
            Transform old = go.transformRef;
            var rt = new RectTransform { owner = go, localPos = old.localPos, localRot = old.localRot, localScl = old.localScl, parentRef = old.parentRef };
            if ((object)old.parentRef != null)
            {
                old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
            }
            foreach (Transform child in old.children)
            {
                child.parentRef = rt;
                rt.children.Add(child);
            }
            go.components[go.components.IndexOf(old)] = rt;
            go.transformRef = rt;
            old.destroyed = true;
            return rt;
        }

        // [RequireComponent] types are added first; UI components (or a required RectTransform) switch the Transform to a RectTransform.
        internal static void EnsureRequired(GameObject go, Type type)
        {
            bool ui = false;
            for (Type t = type; t != null; t = t.BaseType)
            {
                // The switch by namespace or by the name Canvas has no Unity counterpart; in
                // Unity, only a RequireComponent of RectTransform on the component makes the swap.
                ui |= t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro" || t.Name == "Canvas";
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 }.Where(r => r != null))
                {
                    ui |= req == typeof(RectTransform);
                    if (!typeof(Transform).IsAssignableFrom(req) && !req.IsAbstract && go.GetComponent(req) == null)
                    {
                        go.AddComponent(req);
                    }
                }
            }
            if (ui && !(go.transformRef is RectTransform))
            {
                SwapToRect(go);
            }
        }

        // Frame stages

        static bool Runs(Component c) => !c.destroyed && c.EnabledSelf && !c.owner.isAsset && c.owner.activeInHierarchy;

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                unstarted.RemoveAll(c => c.destroyed);
                var ready = unstarted.Where(Runs).ToList();
                if (ready.Count == 0)
                {
                    return;
                }
                foreach (Component c in ready)
                {
                    c.started = true;
                    RemoveRef(unstarted, c);
                    CallMessage(c, Messages.Of(c.GetType()).Start, null);
                }
            }
        }

        static void RunStage(Func<Messages, MethodInfo> pick)
        {
            foreach (Component c in updaters.ToArray())
            {
                if (c.started && Runs(c))
                {
                    CallMessage(c, pick(Messages.Of(c.GetType())), null);
                }
            }
        }

        // Destroy

        internal static void QueueDestroy(Object obj, float t) => pendingDestroys.Add((obj, Time.time + Math.Max(0f, t)));

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = pendingDestroys.Where(p => p.due <= Time.time).ToList();
                if (due.Count == 0)
                {
                    return;
                }
                pendingDestroys.RemoveAll(p => due.Exists(d => ReferenceEquals(d.obj, p.obj)));
                due.ForEach(p => DestroyNow(p.obj));
            }
        }

        // OnDisable on what was enabled, then OnDestroy on what had awoken, children too.
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null && go.activeInHierarchy && !go.isAsset)
            {
                ActiveSubtree(go, new List<GameObject>()).ForEach(Deactivate);
            }
            var comps = go != null ? GameObject.Descendants(go).SelectMany(d => d.components).ToList() : new List<Component>();
            if (obj is Component comp)
            {
                Notify(comp, false);
                comps.Add(comp);
            }
            foreach (Component c in comps.Where(c => !c.destroyed))
            {
                if (c.awoken)
                {
                    CallMessage(c, Messages.Of(c.GetType()).OnDestroy, null);
                }
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    CoroutineRunner.StopAll(mb);
                }
            }
            if (go != null)
            {
                GameObject.Descendants(go).ForEach(d => d.destroyed = true);
                if ((object)go.transformRef.parentRef != null)
                {
                    RemoveRef(go.transformRef.parentRef.children, go.transformRef);
                }
            }
            else if (obj is Component c && c.owner != null)
            {
                RemoveRef(c.owner.components, c);
            }
            else
            {
                CallMessage(obj, FindMethod(obj.GetType(), "OnDestroy", 0), null);
            }
            obj.destroyed = true;
        }

        // Messages

        internal sealed class Messages
        {
            static readonly ConcurrentDictionary<Type, Messages> cache = new ConcurrentDictionary<Type, Messages>();
            internal MethodInfo Awake, OnEnable, OnDisable, Start, Update, FixedUpdate, LateUpdate, OnDestroy, OnTriggerEnter, OnTriggerStay, OnTriggerExit;

            internal static Messages Of(Type t) => cache.GetOrAdd(t, type => new Messages
            {
                Awake = FindMethod(type, "Awake", 0),
                OnEnable = FindMethod(type, "OnEnable", 0),
                OnDisable = FindMethod(type, "OnDisable", 0),
                Start = FindMethod(type, "Start", 0),
                Update = FindMethod(type, "Update", 0),
                FixedUpdate = FindMethod(type, "FixedUpdate", 0),
                LateUpdate = FindMethod(type, "LateUpdate", 0),
                OnDestroy = FindMethod(type, "OnDestroy", 0),
                OnTriggerEnter = FindMethod(type, "OnTriggerEnter", 1),
                OnTriggerStay = FindMethod(type, "OnTriggerStay", 1),
                OnTriggerExit = FindMethod(type, "OnTriggerExit", 1),
            });
        }

        internal static bool IsCoreBase(Type t) => t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);

        static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> methodCache = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        // An instance method by name, most derived class first, private and inherited ones too; paramCount -1 takes zero or one parameter.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount = -1) => methodCache.GetOrAdd((type, name, paramCount), key =>
        {
            for (Type t = key.Item1; t != null && !IsCoreBase(t); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 ? n <= 1 : n == paramCount))
                    {
                        return m;
                    }
                }
            }
            return null;
        });

        // Calls a script method, logging what it throws; a returned IEnumerator runs as a coroutine.
        internal static bool CallMessage(Object target, MethodInfo m, object arg)
        {
            if (m == null)
            {
                return false;
            }
            try
            {
                object r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
                if (r is IEnumerator routine && target is MonoBehaviour mb)
                {
                    CoroutineRunner.Start(mb, routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return true;
        }

        internal static bool SendToObject(GameObject go, string method, object arg)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                any |= c is MonoBehaviour && !c.destroyed && CallMessage(c, FindMethod(c.GetType(), method), arg);
            }
            return any;
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0)
            {
                list.RemoveAt(i);
            }
        }

        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Continuations of `await` in scripts are queued here and run at the start of the next frame.
        sealed class FrameSyncContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
            internal void Clear() => queue.Clear();

            internal void Pump()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
                {
                    Guard(() => item.Item1(item.Item2));
                }
            }
        }
    }
}
