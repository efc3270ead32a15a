/*
 * Coordinates one patrol squad. On Awake it gathers its child units, registers itself with each
 * and builds them. While not chasing, it turns a direction arrow toward the movement target.
 * Chasing the player hides the arrow, switches the movement mode and recolors unit icons red. A
 * delayed call blocks stopping until ChaseDuration has passed; stopping then restores the arrow
 * and blue icons.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class AIPatrolManager : MonoBehaviour
{
    [SerializeField]
    private float squadDetectionRange = 10f;

    private List<AIPatrolUnit> units = new List<AIPatrolUnit>();

    private AIPatrolMovement aIPatrolMovement;
    [SerializeField]
    private GameObject arrowObject;

    private bool isChasingPlayer;
    private bool canBreakChasing;
    [SerializeField]
    private float ChaseDuration = 3f;

    public float GetSquadDetectionRange()
    {
        return squadDetectionRange;
    }

    private void Awake()
    {
        aIPatrolMovement = GetComponentInChildren<AIPatrolMovement>();
        SetUpUnits();
    }

    private void SetUpUnits() {
        units.AddRange(GetComponentsInChildren<AIPatrolUnit>());
        foreach(AIPatrolUnit aIPatrolUnit in units) {
            aIPatrolUnit.SetAIPatrolManager(this);
            aIPatrolUnit.BuildUnit();
        }
    }

    public void UnitDestroyed(AIPatrolUnitMovement aIUnitMovement){
        aIPatrolMovement.RemoveShip(aIUnitMovement);
    }

    /// <summary>
    /// The achievement counts only when destroyed is true. The spawner is notified if it exists,
    /// and the whole patrol object is destroyed either way.
    /// </summary>
    public void DestroyPatrol(bool destroyed)
    {
        if (destroyed)
        { 
            Singleton<GameAchievementsManager>.Instance?.Add_PatrolsDestroyed(1);
        }
        if(SceneSingleton<AIPatrolSpawner>.Instance != null)
        {
            SceneSingleton<AIPatrolSpawner>.Instance.PatrolDestroyed();
        }
        Destroy(gameObject);
    }

    private void FixedUpdate()
    {
        if (!isChasingPlayer)
        {
            ObjectSystem.RotateAt(arrowObject.transform, aIPatrolMovement.targetPoint);
        }
    }

    /// <summary>
    /// Repeated calls while chasing are ignored, so the delay that allows stopping is scheduled
    /// once per chase.
    /// </summary>
    public void StartChasingPlayer()
    {

        if (isChasingPlayer)
        {
            return;
        }
        arrowObject.SetActive(false);
        aIPatrolMovement.SetIsChasingPlayer(true);
        foreach (AIPatrolUnit aIPatrolUnit in units)
        {
            aIPatrolUnit.RefreshAIMapIconController(AIFaction.Red, AIThreatLevel.None);
        }
        isChasingPlayer = true;
        canBreakChasing = false;
        TweenController.DelayedCall(ChaseDuration, () => { CanBreakChasing(); });
    }

    /// <summary>
    /// Both checks must pass: the call is ignored during the first ChaseDuration seconds of a chase
    /// and whenever the squad is not chasing.
    /// </summary>
    public void StopChasingPlayer()
    {
        if (!canBreakChasing)
        {
            return;
        }

        if (!isChasingPlayer)
        {
            return;
        }
        arrowObject.SetActive(true);
        aIPatrolMovement.SetIsChasingPlayer(false);
        foreach (AIPatrolUnit aIPatrolUnit in units)
        {
            aIPatrolUnit.RefreshAIMapIconController(AIFaction.Blue, AIThreatLevel.None);
        }
        isChasingPlayer = false;
    }

    private void CanBreakChasing()
    {
        canBreakChasing = true;
    }
}
