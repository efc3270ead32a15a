/*
 * Serializable binding of one input type to its key and label ID.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class InputKeyCode 
{ 
    public string inputKeyCodeID;
    public InputTypes inputType;
    public KeyCode keyCode;
    
}
