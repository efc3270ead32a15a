// Stand-in for Steamworks.NET's SteamAPI and CallResult<T> (no Steam client here): an in-memory Steam client, off unless a test turns it on; call results arrive on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal sealed class Board { public ulong Handle; public string Name; public readonly List<(CSteamID User, int Score, long Seq)> Entries = new(); }

        internal static CSteamID User;
        internal static string Persona = "";
        internal static readonly Dictionary<ulong, string> Personas = new();
        internal static readonly Dictionary<string, bool> Achievements = new();
        internal static readonly Dictionary<string, int> Stats = new();
        internal static readonly Dictionary<string, Board> Boards = new();
        internal static readonly Dictionary<ulong, LeaderboardEntry_t[]> Downloads = new();
        private static readonly Dictionary<ulong, (object Result, int Frame)> s_Results = new();
        private static readonly List<CallResult> s_Waiting = new();
        private static ulong s_NextHandle;   // never reset, so a handle of an earlier run never matches
        private static long s_Seq;
        private static ulong s_NextFakeUser = 76561190000100001;

        internal static bool On => SteamManager.Initialized;

        // Only tests call this: a fresh signed-in user, no achievements, stats or leaderboards.
        public static void TurnOnForTest(string personaName = "Player", ulong steamId = 76561190000000001)
        {
            TurnOff();
            User = new CSteamID(steamId);
            Persona = personaName ?? "";
            Personas[steamId] = Persona;
            SteamManager.Initialized = true;
            UnityEngine.Host.FrameCallbacks += RunCallbacks;
        }

        public static void TurnOff()
        {
            UnityEngine.Host.FrameCallbacks -= RunCallbacks;
            SteamManager.Initialized = false;
            User = default; Persona = "";
            Personas.Clear(); Achievements.Clear(); Stats.Clear(); Boards.Clear(); Downloads.Clear();
            s_Results.Clear(); s_Waiting.Clear();
        }

        // Another user's score on a leaderboard (the board is created if needed). Users are told apart by persona name.
        public static CSteamID AddLeaderboardEntryForTest(string board, string persona, int score)
        {
            if (!On) throw new InvalidOperationException("Call SteamAPI.TurnOnForTest first.");
            var id = Personas.FirstOrDefault(p => p.Value == persona && p.Key != User.m_SteamID).Key;
            if (id == 0) Personas[id = s_NextFakeUser++] = persona;
            SetScore(GetBoard(board), new CSteamID(id), score);
            return new CSteamID(id);
        }

        // The board as Steam holds it now: (global rank, persona name, score), best first.
        public static IReadOnlyList<(int Rank, string Persona, int Score)> LeaderboardForTest(string board) =>
            Boards.TryGetValue(board, out var b) ? b.Entries.Select((e, i) => (i + 1, Personas[e.User.m_SteamID], e.Score)).ToList() : new List<(int, string, int)>();

        // Delivers, in call order, the results of calls made on an earlier frame (Time.frameCount), never in the frame of
        // the call. Calls made between two Host.Step calls belong to the frame that just ended.
        public static void RunCallbacks()
        {
            int now = UnityEngine.Time.frameCount;
            var due = s_Waiting.Where(c => s_Results.TryGetValue(c.Handle, out var r) && r.Frame != now).OrderBy(c => c.Handle).ToList();
            foreach (var c in due)
            {
                s_Waiting.Remove(c);
                var result = s_Results[c.Handle].Result;
                s_Results.Remove(c.Handle);
                try { c.Dispatch(result); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }   // as Steamworks.NET's dispatcher: logged, the frame goes on
            }
        }

        internal static SteamAPICall_t Post(object result)
        {
            ulong h = NewHandle();
            s_Results[h] = (result, UnityEngine.Time.frameCount);
            return new SteamAPICall_t(h);
        }

        internal static ulong NewHandle() => ++s_NextHandle;

        internal static void Wait(CallResult c) { s_Waiting.Remove(c); if (c.Handle != 0) s_Waiting.Add(c); }
        internal static void Unwait(CallResult c) => s_Waiting.Remove(c);

        internal static Board GetBoard(string name)
        {
            if (!Boards.TryGetValue(name, out var b)) Boards[name] = b = new Board { Handle = NewHandle(), Name = name };
            return b;
        }

        internal static Board BoardOf(SteamLeaderboard_t h) => Boards.Values.FirstOrDefault(b => b.Handle == h.m_SteamLeaderboard);

        internal static int RankOf(Board b, CSteamID user) => b.Entries.FindIndex(e => e.User == user) + 1;

        // Sorted best first (descending); equal scores keep the order in which they were reached.
        internal static void SetScore(Board b, CSteamID user, int score)
        {
            b.Entries.RemoveAll(e => e.User == user);
            b.Entries.Add((user, score, ++s_Seq));
            b.Entries.Sort((x, y) => x.Score != y.Score ? y.Score.CompareTo(x.Score) : x.Seq.CompareTo(y.Seq));
        }
    }

    public abstract class CallResult
    {
        internal ulong Handle;
        internal abstract void Dispatch(object result);
    }

    public sealed class CallResult<T> : CallResult, IDisposable
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_Func;

        public CallResult(APIDispatchDelegate func = null) { m_Func = func; }

        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T>(func);

        // An invalid handle (Steam off) is never answered, as with Steamworks.NET.
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) m_Func = func;
            if (m_Func == null) throw new Exception("CallResult function was null, you must either set it in the CallResult Constructor or via Set()");
            Handle = hAPICall.m_SteamAPICall;
            SteamAPI.Wait(this);
        }

        public bool IsActive() => Handle != 0;
        public void Cancel() { SteamAPI.Unwait(this); Handle = 0; }
        public void Dispose() => Cancel();

        internal override void Dispatch(object result)
        {
            Handle = 0;
            if (result is T t) m_Func(t, false); else m_Func(default, true);
        }
    }
}
