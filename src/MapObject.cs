/*
 * Destructible map prop that sheds scrap as it loses health. When destroyed, it explodes, drops a
 * final scrap batch, adds destruction rating and hides itself. Awake registers it with
 * DestructibleObject as an enemy target. Reset uses that component, so it must follow Awake; it
 * zeroes the scrap count and supplies full health and the two callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(DestructibleObject))]
public class MapObject : MonoBehaviour
{
    [SerializeField] protected float objectHealth;
    private DestructibleObject destructibleObject;

    [Space][SerializeField] private int totalScraps;
    [SerializeField] private int totalScrapsOnDestroy;
    private int spawnedScraps;

    [Space][SerializeField] private List<Sprite> scrapsList;

    [Space][SerializeField] private int explosionSize = 1;

    private int ratePrize = 1;

    private void Awake()
    {
        // Integer division: health 250 at a rate of 100 gives a prize of 2.
        ratePrize = (int)objectHealth / Singleton<RatingDataStore>.Instance.AIHealthToDestructionRate;
        destructibleObject = GetComponent<DestructibleObject>();
        destructibleObject.SetObject(DetectionType.Enemy, destructibleObject.transform);
    }

    protected void Reset()
    {
        spawnedScraps = 0;
        destructibleObject.SetObjectHealth(OnDestroyAction, OnHealthChange, null, objectHealth, true);
    }

    protected virtual void OnDestroyAction()
    {
        ParticlesSystem.PlayExplosionParticle(transform.position, explosionSize);
        SceneSingleton<ScrapsManager>.Instance.SpawnScraps(transform.position, totalScrapsOnDestroy, scrapsList, false);
        SceneSingleton<RatingSystemManager>.Instance.AddRating(RatingTypes.Destruction, ratePrize);
        gameObject.SetActive(false);
    }

    private void OnHealthChange(float health)
    {
        // Scrap owed for the damage so far minus scrap already spawned: with totalScraps 10,
        // objectHealth 100 and health 40, 6 are owed, so if 4 are already out, 2 more spawn.
        int scrapsToSpawn = Mathf.RoundToInt((1f - health / objectHealth) * totalScraps) - spawnedScraps;

        if (scrapsToSpawn != 0)
        {
            SceneSingleton<ScrapsManager>.Instance.SpawnScraps(transform.position, scrapsToSpawn, scrapsList, false);
        }

        // Keeps the running total so the next call spawns only the new difference.
        spawnedScraps += scrapsToSpawn;
    }
}
