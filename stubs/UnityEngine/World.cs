// Stand-in for the Unity engine's object registry and script lifecycle (the Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Every GameObject and registered component; Awake/OnEnable/OnDisable/OnDestroy; deferred destruction.
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        static int suspend; // > 0 while a scene is being built or a hierarchy cloned: Awake/OnEnable wait

        internal static void Register(GameObject go) => objects.Add(go);
        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else if (c is Collider2D col) colliders.Add(col);
            else if (c is Camera cam) cameras.Add(cam);
        }

        // Runs build with Awake/OnEnable deferred, then wakes every object in creation order (as a scene load does).
        internal static void Build(Action build)
        {
            suspend++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { suspend--; }
            if (suspend == 0)
                foreach (var go in objects.ToArray())
                    if (!go.m_Destroyed) foreach (var c in go.m_Components.ToArray()) Refresh(c);
        }
        internal static void Suspend() => suspend++;
        internal static void Resume() => suspend--;

        // Brings one component's Awake / OnEnable / OnDisable state in line with its object's and its own state.
        internal static void Refresh(Component c)
        {
            var go = c.m_GameObject;
            if (c.m_Destroyed || go is null) return;
            bool goActive = go.activeInHierarchy;
            var mb = c as MonoBehaviour;
            if (mb is object && !goActive) Coroutines.StopAll(mb);
            if (suspend > 0 && !c.m_Dying && !go.m_Dying) return;
            if (mb is object && !mb.m_Awoken && goActive)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, mb.Table.Awake);
                if (c.m_Destroyed) return;
                goActive = go.activeInHierarchy;
            }
            bool live = goActive && !c.m_Dying && (!(c is Behaviour b) || b.m_Enabled);
            if (live == c.m_Live) return;
            c.m_Live = live;
            if (live)
            {
                c.EngineEnable();
                if (mb is object) Messages.Call(mb, mb.Table.OnEnable);
            }
            else
            {
                if (mb is object) Messages.Call(mb, mb.Table.OnDisable);
                c.EngineDisable();
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) Refresh(c);
            foreach (var child in go.m_Transform.m_Children.ToArray()) RefreshTree(child.m_GameObject);
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj is null || obj.m_Destroyed) return;
            pendingDestroy.Add((obj, t > 0f ? Time.s_Time + t : double.NegativeInfinity));
        }

        internal static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = new List<Object>();
                for (int i = 0; i < pendingDestroy.Count; i++)
                    if (pendingDestroy[i].due <= Time.s_Time) { due.Add(pendingDestroy[i].obj); pendingDestroy.RemoveAt(i--); }
                if (due.Count == 0) return;
                foreach (var o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform _: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c: DestroyComponent(c); break;
                // Any other object, such as a ScriptableObject, is only marked destroyed here and
                // gets no message, unlike Unity, which sends a ScriptableObject OnDisable and
                // OnDestroy when it is destroyed.
                default: obj.m_Destroyed = true; break;
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.m_Transform.m_Children) Collect(child.m_GameObject, all);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed || go.m_Dying) return;
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all) g.m_Dying = true;
            RefreshTree(go);
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, mb.Table.OnDestroy);
            var t = go.m_Transform;
            t.m_Parent?.m_Children.Remove(t);
            t.m_Parent = null;
            foreach (var g in all)
            {
                foreach (var c in g.m_Components) Forget(c);
                g.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Dying) return;
            c.m_Dying = true;
            Refresh(c);
            if (c is MonoBehaviour mb && mb.m_Awoken) Messages.Call(mb, mb.Table.OnDestroy);
            c.m_GameObject?.m_Components.Remove(c);
            Forget(c);
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            c.m_Live = false;
            if (c is MonoBehaviour mb) { Invokes.Cancel(mb, null); Coroutines.StopAll(mb); }
        }

        // ---- queries ----
        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive)
        {
            int n = objects.Count;
            for (int i = 0; i < n && i < objects.Count; i++)
            {
                var go = objects[i];
                if (go.m_Destroyed || go.m_Dying) continue;
                if (includeInactive ? go.IsPrefabPart : !go.activeInHierarchy) continue;
                yield return go;
            }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var go in LiveObjects(includeInactive))
            {
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void Compact()
        {
            objects.RemoveAll(o => o.m_Destroyed);
            behaviours.RemoveAll(o => o.m_Destroyed);
            colliders.RemoveAll(o => o.m_Destroyed);
            cameras.RemoveAll(o => o.m_Destroyed);
        }

        // Host.Reset: every scene object is gone, no messages. Prefab assets stay, as assets do.
        internal static void Clear()
        {
            // A scene unload in Unity sends its scripts OnDisable and OnDestroy; this reset sends
            // neither, and it also drops every delayed destroy still queued.
            foreach (var go in objects)
            {
                if (go.IsPrefabPart) continue;
                foreach (var c in go.m_Components) { c.m_Destroyed = true; c.m_Live = false; }
                go.m_Destroyed = true;
            }
            objects.RemoveAll(o => o.m_Destroyed); behaviours.RemoveAll(o => o.m_Destroyed); colliders.RemoveAll(o => o.m_Destroyed);
            cameras.RemoveAll(o => o.m_Destroyed); pendingDestroy.Clear();
            suspend = 0;
        }
    }

    // Finds and calls script messages by name (most derived declaration, any visibility), caching per type.
    internal static class Messages
    {
        internal sealed class Msg
        {
            public MethodInfo Method;
            public bool TakesArg;
        }

        internal sealed class Table
        {
            public Msg Awake, OnEnable, Start, Update, FixedUpdate, OnDisable, OnDestroy;
            public Msg TriggerEnter, TriggerExit, MouseEnter, MouseOver, MouseExit, MouseDown, MouseUp, MouseUpAsButton, Focus;
        }

        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<Type, Table> tables = new Dictionary<Type, Table>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static Table For(Type t)
        {
            if (tables.TryGetValue(t, out var table)) return table;
            table = new Table
            {
                Awake = Find(t, "Awake", null), OnEnable = Find(t, "OnEnable", null), Start = Find(t, "Start", null),
                Update = Find(t, "Update", null), FixedUpdate = Find(t, "FixedUpdate", null),
                OnDisable = Find(t, "OnDisable", null), OnDestroy = Find(t, "OnDestroy", null),
                TriggerEnter = Find(t, "OnTriggerEnter2D", typeof(Collider2D)), TriggerExit = Find(t, "OnTriggerExit2D", typeof(Collider2D)),
                MouseEnter = Find(t, "OnMouseEnter", null), MouseOver = Find(t, "OnMouseOver", null), MouseExit = Find(t, "OnMouseExit", null),
                MouseDown = Find(t, "OnMouseDown", null), MouseUp = Find(t, "OnMouseUp", null), MouseUpAsButton = Find(t, "OnMouseUpAsButton", null),
                Focus = Find(t, "OnApplicationFocus", typeof(bool)),
            };
            tables[t] = table;
            return table;
        }

        // The first declaration met walking from the most derived type down (a derived one hides the base one).
        static Msg Find(Type type, string name, Type arg)
        {
            for (var t = type; t is object && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) return new Msg { Method = m };
                    if (ps.Length == 1 && arg is object && ps[0].ParameterType.IsAssignableFrom(arg)) return new Msg { Method = m, TakesArg = true };
                }
            }
            return null;
        }

        // A parameterless method of any visibility on the type or its bases (Invoke, StartCoroutine(string)).
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t is object && found is null; t = t.BaseType)
                foreach (var m in t.GetMethods(Declared))
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) { found = m; break; }
            methods[(type, name)] = found;
            return found;
        }

        // Calls a message; an exception is logged (as Unity does) and the frame goes on.
        internal static void Call(Object target, Msg msg, object arg = null)
        {
            if (msg is null) return;
            Invoke(target, msg.Method, msg.TakesArg ? new[] { arg } : null);
        }

        internal static void Invoke(Object target, MethodInfo method, object[] args)
        {
            try
            {
                var result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Any message or invoked method that returns an IEnumerator is started as a
                // coroutine here, Update included, unlike Unity, which will not run Update as a
                // coroutine.
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
        }

        internal static void InitAsset(ScriptableObject so)
        {
            var table = For(so.GetType());
            Call(so, table.Awake);
            Call(so, table.OnEnable);
        }
    }
}
