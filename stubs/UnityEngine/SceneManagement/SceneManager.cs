// Stand-in for UnityEngine.SceneManagement's SceneManager and Scene (the Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
    }

    // Scenes are builder methods the host registers (Host.RegisterScene); their build index is the order
    // of registration. A load happens at the start of the next Host.Step.
    public static class SceneManager
    {
        internal static readonly List<(string name, Action builder)> s_Scenes = new List<(string, Action)>();
        static int s_Pending = -1;
        static Scene s_Active;

        public static int sceneCountInBuildSettings => s_Scenes.Count;
        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName)
        {
            int index = s_Scenes.FindIndex(s => s.name == sceneName);
            if (index < 0)
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            s_Pending = index;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_Scenes.Count)
            {
                Debug.LogError($"Cannot load scene: Invalid scene name (empty string) and invalid build index {sceneBuildIndex}");
                return;
            }
            s_Pending = sceneBuildIndex;
        }

        internal static void Register(string name, Action builder)
        {
            int index = s_Scenes.FindIndex(s => s.name == name);
            if (index >= 0) s_Scenes[index] = (name, builder); else s_Scenes.Add((name, builder));
        }

        internal static void ProcessPending()
        {
            if (s_Pending < 0) return;
            int index = s_Pending;
            s_Pending = -1;
            LoadNow(index);
        }

        // Destroys every root not marked DontDestroyOnLoad (OnDisable/OnDestroy run), then runs the scene's
        // builder. Awake/OnEnable run as the builder adds components to active objects (a builder that wants
        // to set fields first creates its roots inactive, or wraps its work in Host.Build).
        internal static void LoadNow(int index)
        {
            foreach (var go in World.objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null && !go.m_DontDestroyOnLoad && !go.m_IsPrefab)
                    World.DestroyGameObject(go);
            s_Active = new Scene(s_Scenes[index].name, index);
            Time.s_LevelLoadTime = Time.s_Time;
            try { s_Scenes[index].builder(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset() { s_Pending = -1; s_Active = default; }
    }
}
