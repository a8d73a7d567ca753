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

        static bool IsCoreBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(ValueType);

        // Fields per Unity's rules: public ones not marked [NonSerialized], or [SerializeField]; no static, const or readonly.
        internal static FieldInfo[] Of(Type type) => cache.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (Type c = t; c != null && !IsCoreBase(c); c = c.BaseType)
            {
                chain.Insert(0, c);
            }
            var list = new List<FieldInfo>();
            foreach (Type c in chain)
            {
                foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference));
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || marked))
                    {
                        continue;
                    }
                    if (IsSerializable(f.FieldType) || (marked && typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    {
                        list.Add(f);
                    }
                }
            }
            return list.ToArray();
        });

        internal static bool IsSerializable(Type t, int depth = 0)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (depth == 0 && t.IsArray && t.GetArrayRank() == 1)
            {
                return IsSerializable(t.GetElementType(), 1);
            }
            if (depth == 0 && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0], 1);
            }
            if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t))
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
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original))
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
                GameObject root = CloneTree(src, map, null);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map, 0);
                    }
                }
                root.name = src.name + "(Clone)";
                Transform t = root.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (pos.HasValue)
                {
                    t.position = pos.Value;
                    t.rotation = rot.Value;
                }
                else if (parent != null && worldStays)
                {
                    t.position = src.transform.position;
                    t.rotation = src.transform.rotation;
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
            go.hideFlags = src.hideFlags;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform st = src.transform, dt = go.transform;
            dt.localPos = st.localPos;
            dt.localRot = st.localRot;
            dt.localScl = st.localScl;
            if (st is RectTransform srt)
            {
                ((RectTransform)dt).CopyRectFrom(srt);
            }
            if (parent != null)
            {
                dt.parentRef = parent;
                parent.children.Add(dt);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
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
                CloneTree(child.gameObject, map, dt);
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

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object uo)
            {
                return map.TryGetValue(uo, out object m) ? m : uo;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string)
            {
                return v;
            }
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    Delegate p = part;
                    if (part.Target != null && map.TryGetValue(part.Target, out object target))
                    {
                        p = Delegate.CreateDelegate(part.GetType(), target, part.Method, false) ?? part;
                    }
                    result = Delegate.Combine(result, p);
                }
                return result;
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
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (!SerializedFields.IsSerializable(t, 1))
            {
                return v;
            }
            object n = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : SerializedFields.Create(t);
            if (t.IsValueType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                }
                return n;
            }
            CopyFields(v, n, map, depth + 1);
            return n;
        }
    }
}
