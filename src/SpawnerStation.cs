/*
 * Destructible enemy spawner station. SpawnerStationEventController calls SpawnStation after
 * taking it from the pool; that call registers it as an enemy target, gives it full health with
 * OnDestroyAction as the destroy callback, picks a sprite and turns the spawner on. On destruction
 * it turns the spawner off, explodes, scatters scrap, adds destruction rating and drops reward
 * packs. It then hands control to the parent controller, which puts a wreck in its place and
 * returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AISpawner))]
public class SpawnerStation : MonoBehaviour
{
    [Space]
    [SerializeField] private float objectHealth;
    private DestructibleObject destructibleObject;

    [Space][SerializeField] private List<RewardPack> stationRewardPacksList;
    [Space][Header("OnDestroyAction")]
    [SerializeField] private int explosionSize;
    [SerializeField] private int totalScrapsOnDestroy;

    /// <summary>
    /// Never reassigned in this class, so scrap sprites always come from the red faction list.
    /// </summary>
    private AIFaction aIFaction = AIFaction.Red;
    [SerializeField] private int packsDropCount = 1;

    private int ratePrize = 1;

    private void Awake()
    {
        // Integer division of health by the rate: health 300 at a rate of 100 gives a prize of 3.
        ratePrize = (int)objectHealth / Singleton<RatingDataStore>.Instance.AIHealthToDestructionRate;
    }

    public void SpawnStation()
    {
        destructibleObject = GetComponent<DestructibleObject>();
        destructibleObject.SetObject(DetectionType.Enemy, destructibleObject.transform);
        // Health is refilled on every spawn, because the same pooled object is reused for each
        // activation.
        destructibleObject.SetObjectHealth(OnDestroyAction, null, null, objectHealth, true);
        // RequireComponent keeps an AISpawner on this object, so the random station sprite is
        // normally applied.
        if(GetComponent<AISpawner>() != null) { GetComponent<SpriteRenderer>().sprite = Singleton<AIDataStore>.Instance.GetRandomStationSpawnerSprite(); }

        EnableSpawner();
    }

    private void OnDestroyAction()
    {
        // Runs first so the spawner stops and the collider stops taking hits while the rest of the
        // destruction runs.
        DisableSpawner();
        ParticlesSystem.PlayExplosionParticle(transform.position, explosionSize);
        SceneSingleton<ScrapsManager>.Instance.SpawnScraps(transform.position, totalScrapsOnDestroy, Singleton<AIDataStore>.Instance.GetScrapSpriteList(aIFaction), false);
        SceneSingleton<RatingSystemManager>.Instance.AddRating(RatingTypes.Destruction, ratePrize);
        SpawnRewardPacks();
        // Kept last because the controller reads this station's sprite for the wreck and then
        // returns this object to the pool.
        this.GetComponentInParent<SpawnerStationEventController>().DestroyEvent();
    }

    private void EnableSpawner()
    {
        GetComponent<AISpawner>().enabled = true;
        // Ends any running hit flash first; otherwise its later restore of the saved color would
        // overwrite the white set here.
        GetComponent<SpritePulseEffector>()?.StopEffect();
        GetComponent<SpriteRenderer>().color = Color.white;
        GetComponent<Collider2D>().enabled = true;
    }

    private void DisableSpawner()
    {
        GetComponent<AISpawner>().enabled = false;
        // Stopped before the gray is applied, so a pending flash restore cannot replace the gray.
        GetComponent<SpritePulseEffector>()?.StopEffect();
        GetComponent<SpriteRenderer>().color = Color.gray;
        GetComponent<Collider2D>().enabled = false;
    }

    private void SpawnRewardPacks()
    {
        for(int i = 0; i < packsDropCount; i++)
        {
            // Each pack rolls its own rarity, and then a pack of that rarity is chosen from this
            // station's list.
            RarityTypes rarityTypes = Singleton<RewardDataStore>.Instance.GetRandomRarityType();
            RewardPack rewardPack = Singleton<RewardDataStore>.Instance.GetRewardPack(stationRewardPacksList, rarityTypes);

            SceneSingleton<RewardSystemManager>.Instance.SpawnRewardPack(transform.position, rewardPack, rarityTypes);
        }
    }
}
