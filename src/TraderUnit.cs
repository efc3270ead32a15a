/*
 * Trader ship built on AIUnitController. It can show a vertical health bar and reports its
 * destruction to one callback. On destruction it spawns scraps, an explosion and, if
 * isSpawnRewardPack is set, packsDropCount reward packs, then deactivates its GameObject.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TraderUnit : AIUnitController
{
    private Action onUnitDestroyed;

    [SerializeField]
    private float HealthBarZeroY = -0.56f;

    [Space]
    [Header("Health Bar")]
    [SerializeField]
    private GameObject HealthBarObject;
    [SerializeField]
    private SpriteRenderer HealthBarSprite;

    [Space]
    [SerializeField]
    private SpriteRenderer mapIcon;

    [Space]
    [SerializeField]
    private List<RewardPack> rewardPacksList;
    public bool isSpawnRewardPack = false;
    [SerializeField]
    private int packsDropCount = 2;

    public void ActivateHealthBar()
    {
        HealthBarObject.SetActive(true);
        unitObject.SetOnHealthDamageAction(OnHealthDamage);
    }

    /// <summary>
    /// Example: maxHealth 100 and currentHealth 25 give multi 0.25. The bar becomes 0.25 tall and
    /// moves to y = 0.75 × -0.56 = -0.42.
    /// </summary>
    public void OnHealthDamage(float currentHealth)
    {
        float multi = currentHealth / maxHealth;
        HealthBarSprite.size = new Vector2(1, multi);
        HealthBarSprite.transform.localPosition =
            new Vector2(HealthBarSprite.transform.localPosition.x, (1-multi) * HealthBarZeroY);
    }

    public void SetOnUnitDestroy(Action action)
    {
        // Replaces any earlier callback, so only one listener is kept.
        onUnitDestroyed = new Action(action);
    }

    public SpriteRenderer GetMapIcon()
    {
        return mapIcon;
    }

    public override void DestroyUnit()
    {
        // The callback runs first, so the fleet count updates before the unit is deactivated.
        if(onUnitDestroyed != null)
        {
            onUnitDestroyed();
        }
        
        SceneSingleton<ScrapsManager>.Instance.SpawnScraps(transform.position, scrapsCount, 
                Singleton<AIDataStore>.Instance.GetScrapSpriteList(aIFaction), false);

        ParticlesSystem.PlayExplosionParticle(transform.position, explosionSize);
        if (isSpawnRewardPack)
        {
            SpawnRewardPacks();
        }
        // Deactivated rather than destroyed; other code treats an inactive unit as lost.
        gameObject.SetActive(false);
    }

    private void SpawnRewardPacks()
    {
        // Each pack rolls its own rarity before a pack of that rarity is picked from
        // rewardPacksList.
        for (int i = 0; i < packsDropCount; i++)
        {
            RarityTypes rarityType = Singleton<RewardDataStore>.Instance.GetRandomRarityType();
            RewardPack basicRewards = Singleton<RewardDataStore>.Instance.GetRewardPack(rewardPacksList, rarityType);
            SceneSingleton<RewardSystemManager>.Instance.SpawnRewardPack(transform.position,basicRewards, rarityType);
        }
    }
}
