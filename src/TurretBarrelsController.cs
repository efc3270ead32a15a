/*
 * Hands out its barrel transforms in turn and wraps to the first after the last, so with two
 * barrels the calls return barrel 0, 1, 0, 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurretBarrelsController : MonoBehaviour
{
    [SerializeField]
    private List<Transform> barrels;

    private int currentIndex = 0;

    public void ResetBarrels()
    {
        currentIndex = 0;
        return;
    }

    public Transform GetNextBarrel()
    {
        Transform turretShootTransform = barrels[currentIndex];

        currentIndex++;
        if (currentIndex >= barrels.Count)
        {
            currentIndex = 0;
        }

        return turretShootTransform;
    }

}
