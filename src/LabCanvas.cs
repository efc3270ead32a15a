/*
 * Drives a lab screen's buttons and forwards each choice to MenuBuildingManager. It switches
 * between turret and effect button groups, toggles delete mode and toggles play/stop. Delete mode
 * hides the reset and play/stop buttons. Play mode makes the delete and reset buttons and both
 * panels non-interactable, and it calls SaveCores on entry and ResetCores on exit. deleteMode and
 * IsPlayMode are serialized, so their inspector values decide what the first toggle does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LabCanvas : MonoBehaviour
{

    [SerializeField]
    private MenuBuildingManager menuBuildingManager;

    [SerializeField]
    private CanvasGroup categoryPanelCG;
    [SerializeField]
    private CanvasGroup picksPanelCG;

    [Space]
    [SerializeField]
    private List<GameObject> turretsButtonsObj;

    [SerializeField]
    private List<GameObject> effectsButtonsObj;

    [Space]
    [SerializeField]
    private bool deleteMode;

    [SerializeField]
    private Button deleteButton;

    [SerializeField]
    private Button resetButton;

    [Space]
    [SerializeField]
    private bool IsPlayMode;

    [SerializeField]
    private Button playStopButton;

    [SerializeField]
    private Image playStopImage;

    [SerializeField]
    private Sprite playSprite;

    [SerializeField]
    private Sprite stopSprite;


    public void ShowTurrets()
    {
        // Both groups switch together so only one is visible; ShowEffects mirrors this.
        foreach (GameObject o in turretsButtonsObj)
        {
            o.SetActive(true);
        }

        foreach (GameObject o in effectsButtonsObj)
        {
            o.SetActive(false);
        }
    }

    public void ShowEffects()
    {
        foreach (GameObject o in turretsButtonsObj)
        {
            o.SetActive(false);
        }

        foreach (GameObject o in effectsButtonsObj)
        {
            o.SetActive(true);
        }
    }

    public void ToggleDeleteMode()
    {
        // The flag is flipped first and the new value is sent on, and the button states below
        // follow from it.
        deleteMode = !deleteMode;
        menuBuildingManager.SetDeleteMode(deleteMode);
        if (deleteMode)
        {
            // Only the delete button's image is hidden; its game object stays active.
            deleteButton.image.enabled = false;
            resetButton.gameObject.SetActive(false);
            playStopButton.gameObject.SetActive(false);
        }
        else
        {
            deleteButton.image.enabled = true;
            resetButton.gameObject.SetActive(true);
            playStopButton.gameObject.SetActive(true);
        }
    }
    

    public void EndDeleteMode()
    {
        // Forces delete mode off instead of toggling, so calling it when already off just
        // reapplies the off state.
        deleteMode = false;
        menuBuildingManager.SetDeleteMode(deleteMode);
        deleteButton.image.enabled = true;
        resetButton.gameObject.SetActive(true);
        playStopButton.gameObject.SetActive(true);
    }


    public void TogglePlayStop()
    {
        IsPlayMode = !IsPlayMode;

        if (IsPlayMode)
        {
            // The stop sprite shows while in play mode, inviting the next press to stop.
            playStopImage.sprite = stopSprite;
            deleteButton.interactable = false;
            resetButton.interactable = false;
            picksPanelCG.interactable = false;
            categoryPanelCG.interactable = false;

            // Cores are saved on entering play mode; leaving it calls ResetCores instead.
            menuBuildingManager.SaveCores();
        }
        else
        {
            playStopImage.sprite = playSprite;
            deleteButton.interactable = true;
            resetButton.interactable = true;
            picksPanelCG.interactable = true;
            categoryPanelCG.interactable = true;
            menuBuildingManager.ResetCores();
        }
    }


    public void DeleteAll()
    {
        // Removal is delegated with no check of deleteMode or IsPlayMode here.
        menuBuildingManager.DestroyAllCores();
    }
}
