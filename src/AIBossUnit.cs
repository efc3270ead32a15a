/*
 * Boss swarm unit assembled from child parts. SetBoss builds the unit and collects the child
 * AIBossPartController components. It gives each part an AIBossPart fetched once per part type for
 * the boss's threat level, then applies range and damage modifiers. Speed follows the heat timer
 * event. Each destroyed part is replaced by a pooled, disabled-looking copy and removed from the
 * list, and it can trigger a warp that switches the remaining parts' colliders. When no parts
 * remain, the boss is torn down. isBossActivated makes the GameManager boss activate and
 * deactivate calls happen once per change of state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class AIBossUnit : AISwarmingUnit
{
    [SerializeField][Space]
    private float bossActionRadiuos = 20f;

    [SerializeField]
    private float bossRangeModifer = 0.3f;

    [SerializeField]
    private float bossDamageModifer = 1;

    System.Action onBossDestroy;

    List<AIBossPartController> partsList;

    [SerializeField][Space]
    List<ParticleSystem> EnginesList;

    [Space][SerializeField]
    GameObject mapIconArrow;

    [SerializeField]
    SpriteRenderer mapIconSpriteRenderer;

    AIBossUnitMovement aIBossUnitMovement;
    AIBossBoostSystem aIBossBoostSystem;
    AIWarpManager aIWarpManager;



    Dictionary<AIBossPartTypes, AIBossPart> bossPartsDict;



    [SerializeField][Space]
    List<RewardPack> rewardPacksList;

    [SerializeField][Space]
    int bossRating;
    
    public bool isBossActivated;

    private void OnEnable()
    {
        aIBossBoostSystem = GetComponent<AIBossBoostSystem>();
        aIBossUnitMovement = GetComponent<AIBossUnitMovement>();
        aIWarpManager = GetComponent<AIWarpManager>();

        // The part cache is rebuilt on each enable, so part assets are fetched again after a
        // re-enable.
        bossPartsDict = new Dictionary<AIBossPartTypes, AIBossPart>();
    }

    protected override void DisableUnit()
    {
        base.DisableUnit();
        DeActivateUnit();
    }

    protected override void ActivateUnit()
    {
        base.ActivateUnit();
        if (!isBossActivated) { SceneSingleton<GameManager>.Instance.ActivateBoss(); }
        isBossActivated = true;
    }

    private void DeActivateUnit()
    {
        if(isBossActivated) { SceneSingleton<GameManager>.Instance.DectivateBoss(); }
        isBossActivated = false;
    }
    public void SetBoss(System.Action onBossDestroy)
    {
        BuildUnit();

        // The boss's action distance is replaced with bossActionRadiuos after BuildUnit, widening
        // the range at which the boss activates.
        actionDis = bossActionRadiuos; //to be able to high alert state.
        // The boss body keeps no core controllers of its own; its cores live on the parts.
        aICoreControllersList.Clear();
        this.onBossDestroy = new(onBossDestroy);

        partsList = new();
        partsList.AddRange(GetComponentsInChildren<AIBossPartController>().ToList());
        aIBossBoostSystem.SetboostActionRadius(bossActionRadiuos);

        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange += ChangeSpeed;

        // The boss stays still until the first heat timer event sets a speed.
        aIBossUnitMovement.ChangeSpeed(0);
        foreach (var item in partsList)
        {
            AIBossPart aIBossPart;
            // The first part of each type fetches the asset, and later parts of that type reuse
            // it, so all parts of one type share one AIBossPart.
            if (bossPartsDict.ContainsKey(item.GetAIBossPartTypes()))
            {
                aIBossPart = bossPartsDict[item.GetAIBossPartTypes()];
            }
            else
            {
                bossPartsDict.Add(item.GetAIBossPartTypes(), Singleton<AIDataStore>.Instance.GetAIBossPart(aIThreatLevel, item.GetAIBossPartTypes()));
                aIBossPart = bossPartsDict[item.GetAIBossPartTypes()];
            }


            item.SetBossPart(this, aIBossPart);
            item.BuildUnit();

            item.UpdateRange(bossRangeModifer);
            item.OverrideDamage(bossDamageModifer*SceneSingleton<GameMissionManager>.Instance.enemiesDamageModifier);
        }
    }
    public void PartDestroyed(AIBossPartController aIBossPart)
    {
        // This guard ignores reports that arrive after the last part has already been handled.
        if (partsList.Count == 0)
        {
            return;
        }

        //Spawn and Disable Part or Modify Part
        SpawnDisabledPart(aIBossPart);
        // The disabled copy is spawned before the part is removed and destroyed, because it copies
        // the part's sprite, flips and sorting.
        partsList.Remove(aIBossPart);
        Destroy(aIBossPart.gameObject);
 
        if (aIWarpManager != null)
        {
            // The warp manager gets the remaining part count plus callbacks that turn the
            // remaining parts' colliders off and back on.
            aIWarpManager.CheckWarp(partsList.Count,targetTransform, TurnPartsCollidersOff, TurnPartsCollidersOn);
        }

        if (partsList.Count == 0)
        {
            DestroyBoss();
        }

    }

    //call back from AIWarpManager
    private void TurnPartsCollidersOn()
    {
        foreach (var item in partsList)
        {
            item.TunrCollider(true);
        }
    }
    //call back from AIWarpManager
    private void TurnPartsCollidersOff()
    {
        foreach (var item in partsList)
        {
            item.TunrCollider(false);
        }
    }

 

    private void DestroyBoss()
    {
        mapIconArrow.SetActive(false);
        // Disabling the boost system triggers its OnDisable, which stops any running boost and its
        // engine sound.
        GetComponent<AIBossBoostSystem>().enabled = false;
        aISwarmingUnitMovement.enabled = false;

        SceneSingleton<ScrapsManager>.Instance.
            SpawnScraps(transform.position,
                        scrapsCount,
                        Singleton<AIDataStore>.Instance.GetScrapSpriteList(aIFaction));


        ParticlesSystem.PlayExplosionParticle(transform.position, explosionSize);

        foreach (var item in rewardPacksList)
        {
            SceneSingleton<RewardSystemManager>.Instance.SpawnRewardPack(transform.position, item, RarityTypes.Legendery);
        }

        foreach (var engine in EnginesList)
        {
            engine.Stop();
        }
        // The wreck moves to the Background sorting layer so it draws behind active objects.
        GetComponent<SortingGroup>().sortingLayerName = "Background";
        mapIconSpriteRenderer.color = Color.gray;

        transform.parent = null;

        Singleton<GameAchievementsManager>.Instance?.Add_BossKilled(aIThreatLevel);

        SceneSingleton<RatingSystemManager>.Instance.AddRating(RatingTypes.Boss, bossRating);

        // This is called before unsubscribing and invoking the callback, so GameManager learns the
        // boss is no longer active first.
        DeActivateUnit();
        SceneSingleton<GameHeatManager>.Instance.OnHeatTimerChange -= ChangeSpeed;

        onBossDestroy?.Invoke();

        GetComponent<TweenScaleDisable>().enabled = true;
        // From here the scale tween takes over and this component stops running.
        GetComponent<AIBossUnit>().enabled = false;
    }

    public void ChangeSpeed(float heatPercent)
    {

        // In a demo build a boss above 40% heat has its percent doubled. For example, 0.5 becomes
        // 1.0, which then reaches full speed.
        if (Singleton<DemoBuildManager>.Instance != null
                   && Singleton<DemoBuildManager>.Instance.IsDemoEnabled()
                   && aIThreatLevel == AIThreatLevel.Boss
                   && heatPercent > 0.4f)
        {
            heatPercent *= 2;
        }

        //If boss is actived from alarm, heat will be at 100%
        if (isBossActivated)
        {
            // An activated boss never drops below full speed. For example, 0.3 becomes 1, while
            // 1.2 stays 1.2 and so gets the overtime multiplier.
            aIBossUnitMovement.ChangeSpeed(heatPercent < 1 ? 1 : heatPercent);
        }
        else
        {
            aIBossUnitMovement.ChangeSpeed(heatPercent);
        }
    }

    void SpawnDisabledPart(AIBossPartController aIBossPart)
    {
       GameObject partObj= MasterPool.GetPos(PrefabTypes.AI_Part_Disabled, aIBossPart.transform.position, aIBossPart.transform.rotation);
        // The disabled copy is parented to the boss, so it moves and turns with it.
        partObj.transform.parent = transform;
        var thisSpRend = partObj.GetComponent<SpriteRenderer>();
        var spRend = aIBossPart.GetComponent<SpriteRenderer>();
        thisSpRend.sprite = spRend.sprite;
        thisSpRend.flipX = spRend.flipX;
        thisSpRend.flipY = spRend.flipY;
        thisSpRend.sortingLayerName = aIBossPart.GetComponent<SortingGroup>().sortingLayerName;
        thisSpRend.sortingOrder = aIBossPart.GetComponent<SortingGroup>().sortingOrder;
    }
}
