/*
 * Each enable sets the Euler angles to rotateVector scaled by one random angle from 0 to 360; (0,
 * 0, 1) spins only around Z.
 */
using UnityEngine;

public class RandomRotator : MonoBehaviour
{
    [SerializeField] private Vector3 rotateVector;

    private void OnEnable()
    {
        float randomeAngle = Random.Range(0f, 360f);
        transform.eulerAngles = rotateVector* randomeAngle;
    }
}
