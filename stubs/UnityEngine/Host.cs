// Stand-in for the Unity player's frame loop and settings: the host's hooks into the engine stand-in (the Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> ErrorLog = new List<string>();
        public static int ExceptionCount => Exceptions.Count;
        public static bool QuitRequested { get; internal set; }
        public static event Action FrameCallbacks;

        public static string PersistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
        public static string ProductName { get; set; } = "Game";
        public static string Version { get; set; } = "1.0";

        // ---- scenes, prefabs, assets ----
        public static void RegisterScene(string name, Action builder) => SceneManager.Register(name, builder);

        // Runs build with Awake/OnEnable deferred until it returns, as a scene load does (fields can be set first).
        public static void Build(Action build) => World.Build(build);

        // A prefab asset: never part of the scene (no messages, not found, not destroyed by loads); clones are live.
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        public static void RegisterResources(string path, params Object[] assets)
        {
            string key = (path ?? "").Trim('/');
            if (!Resources.s_Registry.TryGetValue(key, out var list)) Resources.s_Registry[key] = list = new List<Object>();
            list.AddRange(assets);
        }

        // ---- input and screen ----
        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);
        public static void SetMouseButton(int button, bool down) => Input.Set(KeyCode.Mouse0 + button, down);
        public static Vector3 MousePosition { get => Input.s_MousePosition; set => Input.s_MousePosition = value; }
        public static void SetScreen(int width, int height) { Screen.s_Width = width; Screen.s_Height = height; }
        public static void Seed(int seed) => Random.InitState(seed);

        // Sends OnApplicationFocus(hasFocus) to every script on an active object.
        public static void SetFocus(bool hasFocus)
        {
            Application.isFocused = hasFocus;
            foreach (var b in World.behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Awoken && b.m_GameObject.activeInHierarchy) Messages.Call(b, b.Table.Focus, hasFocus);
        }

        // ---- frame loop ----
        public static void Step(float deltaTime = 1f / 60f)
        {
            SceneManager.ProcessPending();

            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = deltaTime;
            Time.s_UnscaledTime += deltaTime;
            Time.s_Realtime += deltaTime;
            Time.s_DeltaTime = deltaTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            RunStarts();

            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-7)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    RunBehaviours(t => t.FixedUpdate);
                    Physics2D.Simulate();
                }
                finally { Time.s_InFixedStep = false; }
            }

            Physics2D.MouseEvents();
            RunBehaviours(t => t.Update);
            Invokes.Run();
            Coroutines.Run(false);
            try { FrameCallbacks?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            Coroutines.Run(true);
            World.ProcessDestroys();
            Input.EndFrame();
            World.Compact();
        }

        // Steps frames of deltaTime until `seconds` of unscaled time have passed.
        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            for (double t = deltaTime; t <= seconds + 1e-6; t += deltaTime) Step(deltaTime);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var b in World.behaviours.ToArray())
                    if (!b.m_Started && b.m_Live && !b.m_Destroyed) { any = true; StartOne(b); }
                if (!any) return;
            }
        }

        static void StartOne(MonoBehaviour b)
        {
            b.m_Started = true;
            Messages.Call(b, b.Table.Start);
        }

        static void RunBehaviours(Func<Messages.Table, Messages.Msg> pick)
        {
            foreach (var b in World.behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_Live) continue;
                if (!b.m_Started) { StartOne(b); if (b.m_Destroyed || !b.m_Live) continue; }
                Messages.Call(b, pick(b.Table));
            }
        }

        // Between test runs: every object is gone (no messages); pending loads, invokes, coroutines, time,
        // input, screen, logs and the PlayerPrefs cache are cleared. Scene builders, resources and
        // FrameCallbacks subscribers stay.
        public static void Reset()
        {
            World.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            SceneManager.Reset();
            Physics2D.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            PlayerPrefs.Forget();
            Application.isFocused = true;
            QuitRequested = false;
            Exceptions.Clear();
            ErrorLog.Clear();
        }
    }
}
