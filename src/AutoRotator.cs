/*
 * Spins this object about its local z axis by speed degrees per second each physics step, but only
 * while IsRotating is set.
 */
using UnityEngine;

public class AutoRotator : MonoBehaviour
{
    [SerializeField] bool IsRotating = true;
    [SerializeField] float speed = 25f;
    public void SetIsRotating(bool IsRotating)
    {
        this.IsRotating = IsRotating;
    }

    public void SetRandomSpeed(float speed)
    {
        // Integer Range excludes 100, so 51 to 99 reverse the direction and 0 to 50 keep it; the
        // magnitude falls between speed/2 and speed.
        int sign = Random.Range(0, 100) > 50 ? -1 : 1;
        this.speed = Random.Range(speed / 2, speed) * sign;
    }
    private void FixedUpdate()
    {
        if (IsRotating)
        {
            transform.Rotate(0, 0, this.speed * Time.deltaTime);
        }
    }
}
