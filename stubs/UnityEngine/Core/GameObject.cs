// Stand-in for the Unity engine's GameObject (UnityEngine): components, active state, tags, layers, scene, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Models a GameObject as a list of components over a Transform tree. activeInHierarchy walks
    /// the parent chain, and SetActive hands the change to Engine for OnEnable/OnDisable. Component
    /// lookups search the object, its descendants depth first, or its ancestors, and skip destroyed
    /// components.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal SceneData sceneData;
        internal bool isAsset;
        bool active = true;
        string tagValue = "Untagged";

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            sceneData = SceneManager.SceneForNewObject();
            Engine.RegisterObject(this);
            transformRef = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Engine.Attach(this, transformRef);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(t);
            }
        }

        public Transform transform => transformRef;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        /// <summary>
        /// Any int is kept here, unlike Unity, which logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool CompareTag(string tag) => tagValue == tag;

        public string tag
        {
            get => tagValue;
            set => tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformRef; (object)t != null; t = t.parentRef)
                {
                    if (!t.owner.active)
                    {
                        return false;
                    }
                }
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (active != value && !destroyed)
            {
                bool was = activeInHierarchy;
                active = value;
                Engine.HierarchyActiveChanged(this, was);
            }
        }

        internal void SetActiveRaw(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return componentType == typeof(RectTransform) ? Engine.SwapToRect(this) : null;
            }
            Engine.EnsureRequired(this, componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => Collect<T>(new[] { this }, false).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => Collect<T>(Descendants(this), !includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(Descendants(this), !includeInactive).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) => Collect<T>(Ancestors(), !includeInactive).FirstOrDefault();

        IEnumerable<T> Collect<T>(IEnumerable<GameObject> objs, bool activeOnly)
        {
            foreach (GameObject go in objs)
            {
                if (activeOnly && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && c is T t)
                    {
                        yield return t;
                    }
                }
            }
        }

        // The object and everything under it, depth first.
        internal static List<GameObject> Descendants(GameObject go, List<GameObject> list = null)
        {
            list ??= new List<GameObject>();
            list.Add(go);
            foreach (Transform c in go.transformRef.children.ToArray())
            {
                Descendants(c.owner, list);
            }
            return list;
        }

        List<GameObject> Ancestors()
        {
            var list = new List<GameObject>();
            for (Transform t = transformRef; (object)t != null; t = t.parentRef)
            {
                list.Add(t.owner);
            }
            return list;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Engine.SendToObject(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.LiveObjects(false).FirstOrDefault(g => g.tagValue == tag);
    }
}
