/*
 * Spawns pointer arrows as children of this object from one of two prefabs, a main arrow and a
 * regular one. Each arrow is started toward its target and the new instance is returned.
 */
using UnityEngine;

public class PlayerArrowsManager : SceneSingleton<PlayerArrowsManager>
{
    [SerializeField] GameObject MainArrowObject;
    [SerializeField] GameObject ArrowObject;

    public GameObject SpawnArrow(Transform targetTransform, Sprite arrowSprite, Color arrowColor)
    {
        // Both prefabs need a PlayerArrowController on their root object, because GetComponent is
        // called on the instance itself.
        GameObject arrow = Instantiate(ArrowObject, transform);

        arrow.GetComponent<PlayerArrowController>().StartArrow(targetTransform, arrowSprite, arrowColor);

        return arrow;
    }

    public GameObject SpawnMainArrow(Transform targetTransform, Sprite arrowSprite, Color arrowColor)
    {
        GameObject arrow = Instantiate(MainArrowObject, transform);

        arrow.GetComponent<PlayerArrowController>().StartArrow(targetTransform, arrowSprite, arrowColor);

        return arrow;
    }

}
