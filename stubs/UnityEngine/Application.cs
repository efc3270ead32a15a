// Stand-in for UnityEngine's Application, Debug and Resources (the Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath => Host.PersistentDataPath;
        public static string productName => Host.ProductName;
        public static string version => Host.Version;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused { get; internal set; } = true;

        public static void Quit() => Host.QuitRequested = true;
        /// <summary>
        /// The exit code is ignored and nothing exits: unlike Unity, which ends the player, both
        /// overloads here only set Host.QuitRequested.
        /// </summary>
        public static void Quit(int exitCode) => Host.QuitRequested = true;

        // No browser here: the address is printed.
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }

    // Log goes to standard output; warnings, errors and exceptions to standard error. Errors and exceptions
    // are also kept in Host.ErrorLog, exceptions in Host.Exceptions.
    public static class Debug
    {
        static string Text(object message) => message?.ToString() ?? "Null";

        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message)
        {
            string text = Text(message);
            Host.ErrorLog.Add(text);
            Console.Error.WriteLine("Error: " + text);
        }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            Host.Exceptions.Add(exception);
            Host.ErrorLog.Add(exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception.ToString());
        }
    }

    // What the host registered under a path (Host.RegisterResources).
    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> s_Registry = new Dictionary<string, List<Object>>();

        static string Norm(string path) => (path ?? "").Trim('/');

        /// <summary>
        /// Here only a registered folder path finds anything, whereas Unity's LoadAll also accepts
        /// the path of a single asset and returns just that asset.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            if (s_Registry.TryGetValue(Norm(path), out var assets))
                foreach (var a in assets) if (a is T t && !a.m_Destroyed) list.Add(t);
            return list.ToArray();
        }
        public static Object[] LoadAll(string path) => LoadAll<Object>(path);

        public static T Load<T>(string path) where T : Object
        {
            path = Norm(path);
            int slash = path.LastIndexOf('/');
            string folder = slash < 0 ? "" : path.Substring(0, slash), file = path.Substring(slash + 1);
            if (s_Registry.TryGetValue(folder, out var assets))
                foreach (var a in assets) if (a is T t && !a.m_Destroyed && a.name == file) return t;
            return null;
        }
        public static Object Load(string path) => Load<Object>(path);
    }
}
