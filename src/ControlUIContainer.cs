/*
 * One row of the controls menu, bound to a single InputTypes value. RefreshContainer shows the
 * action's localized name and its current key, and re-enables the rebind button. ChangeKey
 * disables that button, shows a localized prompt and hands the input type to ControlUIManager,
 * which waits for the next key.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ControlUIContainer : MonoBehaviour
{  
    [SerializeField] public InputTypes containerInputType;
    [SerializeField] private TextMeshProUGUI containerTitle;
    [SerializeField] private TextMeshProUGUI containerKeyCode;
    [SerializeField] private Button containerKeyCodeButton;
    
    
    public void RefreshContainer(){
        InputKeyCode inputKeyCode = Singleton<InputDataStore>.Instance.GetKeyCodeClass(containerInputType);
        containerTitle.text = Singleton<LocalizationSystem>.Instance.GetIDString(inputKeyCode.inputKeyCodeID);
        containerKeyCode.text = inputKeyCode.keyCode.ToString();


        containerKeyCodeButton.interactable = true;
    }

    public void ChangeKey(){
        containerKeyCodeButton.interactable = false;
        containerKeyCode.text = Singleton<LocalizationSystem>.Instance.GetIDString("Options_ControlsKeys");
        // The button stays disabled until ControlUIManager finishes the change and calls
        // RefreshContainer through RefreshUI.
        FindObjectOfType<ControlUIManager>().StartChangeInputType(containerInputType);
    }
}
