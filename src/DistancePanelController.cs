/*
 * Writes the distance between two transforms, truncated to a whole number (7.9 shows as 7), into a
 * text field every physics step once SetController has supplied them.
 */
using UnityEngine;
using TMPro;

public class DistancePanelController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TextMeshProUGUI distanceText;

    private bool isOff = true;

    private Transform target;
    private Transform Goal;

    public void SetController(Transform target, Transform Goal)
    {
        this.target = target;
        this.Goal = Goal;
        isOff = false;
    }

    void FixedUpdate()
    {
        if (isOff)
        {
            return;
        }

        distanceText.text = ((int) Vector2.Distance(target.position, Goal.position)).ToString();
    }
}
