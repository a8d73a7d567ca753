// Stand-in for the Unity engine's object cloning (UnityEngine): Instantiate's deep copy with reference remapping, and the serialized-field rules it shares with JsonUtility.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class SerializedFields
    {
        static readonly ConcurrentDictionary<Type, FieldInfo[]> cache = new ConcurrentDictionary<Type, FieldInfo[]>();

        // Unity's rules: public fields not [NonSerialized], or [SerializeField] ones; no static or readonly; base classes first.
        internal static FieldInfo[] Of(Type type) => cache.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (Type c = t; c != null && !Engine.IsCoreBase(c); c = c.BaseType)
            {
                chain.Insert(0, c);
            }
            return chain.SelectMany(c => c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                .Where(f => IsSerializable(f.FieldType))
                .ToArray();
        });

        internal static bool IsSerializable(Type t, bool inner = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (!inner && (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))))
            {
                return t.IsArray ? t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), true) : IsSerializable(t.GetGenericArguments()[0], true);
            }
            if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return (t.Attributes & TypeAttributes.Serializable) != 0 || (t.IsValueType && (t.Namespace ?? "").StartsWith("UnityEngine"));
        }

        internal static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }
    }

    static class Cloner
    {
        // Clones the whole hierarchy of a GameObject (or of a Component's object), or copies any other Object's serialized fields.
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)SerializedFields.Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Engine.BeginDefer();
            try
            {
                Transform t = CloneTree(src, map, null).transform;
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
                t.owner.name = src.name + "(Clone)";
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (pos.HasValue || (parent != null && worldStays))
                {
                    t.position = pos ?? src.transform.position;
                    t.rotation = rot ?? src.transform.rotation;
                }
                return (Object)map[original];
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, Transform parent)
        {
            var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.SetActiveRaw(src.activeSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            Transform st = src.transform, dt = go.transform;
            map[src] = go;
            map[st] = dt;
            dt.localPos = st.localPos;
            dt.localRot = st.localRot;
            dt.localScl = st.localScl;
            (dt as RectTransform)?.CopyRectFrom((RectTransform)st);
            if (parent != null)
            {
                dt.parentRef = parent;
                parent.children.Add(dt);
            }
            foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var nc = (Component)SerializedFields.Create(c.GetType());
                Engine.Attach(go, nc);
                if (c is Behaviour b)
                {
                    ((Behaviour)nc).enabled = b.enabled;
                }
                map[c] = nc;
                Engine.ComponentAdded(nc);
            }
            foreach (Transform child in st.children)
            {
                CloneTree(child.owner, map, dt);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Of(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        // References into the cloned hierarchy point at the clones; lists, arrays and plain [Serializable] values are copied.
        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            Type t = v?.GetType();
            if (v == null || t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine"))
            {
                return v;
            }
            if (v is Object uo)
            {
                return map.TryGetValue(uo, out object m) ? m : uo;
            }
            if (depth > 10)
            {
                return null;
            }
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (!SerializedFields.IsSerializable(t, true))
            {
                return v;
            }
            object n = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : SerializedFields.Create(t);
            // For a struct, every instance field is copied here, including private and
            // non-serialized ones, and a field of a non-serializable reference type keeps the
            // original's reference. The engine copies only a value's serialized fields.
            var fields = t.IsValueType ? t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : SerializedFields.Of(t);
            foreach (FieldInfo f in fields)
            {
                f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
            }
            return n;
        }
    }
}
