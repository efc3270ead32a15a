using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The editor's wiring on the controls row prefab, which ControlUIManager instantiates once per input type: the
/// key button calls its own row's ChangeKey, and is named after the row's input type (ControlKey_MoveUp, ...) once
/// the manager has set it, so that the rows are told apart.
/// </summary>
public class ControlRowWiring : MonoBehaviour
{
    private void Awake()
    {
        KeyButton().onClick.AddListener(GetComponent<ControlUIContainer>().ChangeKey);
    }

    private void Start()
    {
        KeyButton().gameObject.name = "ControlKey_" + GetComponent<ControlUIContainer>().containerInputType;
    }

    private Button KeyButton() => (Button)SceneKit.Get(GetComponent<ControlUIContainer>(), "containerKeyCodeButton");
}
