/*
 * Switches a pick button between usable and locked. Passing true enables the button and hides its
 * lock image.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickButton : MonoBehaviour
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private GameObject lockImage;


    public void SetLocked(bool isUnlocked)
    {
        button.interactable = isUnlocked;
        lockImage.SetActive(!isUnlocked);

    }

}
