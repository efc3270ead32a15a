/*
 * On each enable, hides every listed object and then activates one picked at random, so one
 * variant shows at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameObjectsSelector : MonoBehaviour
{
    [SerializeField] private List<GameObject> objectsList;

    private void OnEnable()
    {
        foreach (var item in objectsList)
        {
            item.SetActive(false);
        }

        objectsList[Random.Range(0, objectsList.Count)].SetActive(true);
    }
}
