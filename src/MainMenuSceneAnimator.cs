/*
 * Keeps a fixed number of decorative objects crossing the menu scene. Start spawns objectsCount
 * random prefabs. Each MainMenuSceneObject calls SpawnAnotherObject when it arrives and then
 * destroys itself, so the count holds steady.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuSceneAnimator : SceneSingleton<MainMenuSceneAnimator>
{
    [Space]
    [Header("Borders")]
    [SerializeField] private float topY, lowY;
    [SerializeField] private Vector2 XBorders;
    [SerializeField] private List<GameObject> objectsList;

    [SerializeField] int objectsCount = 10;
    float z;
     
    void Start()
    {
        z = this.transform.position.z;
        for (int i = 0; i < objectsCount; i++)
        {
            SpawnAnotherObject();
        }
    }

    public void SpawnAnotherObject()
    {
        // Every prefab in objectsList needs a MainMenuSceneObject component, which is fetched
        // below.
        GameObject sceneObject = Instantiate(objectsList[UnityEngine.Random.Range(0, objectsList.Count)]);

        Vector3 startPos = new Vector3(UnityEngine.Random.Range(XBorders.x, XBorders.y), lowY, z);
        Vector3 endPos = new Vector3(UnityEngine.Random.Range(XBorders.x, XBorders.y), topY, z);
        // A coin flip sends the object upward or downward. Each end gets its own random x, so most
        // paths are slanted.
        if (UnityEngine.Random.value > 0.5f)
        {
            sceneObject.GetComponent<MainMenuSceneObject>().SetObject(startPos, endPos);
        }
        else
        {
            sceneObject.GetComponent<MainMenuSceneObject>().SetObject(endPos, startPos);
        }
    }
}
