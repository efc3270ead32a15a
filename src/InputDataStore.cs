/*
 * Holds the active key binding for each input type and persists it through SaveSystem. Enabling
 * the component rebuilds the working list from the defaults. Each default key is passed to
 * SaveSystem.GetKey along with the input type's integer value, so saved bindings replace defaults.
 * Lookups read a dictionary built from that list. SetKeyCode edits only the list, so GetKeyCode
 * keeps returning the old key until SaveInputKeyCodes or GenerateInputDict rebuilds the
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputDataStore : Singleton<InputDataStore>
{
    [SerializeField]
    private List<KeyCode> ignoredKeyCodes;

    [SerializeField]
    private List<InputKeyCode> defaultInputKeyCodesList;

    [SerializeField]
    private List<InputKeyCode> inputKeyCodesList;

    /// <summary>
    /// Cache of inputKeyCodesList keyed by input type; it goes stale after SetKeyCode until it is
    /// regenerated.
    /// </summary>
    private Dictionary<InputTypes, InputKeyCode> inputDict;


    /// <summary>
    /// Static and outside the rebindable list, so the pause/back key is readable without an
    /// instance and cannot be changed through SetKeyCode.
    /// </summary>
    public static KeyCode pauseBackKeyCode = KeyCode.Escape;


    public bool IsKeyAllowed(KeyCode keyCode)
    {
        // Only keys listed in ignoredKeyCodes are refused; every other key counts as allowed.
        return !ignoredKeyCodes.Contains(keyCode);
    }


    private void OnEnable()
    {
        LoadInputKeyCodes();
    }


    public void LoadInputKeyCodes()
    {
        // Entries are copied into new objects so later edits through SetKeyCode never touch
        // defaultInputKeyCodesList, which ResetControls relies on.
        inputKeyCodesList = new List<InputKeyCode>();
        foreach (InputKeyCode inputKeyCode in defaultInputKeyCodesList)
        {
            InputKeyCode newInputKeyCode = new InputKeyCode();
            newInputKeyCode.inputKeyCodeID = inputKeyCode.inputKeyCodeID;
            newInputKeyCode.inputType = inputKeyCode.inputType;
            newInputKeyCode.keyCode = SaveSystem.GetKey((int)inputKeyCode.inputType, inputKeyCode.keyCode);
            inputKeyCodesList.Add(newInputKeyCode);
        }

        GenerateInputDict();
    }

    public void SaveInputKeyCodes()
    {
        foreach (InputKeyCode inputKeyCode in inputKeyCodesList)
        {
            SaveSystem.SaveKey((int)inputKeyCode.inputType, inputKeyCode.keyCode);
        }

        SaveSystem.SaveGame();
        // Rebuilding after saving makes GetKeyCode return the keys just stored.
        GenerateInputDict();
    }

    public void ResetControls()
    {
        inputKeyCodesList = new List<InputKeyCode>();
        foreach (InputKeyCode inputKeyCode in defaultInputKeyCodesList)
        {
            InputKeyCode newInputKeyCode = new InputKeyCode();
            newInputKeyCode.inputKeyCodeID = inputKeyCode.inputKeyCodeID;
            newInputKeyCode.inputType = inputKeyCode.inputType;
            newInputKeyCode.keyCode = inputKeyCode.keyCode;
            inputKeyCodesList.Add(newInputKeyCode);
        }
        // A reset is written to the save straight away rather than waiting for an explicit save.
        SaveInputKeyCodes();
    }

    public void GenerateInputDict()
    {
        inputDict = new Dictionary<InputTypes, InputKeyCode>();
        foreach (InputKeyCode inputKeyCode in inputKeyCodesList)
        {
            // Dictionary.Add throws ArgumentException if two entries share an input type.
            inputDict.Add(inputKeyCode.inputType, inputKeyCode);
        }
    }

    public void SetKeyCode(InputTypes inputType, KeyCode keyCode)
    {
        // If no entry has this type, FindIndex returns -1 and the indexer throws
        // ArgumentOutOfRangeException.
        inputKeyCodesList[inputKeyCodesList.FindIndex(r => r.inputType == inputType)].keyCode = keyCode;
    }

    public KeyCode GetKeyCode(InputTypes inputType)
    {
        // Reads the dictionary, not the list, and throws KeyNotFoundException for a type it lacks.
        return inputDict[inputType].keyCode;
    }

    public bool CanReplaceKeyCode(KeyCode keyCode)
    {
        // A key already bound to any input type is rejected, including the type that is being
        // rebound.
        foreach (InputKeyCode inputKeyCode in inputKeyCodesList)
        {
            if (inputKeyCode.keyCode == keyCode)
            {
                return false;
            }
        }
        return true;
    }

    public InputKeyCode GetKeyCodeClass(InputTypes inputType)
    {
        return inputDict[inputType];
    }

    public List<InputTypes> GetAllInputTypes()
    {
        List<InputTypes> inputTypesList = new List<InputTypes>();
        // Built from the defaults, so the order and set of types follow defaultInputKeyCodesList,
        // not the current bindings.
        foreach (InputKeyCode inputKeyCode in defaultInputKeyCodesList)
        {
            inputTypesList.Add(inputKeyCode.inputType);
        }
        return inputTypesList;
    }
}
