/*
 * Sets its object's world rotation back to identity every physics step, so the icon stays upright
 * whatever its parents do.
 */
using UnityEngine;

public class MapIconFixedRotation : MonoBehaviour
{
    private Transform trans;
    void Start()
    {
        trans = transform;
    }
    void FixedUpdate()
    {
        trans.rotation = Quaternion.identity;
    }
}
