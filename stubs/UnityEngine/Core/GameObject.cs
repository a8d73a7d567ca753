// Stand-in for the Unity engine's GameObject (UnityEngine): components, active state, tags, layers, scene, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal SceneData sceneData;
        internal bool isAsset;
        bool active = true;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Array.Empty<Type>())
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneData = SceneManager.SceneForNewObject();
            bool rect = components != null && components.Contains(typeof(RectTransform));
            Engine.RegisterObject(this);
            transformRef = rect ? new RectTransform() : new Transform();
            Engine.Attach(this, transformRef);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (!typeof(Transform).IsAssignableFrom(t))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        public Transform transform => transformRef;

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformRef; t != null; t = t.parentRef)
                {
                    if (!t.gameObject.active)
                    {
                        return false;
                    }
                }
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            Engine.HierarchyActiveChanged(this, was);
        }

        internal void SetActiveRaw(bool value) => active = value;

        public string tag
        {
            get => tagValue;
            set => tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => tagValue == tag;

        public int layer { get; set; }

        public bool isStatic { get; set; }

        public Scene scene => new Scene(transformRef.root.gameObject.sceneData);

        // Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transformRef is RectTransform))
                {
                    return Engine.SwapToRect(this);
                }
                Debug.LogError("Can't add component '" + componentType.Name + "' because one of its kind already exists");
                return null;
            }
            if (componentType.IsAbstract)
            {
                Debug.LogError("Cannot add component of abstract type " + componentType.Name);
                return null;
            }
            Engine.EnsureRequired(this, componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }

        public T[] GetComponents<T>() => Collect<T>(typeof(T), false, false, true).ToArray();

        public Component[] GetComponents(Type type) => Collect<Component>(type, false, false, true).ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => Collect<T>(typeof(T), true, false, includeInactive).FirstOrDefault();

        public Component GetComponentInChildren(Type type, bool includeInactive = false) => Collect<Component>(type, true, false, includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(typeof(T), true, false, includeInactive).ToArray();

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect<Component>(type, true, false, includeInactive).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => Collect<T>(typeof(T), false, true, includeInactive).FirstOrDefault();

        public Component GetComponentInParent(Type type, bool includeInactive = false) => Collect<Component>(type, false, true, includeInactive).FirstOrDefault();

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive) => Collect<T>(typeof(T), false, true, includeInactive).ToArray();

        IEnumerable<T> Collect<T>(Type type, bool children, bool parents, bool includeInactive)
        {
            IEnumerable<GameObject> objs = new[] { this };
            if (children)
            {
                objs = Descendants(this);
            }
            else if (parents)
            {
                objs = Ancestors();
            }
            foreach (GameObject go in objs)
            {
                if ((children || parents) && !includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return (T)(object)c;
                    }
                }
            }
        }

        internal static IEnumerable<GameObject> Descendants(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transformRef.children.ToArray())
            {
                foreach (GameObject d in Descendants(child.gameObject))
                {
                    yield return d;
                }
            }
        }

        IEnumerable<GameObject> Ancestors()
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                yield return t.gameObject;
            }
        }

        // Messages

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendToObject(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (GameObject go in Descendants(this).Where(g => g.activeInHierarchy).ToList())
            {
                any |= Engine.SendToObject(go, methodName, parameter);
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        // Find

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.LiveObjects(false))
            {
                if (go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transformRef;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parentRef;
                    if (t == null || t.name != parts[i])
                    {
                        break;
                    }
                }
                if (i < 0 && (!rooted || t.parentRef == null))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.LiveObjects(false).FirstOrDefault(g => g.tagValue == tag);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.LiveObjects(false).Where(g => g.tagValue == tag).ToArray();
    }
}
