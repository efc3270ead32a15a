/*
 * duration seconds after each enable, scales the object from 1 to 0. Once that finishes, it either
 * destroys the object or deactivates it, as destroyAfterDuration selects.
 */
using UnityEngine;

public class TweenScaleDisable : MonoBehaviour
{
    [SerializeField] private bool destroyAfterDuration;
    [SerializeField] private float duration;
    [SerializeField] private TweenDuration disableDuration = TweenDuration.Short;

    private void OnEnable()
    {
        Invoke("Disable", duration);
    }

    private void Disable()
    {
        TweenController.Scale(transform, 1, 0, disableDuration, false, ()=> 
        {
            if (destroyAfterDuration)
            {
                Destroy(gameObject);
                // The return stops the SetActive call on an object that is already being
                // destroyed.
                return;
            }
            gameObject.SetActive(false);
        
        });
    }
}
