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
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static int frameId;
        static bool inFrame;
        static int deferDepth;
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> unstarted = new List<Component>();
        static readonly List<Component> updaters = new List<Component>();
        static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        static readonly FrameSyncContext syncContext = new FrameSyncContext();

        // Host-facing

        public static bool InFrame => inFrame;

        public static void Frame(float deltaTime = FrameTime)
        {
            EnsureContext();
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
                Time.inFixedTimeStep = true;
                RunStage(m => m.FixedUpdate);
                Time.inFixedTimeStep = false;
                Physics.Step(Time.deltaTime);
                RunStage(m => m.Update);
                CoroutineRunner.Resume(false);
                MonoBehaviour.RunInvokes();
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
                Time.inFixedTimeStep = false;
            }
        }

        public static void Frames(int count, float deltaTime = FrameTime)
        {
            for (int i = 0; i < count; i++)
            {
                Frame(deltaTime);
            }
        }

        public static void Deferred(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                EndDefer();
            }
        }

        public static void Reset()
        {
            EnsureContext();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.isAsset && go.transformRef.parentRef == null)
                {
                    DestroyNow(go);
                }
            }
            objects.RemoveAll(o => o.destroyed || !o.isAsset);
            deferred.Clear();
            deferDepth = 0;
            unstarted.Clear();
            updaters.Clear();
            pendingDestroys.Clear();
            CoroutineRunner.running.Clear();
            MonoBehaviour.invokes.Clear();
            Physics.ResetState();
            SceneManager.ResetState();
            Time.ResetState();
            Input.ResetState();
            Cursor.ResetState();
            Application.QuitRequested = false;
            syncContext.Clear();
        }

        static void EnsureContext()
        {
            if (SynchronizationContext.Current != syncContext)
            {
                SynchronizationContext.SetSynchronizationContext(syncContext);
            }
        }

        // Registration and activation

        internal static void RegisterObject(GameObject go)
        {
            objects.Add(go);
            if (deferDepth > 0)
            {
                deferred.Add(go);
            }
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
        }

        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.isAsset && (includeInactive || go.activeInHierarchy))
                {
                    yield return go;
                }
            }
        }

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
                    ActivateObject(go);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.owner;
            if (go.isAsset)
            {
                return;
            }
            if (deferDepth > 0)
            {
                if (!deferred.Contains(go))
                {
                    deferred.Add(go);
                }
                return;
            }
            ActivateComponents(go, new[] { c });
        }

        static void ActivateObject(GameObject go) => ActivateComponents(go, go.components.ToArray());

        static void ActivateComponents(GameObject go, Component[] comps)
        {
            if (go.destroyed || go.isAsset || !go.activeInHierarchy)
            {
                return;
            }
            if (deferDepth > 0)
            {
                if (!deferred.Contains(go))
                {
                    deferred.Add(go);
                }
                return;
            }
            foreach (Component c in comps)
            {
                if (c.awoken || c.destroyed)
                {
                    continue;
                }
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
                if (c.awoken && !c.destroyed && !c.enableNotified && c.EnabledSelf && go.activeInHierarchy)
                {
                    c.enableNotified = true;
                    CallMessage(c, Messages.Of(c.GetType()).OnEnable, null);
                }
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || go.isAsset)
            {
                return;
            }
            if (now)
            {
                foreach (GameObject d in ActiveSubtree(go))
                {
                    ActivateObject(d);
                }
            }
            else
            {
                foreach (GameObject d in ActiveSubtree(go))
                {
                    Deactivate(d);
                }
            }
        }

        static List<GameObject> ActiveSubtree(GameObject go)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g)
            {
                list.Add(g);
                foreach (Transform c in g.transformRef.children)
                {
                    if (c.gameObject.activeSelf)
                    {
                        Walk(c.gameObject);
                    }
                }
            }
            Walk(go);
            return list;
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.enableNotified && !c.destroyed)
                {
                    c.enableNotified = false;
                    CallMessage(c, Messages.Of(c.GetType()).OnDisable, null);
                }
                if (c is MonoBehaviour mb)
                {
                    CoroutineRunner.StopAll(mb);
                }
            }
        }

        internal static void EnabledChanged(Component c)
        {
            GameObject go = c.owner;
            if (go == null || c.destroyed || !c.awoken || go.isAsset || !go.activeInHierarchy)
            {
                return;
            }
            if (c.EnabledSelf && !c.enableNotified)
            {
                c.enableNotified = true;
                CallMessage(c, Messages.Of(c.GetType()).OnEnable, null);
            }
            else if (!c.EnabledSelf && c.enableNotified)
            {
                c.enableNotified = false;
                CallMessage(c, Messages.Of(c.GetType()).OnDisable, null);
            }
        }

        internal static Component SwapToRect(GameObject go)
        {
            Transform old = go.transformRef;
            var rt = new RectTransform { owner = go, localPos = old.localPos, localRot = old.localRot, localScl = old.localScl, parentRef = old.parentRef };
            if (old.parentRef != null)
            {
                int i = old.parentRef.children.IndexOf(old);
                old.parentRef.children[i] = rt;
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

        internal static void EnsureRequired(GameObject go, Type type)
        {
            bool ui = false;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                ui |= t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro" || t.Name == "Canvas";
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req == null)
                    {
                        continue;
                    }
                    if (req == typeof(RectTransform))
                    {
                        ui = true;
                    }
                    else if (!typeof(Transform).IsAssignableFrom(req) && !req.IsAbstract && go.GetComponent(req) == null)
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

        static void RunStarts()
        {
            for (int pass = 0; pass < 100 && unstarted.Count > 0; pass++)
            {
                bool any = false;
                foreach (Component c in unstarted.ToArray())
                {
                    if (c.destroyed)
                    {
                        unstarted.Remove(c);
                        continue;
                    }
                    if (c.started || !c.EnabledSelf || c.owner.isAsset || !c.owner.activeInHierarchy)
                    {
                        continue;
                    }
                    c.started = true;
                    any = true;
                    unstarted.Remove(c);
                    CallMessage(c, Messages.Of(c.GetType()).Start, null);
                }
                if (!any)
                {
                    break;
                }
            }
        }

        static void RunStage(Func<Messages, MethodInfo> pick)
        {
            foreach (Component c in updaters.ToArray())
            {
                if (c.destroyed || !c.started || !c.EnabledSelf || c.owner.isAsset || !c.owner.activeInHierarchy)
                {
                    continue;
                }
                MethodInfo m = pick(Messages.Of(c.GetType()));
                if (m != null)
                {
                    CallMessage(c, m, null);
                }
            }
        }

        // Destroy

        internal static void QueueDestroy(Object obj, float t)
        {
            pendingDestroys.Add((obj, Time.time + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = pendingDestroys.Where(p => p.due <= Time.time || p.obj.destroyed).ToList();
                if (due.Count == 0)
                {
                    return;
                }
                pendingDestroys.RemoveAll(p => due.Contains(p));
                foreach (var p in due)
                {
                    DestroyNow(p.obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (!go.isAsset && go.activeInHierarchy)
                {
                    foreach (GameObject d in ActiveSubtree(go))
                    {
                        Deactivate(d);
                    }
                }
                foreach (GameObject d in GameObject.Descendants(go).ToList())
                {
                    foreach (Component c in d.components.ToArray())
                    {
                        if (c.awoken && !c.destroyed)
                        {
                            CallMessage(c, Messages.Of(c.GetType()).OnDestroy, null);
                        }
                        c.destroyed = true;
                        if (c is MonoBehaviour mb)
                        {
                            CoroutineRunner.StopAll(mb);
                        }
                    }
                    d.destroyed = true;
                }
                go.transformRef.parentRef?.children.Remove(go.transformRef);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                if (comp.enableNotified)
                {
                    comp.enableNotified = false;
                    CallMessage(comp, Messages.Of(comp.GetType()).OnDisable, null);
                }
                if (comp.awoken)
                {
                    CallMessage(comp, Messages.Of(comp.GetType()).OnDestroy, null);
                }
                comp.destroyed = true;
                comp.owner?.components.Remove(comp);
                if (comp is MonoBehaviour mb)
                {
                    CoroutineRunner.StopAll(mb);
                }
            }
            else
            {
                CallMessage(obj, Messages.Of(obj.GetType()).OnDestroy, null);
                obj.destroyed = true;
            }
        }

        // Messages

        internal sealed class Messages
        {
            static readonly ConcurrentDictionary<Type, Messages> cache = new ConcurrentDictionary<Type, Messages>();
            internal MethodInfo Awake, OnEnable, OnDisable, Start, Update, FixedUpdate, LateUpdate, OnDestroy;
            internal MethodInfo OnTriggerEnter, OnTriggerStay, OnTriggerExit, OnControllerColliderHit;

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
                OnControllerColliderHit = FindMethod(type, "OnControllerColliderHit", 1),
            });
        }

        static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> methodCache = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        // Finds an instance method by name on the most derived class first (private and inherited ones too).
        // paramCount -1 accepts zero or one parameter.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount = -1)
        {
            return methodCache.GetOrAdd((type, name, paramCount), key =>
            {
                for (Type t = key.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                    && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name == key.Item2 && !m.IsGenericMethodDefinition && (key.Item3 < 0 ? n <= 1 : n == key.Item3))
                        {
                            return m;
                        }
                    }
                }
                return null;
            });
        }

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
                    CoroutineRunner.Start(mb, routine, m.Name);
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
                if (!c.destroyed && c is MonoBehaviour)
                {
                    any |= CallMessage(c, FindMethod(c.GetType(), method), arg);
                }
            }
            return any;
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

        sealed class FrameSyncContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;

            internal void Pump()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
                {
                    Guard(() => item.Item1(item.Item2));
                }
            }

            internal void Clear() => queue.Clear();
        }
    }
}
