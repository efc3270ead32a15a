/*
 * A patrol ship that reports to its AIPatrolManager. It applies the mission damage modifier when
 * built. Any health damage makes the whole squad start chasing. On destruction it tells the
 * manager which movement component to drop, before the base teardown.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(AIPatrolUnitMovement))]
public class AIPatrolUnit : AIUnitController
{
    [Space]
    private AIPatrolManager aIPatrolManager = default;

    private AIPatrolUnitMovement aIPatrolUnitMovement = default;

    public override void BuildUnit()
    {
        base.BuildUnit();
        aIPatrolUnitMovement = GetComponent<AIPatrolUnitMovement>();

        //Modifier
        OverrideDamage(SceneSingleton<GameMissionManager>.Instance.enemiesDamageModifier);

        // Any damage, whatever the remaining health, switches the squad to chase mode.
        unitObject.SetOnHealthDamageAction(OnHealthDamage);
    }

    public void SetAIPatrolManager(AIPatrolManager aIPatrolManager)
    {
        this.aIPatrolManager = aIPatrolManager;
    }

    public override void DestroyUnit()
    {
        aIPatrolManager.UnitDestroyed(aIPatrolUnitMovement);
        base.DestroyUnit();
    }

    public void OnHealthDamage(float currentHealth)
    {
        aIPatrolManager.StartChasingPlayer();
    }
}
