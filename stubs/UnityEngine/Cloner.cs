// Stand-in for the Unity engine's Instantiate (serialized-field cloning) (the Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Deep clone of a hierarchy as Unity's serializer does it: public and [SerializeField] fields of the game's
    // types (all fields of the engine stand-in's own data types), [Serializable] plain classes, arrays and
    // List<T> copied deeply; references into the cloned hierarchy remapped, outside references shared.
    // Other fields keep the values the parameterless constructor gives them.
    internal static class Cloner
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();
        static readonly HashSet<Type> s_Bookkeeping = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(ScriptableObject) };

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source is null)
            {
                var copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) Messages.InitAsset(so);
                return copy;
            }

            GameObject root;
            World.Suspend();
            try
            {
                root = CloneTree(source, map);
                foreach (var kv in new List<KeyValuePair<object, object>>(map))
                    if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
                root.name = source.name + "(Clone)";
                var rt = root.m_Transform;
                var st = source.m_Transform;
                if (parent is object && parent.m_Destroyed) parent = null;
                if (position.HasValue)
                {
                    if (parent is object) { rt.m_Parent = parent; parent.m_Children.Add(rt); }
                    rt.position = position.Value;
                    rt.rotation = rotation.Value;
                }
                else if (parent is object)
                {
                    rt.m_Parent = parent;
                    parent.m_Children.Add(rt);
                    if (worldStays) { rt.position = st.position; rt.rotation = st.rotation; }
                }
                else
                {
                    rt.m_LocalPosition = st.position;
                    rt.m_LocalRotation = st.rotation;
                }
            }
            finally { World.Resume(); }
            World.RefreshTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            if (src.m_Transform is RectTransform) go.AddComponent(typeof(RectTransform));
            var st = src.m_Transform;
            var t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var clone = (Component)Create(c.GetType());
                clone.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)clone).m_Enabled = b.m_Enabled;
                go.m_Components.Add(clone);
                World.Register(clone);
                map[c] = clone;
            }
            foreach (var child in st.m_Children)
            {
                var cg = CloneTree(child.m_GameObject, map);
                cg.m_Transform.m_Parent = t;
                t.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        static object Create(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (s_Fields.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t is object && t != typeof(object); t = t.BaseType)
            {
                if (s_Bookkeeping.Contains(t)) continue;
                bool engine = t.Assembly == s_Engine;
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || (f.IsInitOnly && !engine)) continue;
                    bool serialized = engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && IsSerializable(f.FieldType)) list.Add(f);
                }
            }
            return s_Fields[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (s_Serializable.TryGetValue(t, out bool ok)) return ok;
            s_Serializable[t] = false; // guards recursion
            if (t.IsArray) ok = t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) ok = IsElement(t.GetGenericArguments()[0]);
            else ok = IsElement(t);
            return s_Serializable[t] = ok;
        }

        static bool IsElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object) || t.IsPointer) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
            return t.Assembly == s_Engine || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in FieldsOf(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in the clone here, whether it holds a [Serializable]
                // plain class, an array or a List<T>. Unity's serializer keeps no null for such
                // fields, so in Unity the clone gets a default-constructed instance or an empty
                // array or list.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(decimal)) return value;
            if (depth > 10) return null;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t, list.Count);
                foreach (var item in list) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            if (!IsElement(t)) return t.IsValueType ? value : null;
            // a struct (already a boxed copy) or a [Serializable] plain class
            object target = t.IsValueType ? value : Create(t);
            CopyFields(value, target, map, depth + 1);
            return target;
        }
    }
}
