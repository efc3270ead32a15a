/*
 * Shows or hides a canvas group by setting its alpha when the configured key is pressed. The
 * starting state comes from the serialized hideUI flag.
 */
using UnityEngine;

public class HideUI : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private bool hideUI = false;
    [SerializeField] private KeyCode toggleHideUI;

    void Start()
    {
        if (hideUI)
        {
            canvasGroup.alpha = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(toggleHideUI))
        {
            hideUI = !hideUI;
            // Only alpha changes, so the CanvasGroup's interactable and raycast-blocking settings
            // stay as they were.
            if(hideUI)
            {
                canvasGroup.alpha = 0;
            }
            else
            {
                canvasGroup.alpha = 1;
            }
        }
    }
}
