/*
 * Runs the key-rebinding menu. On first show it builds one ControlUIContainer row per input type
 * from InputDataStore, and each later show reloads the stored keys into those rows. A row's
 * ChangeKey call turns on listening mode. Update then polls every frame for the next pressed key
 * and passes it to ChangeInputType, which stores it if allowed and refreshes every row. Apply
 * saves the edited bindings, and Back reloads the stored keys, so any change that was not applied
 * is thrown away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlUIManager : MonoBehaviour
{
    [SerializeField] private Vector3 OptionCamPos;

    [Space]
    [SerializeField] private GameObject backButton;
    
    [Space]
    [SerializeField] private Button ApplyButton;

    [SerializeField] private GameObject ControlsContainerParent;
    [SerializeField] private GameObject controlsContainerObject;

    /// <summary>
    /// Null until SetUpMenu runs, which is how ShowControlsMenu knows to build the rows only once.
    /// </summary>
    private List<ControlUIContainer> controlUIContainersList;

    /// <summary>
    /// Set by StartChangeInputType and cleared by ChangeInputType, so it is true only while waiting
    /// for a key.
    /// </summary>
    private bool isChangingKey;
    private InputTypes inputTypeToChange;

    public void ShowControlsMenu(){


        if(controlUIContainersList == null){
            SetUpMenu();

        }

        // Esc now acts like the Back button while this menu is open.
        SceneSingleton<MainMenuManager>.Instance.SetOnEscKeyPressed(BackButton);
       LoadControlsValues();

        // The back button is shown and made clickable only in the callback passed to the camera
        // move.
        SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetPos(OptionCamPos,()=>{
            backButton.SetActive(true);
            backButton.GetComponent<Button>().interactable = true;
        });
        SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetZoom(-1);

       // Apply starts disabled, and only an accepted key change in ChangeInputType enables it.
       ApplyButton.interactable = false;

       RefreshUI();
    }

    private void SetUpMenu(){
        controlUIContainersList = new List<ControlUIContainer>();

        foreach(InputTypes inputType in Singleton<InputDataStore>.Instance.GetAllInputTypes()){
            ControlUIContainer container = Instantiate(controlsContainerObject,ControlsContainerParent.transform).GetComponent<ControlUIContainer>();
            container.containerInputType = inputType;
            controlUIContainersList.Add(container);
        }        
    }

    public void LoadControlsValues(){
        Singleton<InputDataStore>.Instance.LoadInputKeyCodes();
        RefreshUI();
    }

    public void ApplyControlsValues(){
        ApplyButton.interactable = false;
        // Applying any binding also sets the DisableTutorial PlayerPrefs flag to 1.
        PlayerPrefs.SetInt("DisableTutorial" ,1);
        StartCoroutine(WaitAtLeastAFrameAndSave());
    }

    private IEnumerator WaitAtLeastAFrameAndSave(){
        // The save and refresh run only after the end of the current frame.
        yield return new WaitForEndOfFrame();
        Singleton<InputDataStore>.Instance.SaveInputKeyCodes();       
        RefreshUI();
    }

    public void ResetButton(){
        Singleton<InputDataStore>.Instance.ResetControls();
        RefreshUI();
    }

    public void RefreshUI(){
        foreach(ControlUIContainer controlUIContainer in controlUIContainersList){
            controlUIContainer.RefreshContainer();
        }
    }

    public void BackButton(){
        backButton.SetActive(false);
        backButton.GetComponent<Button>().interactable = false;
        // Reloading from InputDataStore before the game save drops any edits that were not
        // applied.
        LoadControlsValues();

        SaveSystem.SaveGame();

        FindObjectOfType<OptionMenuManager>().ShowOptionMenu();
    }

    /// <param name="inputType">input to change code for</param>
    public void StartChangeInputType(InputTypes inputType){
        inputTypeToChange = inputType;
        isChangingKey = true;
    }

    /// <summary>
    /// CanReplaceKeyCode decides whether the key is stored, but listening ends either way, and
    /// RefreshUI restores every row's label and button.
    /// </summary>
    public void ChangeInputType(KeyCode keyCode){

        if(Singleton<InputDataStore>.Instance.CanReplaceKeyCode(keyCode)){
            Singleton<InputDataStore>.Instance.SetKeyCode(inputTypeToChange, keyCode);
            ApplyButton.interactable = true;
        }


        isChangingKey = false;
        RefreshUI();
    }


    private void Update() {
        if(!isChangingKey) return;
        
        if(Input.anyKeyDown){
            // Scans every KeyCode value and takes the first one held down. A disallowed key breaks
            // out without ending listening mode, so the menu keeps waiting for another key on
            // later frames.
            foreach(KeyCode tempKey in System.Enum.GetValues(typeof(KeyCode))){
                if(Input.GetKey(tempKey)){
                    if(!Singleton<InputDataStore>.Instance.IsKeyAllowed(tempKey)){
                        break;
                    }
                    ChangeInputType(tempKey);
                    return;
                }
            }        
        }
    }    
}
