/*
 * Boss part unit. The part receives its owning AIBossUnit and data asset through SetBossPart.
 * BuildUnit then copies the asset's cores onto this part's core controllers and creates a radar,
 * so SetBossPart must be called before BuildUnit. TunrCollider switches both the collider and the
 * rigidbody simulation, letting the boss make its parts intangible during a warp. On destruction
 * the part drops scraps, plays an explosion, destroys each core, reports to the boss and removes
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIBossPartController : AIUnitController
{
    [SerializeField][Space][Header("AIBossPartController")]
    private AIBossPartTypes aIBossPartType;

    List<Core> coresList;

    AIBossUnit aIBossUnit;

    AIBossPart aIBossPart;

    [SerializeField]
    Collider2D partCollider;
    [SerializeField]
    Rigidbody2D rb;

    public AIBossPartTypes GetAIBossPartTypes()
    {
        return aIBossPartType;
    }
    private void Awake()
    {
        partCollider= GetComponent<Collider2D>();
        rb= GetComponent<Rigidbody2D>();
    }
    public void TunrCollider(bool isOn)
    {
        partCollider.enabled = isOn;
        // With simulated off, the rigidbody takes no part in physics, so the part neither collides
        // nor receives forces.
        rb.simulated = isOn;
    }

    public override void BuildUnit()
    {

        base.BuildUnit();
        SetCores();
        CreateCenteralizedRadar();
        
    }

    //this method is called independly.
    //Ex: Boss Disabled -> CheckWarp -> Disabled Parts -> Return Old Parts and Spawn New Parts (calling this method). -> RebulidUnit -> Spawn Cores
    public void SetBossPart(AIBossUnit aIBossUnit,AIBossPart aIBossPart)
    {
        this.aIBossUnit = aIBossUnit;
        this.aIBossPart = aIBossPart;
    }
    private void SetCores()
    {

        // The list is copied so the shared asset's list is not changed through this part.
        coresList = new(aIBossPart.coresList);

        // A count mismatch is only logged; the loop still runs over the asset's core count.
        if (coresList.Count != aICoreControllersList.Count)
        {
            Debug.LogError("Cores Count does not match the Boss Part");
        }

        for (int i = 0; i < coresList.Count; i++)
        {
            aICoreControllersList[i].BuildCore(coresList[i]);
            // Each core is built, activated against its own controller and then shown, in that
            // order.
            aICoreControllersList[i].GetCurrentCore().ActivateCore(aICoreControllersList[i]);
            aICoreControllersList[i].gameObject.SetActive(true);
        }
    }

    public override void DestroyUnit()
    {

        //BossPartDestroyed.

        SceneSingleton<ScrapsManager>.Instance.
            SpawnScraps(transform.position,
                        scrapsCount,
                        Singleton<AIDataStore>.Instance.GetScrapSpriteList(aIFaction));


        ParticlesSystem.PlayExplosionParticle(transform.position,explosionSize);

        foreach (AICoreController aICoreController in aICoreControllersList) { aICoreController.GetCurrentCore().DestroyCore(aICoreController); }

        // The boss is told before this object is destroyed, so it can still read the part's sprite
        // and transform.
        aIBossUnit.PartDestroyed(this);
        Destroy(gameObject);
    }
}
