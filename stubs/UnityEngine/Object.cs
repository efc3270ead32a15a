// Stand-in for UnityEngine's Object (the Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A destroyed Object compares equal to null (== / != / implicit bool / Equals), as in Unity.
    public class Object
    {
        /// <summary>
        /// Gives each object an increasing instance ID and a destroyed flag that the equality
        /// operators and bool conversion treat as null; destruction, cloning and finding are passed
        /// on to World and Cloner.
        /// </summary>
        static int s_LastId;
        readonly int m_InstanceID = ++s_LastId;
        internal bool m_Destroyed;
        string m_Name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) { m_Name = value; }

        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && m_Destroyed;
        }

        static bool IsNull(Object o) => o is null || o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override string ToString() => m_Destroyed ? "null" : $"{name} ({GetType().FullName})";

        // ---- destruction ----
        public static void Destroy(Object obj) => World.QueueDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => World.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => World.DestroyNow(obj);
        /// <summary>
        /// The allowDestroyingAssets flag is ignored here, whereas Unity refuses to destroy an
        /// asset with DestroyImmediate unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => World.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // ---- instantiation ----
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, position, rotation);

        // ---- finding (live scene objects only, never assets or prefabs) ----
        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (var o in World.FindAll(typeof(T), includeInactive)) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (var o in World.FindAll(typeof(T), includeInactive)) list.Add((T)o);
            return list.ToArray();
        }
        public static Object FindObjectOfType(Type type) { foreach (var o in World.FindAll(type, false)) return o; return null; }
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(World.FindAll(type, false)).ToArray();
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>(false);
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>(false);
    }
}
