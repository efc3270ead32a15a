using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by string ID for each language, read from a tab separated table: an ID column, then one
/// column per Languages value in its order. The language is kept in SaveSystem's language setting,
/// an index that is the Languages value minus one.
/// </summary>
public class LocalizationSystem : Singleton<LocalizationSystem>
{
    [SerializeField]
    private TextAsset localizationTable;

    public event System.Action<Languages> OnLanguageChange;

    private Dictionary<string, string[]> idStrings;
    private Languages currentLanguage = Languages.English;

    protected override void Awake()
    {
        base.Awake();
        if (Instance != this)
        {
            return;
        }

        LoadTable();
        currentLanguage = (Languages)(SaveSystem.GetLanguageSetting() + 1);
    }

    private void LoadTable()
    {
        idStrings = new Dictionary<string, string[]>();
        string[] lines = localizationTable.text.Split('\n');

        // The first line is the header.
        for (int i = 1; i < lines.Length; i++)
        {
            string[] columns = lines[i].TrimEnd('\r').Split('\t');
            if (columns[0].Length == 0)
            {
                continue;
            }
            for (int j = 1; j < columns.Length; j++)
            {
                columns[j] = columns[j].Replace("\\n", "\n");
            }
            idStrings[columns[0]] = columns;
        }
    }

    public bool HasIDString(string id)
    {
        return id != null && idStrings.ContainsKey(id);
    }

    /// <summary>
    /// A text missing in the current language falls back to English; an unknown ID is returned as
    /// it is.
    /// </summary>
    public string GetIDString(string id)
    {
        if (!HasIDString(id))
        {
            Debug.LogError("Missing localization ID: " + id);
            return id;
        }

        string[] columns = idStrings[id];
        int column = (int)currentLanguage;
        if (column < columns.Length && columns[column].Length > 0)
        {
            return columns[column];
        }
        return columns.Length > 1 ? columns[1] : id;
    }

    public Languages GetCurrentLanguage()
    {
        return currentLanguage;
    }

    public void ChangeLanguage(Languages language)
    {
        currentLanguage = language;
        OnLanguageChange?.Invoke(language);
    }
}
