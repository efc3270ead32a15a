// Stand-in for UnityEngine's coroutines, yield instructions and Invoke scheduling (the Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Coroutines.Wait wait;
        internal double until;
        internal int yieldFrame;
        internal Coroutine waitFor;
        internal Coroutine() { }
    }

    // Waits in scaled time; a cached instance waits its full time again each time it is yielded.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>
    /// In Unity this class derives from CustomYieldInstruction and has keepWaiting and Reset. Here
    /// it is a plain YieldInstruction, which Coroutines.Advance recognises by its type and times
    /// against Time.s_Realtime.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    internal static class Coroutines
    {
        internal enum Wait { NextFrame, Scaled, Realtime, EndOfFrame, Other }
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { c.done = true; Debug.LogException(e, c.owner); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                c.yieldFrame = Time.frameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w: c.wait = Wait.Scaled; c.until = Time.time + (double)w.m_Seconds; return;
                    case WaitForSecondsRealtime r: c.wait = Wait.Realtime; c.until = Time.s_Realtime + r.waitTime; return;
                    case WaitForEndOfFrame _: c.wait = Wait.EndOfFrame; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    case Coroutine other:
                        if (other.done) continue;
                        c.wait = Wait.Other; c.waitFor = other; return;
                    default: c.wait = Wait.NextFrame; return;
                }
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait == Wait.EndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.yieldFrame) return false;
            switch (c.wait)
            {
                case Wait.Scaled: return Time.s_Time >= c.until;
                case Wait.Realtime: return Time.s_Realtime >= c.until;
                case Wait.Other: return c.waitFor.done;
                default: return true;
            }
        }

        internal static void Run(bool endOfFrame)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner.m_Destroyed) { c.done = true; continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine coroutine, IEnumerator routine)
        {
            foreach (var c in running)
                if (c.owner == owner && (ReferenceEquals(c, coroutine) || (routine != null && ReferenceEquals(c.routine, routine)))) c.done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        internal static void Clear() { foreach (var c in running) c.done = true; running.Clear(); }
    }

    // MonoBehaviour.Invoke / InvokeRepeating: due in scaled time; they keep running while the object is inactive.
    internal static class Invokes
    {
        sealed class Entry { public MonoBehaviour target; public string name; public double due; public float repeat; public long seq; public bool cancelled; }
        static readonly List<Entry> entries = new List<Entry>();
        static long seq;

        internal static void Add(MonoBehaviour target, string name, float time, float repeat)
        {
            if (Messages.FindMethod(target.GetType(), name) is null)
            {
                Debug.LogError($"Trying to Invoke method: {target.GetType().Name}.{name} couldn't be called.");
                return;
            }
            entries.Add(new Entry { target = target, name = name, due = Time.time + (double)Math.Max(0f, time), repeat = repeat, seq = seq++ });
        }

        internal static void Cancel(MonoBehaviour target, string name)
        {
            foreach (var e in entries)
                if (ReferenceEquals(e.target, target) && (name == null || e.name == name)) e.cancelled = true;
            entries.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour target, string name)
            => entries.Exists(e => !e.cancelled && ReferenceEquals(e.target, target) && (name == null || e.name == name));

        internal static void Run()
        {
            var due = entries.FindAll(e => e.due <= Time.s_Time);
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
            foreach (var e in due)
            {
                if (e.cancelled) continue;
                if (e.target.m_Destroyed) { e.cancelled = true; continue; }
                if (e.repeat > 0f) e.due += e.repeat; else e.cancelled = true;
                Messages.Invoke(e.target, Messages.FindMethod(e.target.GetType(), e.name), null);
            }
            entries.RemoveAll(e => e.cancelled);
        }

        internal static void Clear() { entries.Clear(); }
    }
}
