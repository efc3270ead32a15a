/*
 * Loads a text asset into a scrolling text view on wake. On request it makes Escape lead back to
 * the main menu, sends the menu camera to a set position, shows the back button through the
 * callback given with that target, and resets the scroll to the top.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChangeLogUIController : MonoBehaviour
{
  [SerializeField]
  private Vector3 camPos;

  [SerializeField]
  private GameObject backButton;

  [SerializeField]
  private TextAsset textAsset;

  [SerializeField]
  private TextMeshProUGUI changeLogText;

  [SerializeField]
  private ScrollRect scrollRect;

  private void Awake()
  {
    changeLogText.text = textAsset.text;
  }

  public void ShowChangeLog()
  {
    // Escape is rebound each time the change log opens, so leaving it always returns to the main
    // menu.
    SceneSingleton<MainMenuManager>
      .Instance
      .SetOnEscKeyPressed(SceneSingleton<MainMenuManager>.Instance.ShowMainMenu);

    SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetPos(camPos, () =>
    {
      backButton.SetActive(true);
      backButton.GetComponent<Button>().interactable = true;
    });

    SceneSingleton<MainMenuCameraManager>.Instance.SetCamTargetZoom(-1f);

    // reset scroll pos
    scrollRect.verticalScrollbar.value = 1f;
  }
}
