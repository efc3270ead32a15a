/*
 * Returns its object to the pool duration seconds after each enable. SetDuration swaps the pending
 * timer, and DeActivate cancels it so an early call does not return the object twice.
 */
using UnityEngine;

public class DeActivateAfterTime : MonoBehaviour
{
    [SerializeField] private PrefabTypes prefabType;
    [SerializeField]
    private float duration = 3f;

    private void OnEnable()
    {
        Invoke("DeActivate", duration);
    }

    public void SetDuration(float newDuration)
    {
        CancelInvoke();
        Invoke("DeActivate", newDuration);
    }

    public void DeActivate()
    {
        CancelInvoke();
        MasterPool.ReturnToPoolTransform(this.gameObject, prefabType, false);
    }
}
