// Stand-in for FileBasedPlayerPrefs' FBPP and FBPPConfig (the package is not available here): a working key/value store in a plain text file of our own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

public class FBPPConfig
{
    public string SaveFileName = "data.txt";
    public string SaveFilePath;          // null: Application.persistentDataPath
    public bool AutoSaveData = true;     // save on every change

    internal string GetSaveFilePath() => Path.Combine(SaveFilePath ?? UnityEngine.Application.persistentDataPath, SaveFileName);
}

// File format: one "<type> <key>=<value>" a line, type i/f/s/b; '\', '=', newline and return are escaped with '\'.
public static class FBPP
{
    private static FBPPConfig s_Config;
    private static readonly Dictionary<string, (char Type, object Value)> s_Data = new Dictionary<string, (char, object)>();

    public static void Start(FBPPConfig config)
    {
        s_Config = config ?? new FBPPConfig();
        s_Data.Clear();
        string path = s_Config.GetSaveFilePath();
        if (File.Exists(path)) foreach (var line in File.ReadAllLines(path)) Parse(line);
    }

    public static string GetSaveFilePath() => Config.GetSaveFilePath();

    public static void Save()
    {
        var sb = new StringBuilder();
        foreach (var kv in s_Data)
        {
            string v = kv.Value.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value.Value, CultureInfo.InvariantCulture);
            sb.Append(kv.Value.Type).Append(' ').Append(Escape(kv.Key)).Append('=').Append(Escape(v)).Append('\n');
        }
        string path = Config.GetSaveFilePath();
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllText(path, sb.ToString());
    }

    public static bool HasKey(string key) => Loaded.ContainsKey(key);
    public static void DeleteKey(string key) { if (Loaded.Remove(key)) Changed(); }
    public static void DeleteAll() { Loaded.Clear(); Changed(); }

    public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i', defaultValue);
    public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f', defaultValue);
    public static string GetString(string key, string defaultValue = "") => Get(key, 's', defaultValue);
    public static bool GetBool(string key, bool defaultValue = false) => Get(key, 'b', defaultValue);
    public static void SetInt(string key, int value) => Set(key, 'i', value);
    public static void SetFloat(string key, float value) => Set(key, 'f', value);
    public static void SetString(string key, string value) => Set(key, 's', value ?? "");
    public static void SetBool(string key, bool value) => Set(key, 'b', value);

    // Used before Start, the store starts with the default config (as FBPP does).
    private static FBPPConfig Config { get { if (s_Config == null) Start(new FBPPConfig()); return s_Config; } }
    private static Dictionary<string, (char Type, object Value)> Loaded { get { _ = Config; return s_Data; } }

    private static T Get<T>(string key, char type, T defaultValue) =>
        key != null && Loaded.TryGetValue(key, out var e) && e.Type == type ? (T)e.Value : defaultValue;

    private static void Set(string key, char type, object value)
    {
        if (key == null) throw new ArgumentNullException(nameof(key));
        Loaded[key] = (type, value);
        Changed();
    }

    private static void Changed() { if (Config.AutoSaveData) Save(); }

    private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("=", "\\=").Replace("\n", "\\n").Replace("\r", "\\r");

    private static void Parse(string line)
    {
        if (line.Length < 3 || line[1] != ' ') return;
        var key = new StringBuilder(); var value = new StringBuilder();
        var cur = key;
        for (int i = 2; i < line.Length; i++)
        {
            char c = line[i];
            if (c == '\\' && i + 1 < line.Length) { c = line[++i]; cur.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
            else if (c == '=' && cur == key) cur = value;
            else cur.Append(c);
        }
        if (cur == key) return;
        string v = value.ToString();
        var inv = CultureInfo.InvariantCulture;
        switch (line[0])
        {
            case 'i': if (int.TryParse(v, NumberStyles.Integer, inv, out int i)) s_Data[key.ToString()] = ('i', i); break;
            case 'f': if (float.TryParse(v, NumberStyles.Float, inv, out float f)) s_Data[key.ToString()] = ('f', f); break;
            case 'b': if (bool.TryParse(v, out bool b)) s_Data[key.ToString()] = ('b', b); break;
            case 's': s_Data[key.ToString()] = ('s', v); break;
        }
    }
}
