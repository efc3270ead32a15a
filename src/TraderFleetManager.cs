/*
 * Drives a fleet of child TraderUnits in one of two modes, chosen by whether bHModeManager or
 * gAModeManager is assigned. Setup collects and builds the units and gives each a move target
 * under fleetMovementHolder. FixedUpdate moves that holder toward or away from fleetTarget, so the
 * units follow their targets. Each unit's destruction calls UnitDestroyed, which updates
 * fleetPercent and can end the game. WarpFleet runs a coroutine that turns off physics, shrinks
 * the units, moves the holder near the player and scales them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TraderFleetManager : MonoBehaviour
{
    [SerializeField]
    private BHModeManager bHModeManager;
    [SerializeField]
    private GAModeManager gAModeManager;

    [Space]
    [SerializeField]
    private LayerMask fleetLayerMask;

    [SerializeField]
    private List<Sprite> tradersSpritesList;

    [Space]
    [SerializeField]
    private List<SpriteRenderer> mapIconSpriteRenderersList;

    [Header("Movement")]
    [SerializeField]
    private Transform fleetTarget;
    [SerializeField]
    private Transform playerTransform;
    [SerializeField]
    private float movingSpeed;
    /// <summary>
    /// +1 moves toward fleetTarget and -1 moves away, set from runAway in Setup.
    /// </summary>
    private float movingModifier;

    [Space]
    [Header("Fleet")]
    [SerializeField]
    private Transform fleetMovementHolder;
    [SerializeField]
    private int currentUnits;
    [SerializeField]
    private List<TraderUnit> units;

    [Space]
    [Header("Warping")]
    [SerializeField]
    private bool allowWarping;
    [SerializeField]
    private bool isWarping;
    /// <summary>
    /// Filled in ListTraders and toggled together by ActiveUnits during a warp.
    /// </summary>
    [SerializeField]
    private List<Rigidbody2D> unitsRB;
    [SerializeField]
    private List<Collider2D> unitsColl;

    [Space]
    [Header("Gardian Angle Mode")]
    [SerializeField]
    private Transform gardianAngleTarget;
    [SerializeField]
    private float disFromTargetToWin;
    [SerializeField]
    private float disFromPlayerToMove;
    /// <summary>
    /// Makes the guardian-mode win call EndGame only once, although FixedUpdate keeps checking.
    /// </summary>
    private bool won = false;

    /// <summary>
    /// With no target given, the fleet heads for gardianAngleTarget.
    /// </summary>
    public void Setup(bool runAway, Transform target = null)
    {
        playerTransform = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();

        if(target != null)
        {
            fleetTarget = target;
        } else
        {
            fleetTarget = gardianAngleTarget;
        }
        if (runAway)
        {
            movingModifier = -1f;
        }
        else
        {
            movingModifier = 1f;
        }

        // Must run before the icon loop, because ListTraders rebuilds mapIconSpriteRenderersList.
        ListTraders();
        foreach(SpriteRenderer mapIcon in mapIconSpriteRenderersList)
        {
            SceneSingleton<GameMissionManager>.Instance.SetMapIcon(mapIcon);
        }


        fleetPercent = 1f;
    }

    private void ListTraders()
    {
        mapIconSpriteRenderersList = new List<SpriteRenderer>();
        units.Clear();
        units.AddRange(GetComponentsInChildren<TraderUnit>()); 
        currentUnits = units.Count;

        foreach (TraderUnit unit in units)
        {
            unit.gameObject.layer = Singleton<DetectionDataStore>.Instance.GetLayerNumber(fleetLayerMask);
            unit.BuildUnit();

            // Each unit gets its own empty target at its current position under the holder. Moving
            // the holder then moves every target while keeping the formation offsets.
            GameObject moveTarget = new GameObject();
            moveTarget.transform.SetParent(fleetMovementHolder);
            moveTarget.transform.position = unit.transform.position;
            unit.GetComponent<TraderUnitMovement>().SetMoveTarget(moveTarget.transform);

            unit.SetOnUnitDestroy(UnitDestroyed);

            unitsRB.Add(unit.GetComponent<Rigidbody2D>());
            unitsColl.Add(unit.GetComponent<Collider2D>());

            // Indexes by the integer value of the threat level; tradersSpritesList needs an entry
            // for each value in use.
            unit.GetComponent<SpriteRenderer>().sprite = tradersSpritesList[(int)unit.GetAIThreatLevel()];
            mapIconSpriteRenderersList.Add(unit.GetMapIcon());
            // Guardian mode shows health bars, while the other mode makes units drop reward packs.
            if(gAModeManager != null)
            {
                unit.ActivateHealthBar();
            }
            if (bHModeManager != null)
            {
                unit.isSpawnRewardPack = true;
            }
        }
    }

    private void FixedUpdate()
    {
        if (fleetTarget == null) { return; } 

        if (bHModeManager != null)
        {
            Vector3 dirVector = (fleetTarget.position - fleetMovementHolder.position).normalized;
            // Moves speed × modifier × step; with movingSpeed 2, runAway set and a 0.02 s step,
            // that is 0.04 away from the target.
            fleetMovementHolder.Translate(dirVector * (movingSpeed* movingModifier) * Time.fixedDeltaTime);
        }

        if(gAModeManager != null)
        {
            // In guardian mode the fleet moves only while the player is closer than
            // disFromPlayerToMove.
            if (Vector3.Distance(fleetMovementHolder.position, playerTransform.position) < disFromPlayerToMove)
            {
                Vector3 dirVector = (fleetTarget.position - fleetMovementHolder.position).normalized;
                fleetMovementHolder.Translate(dirVector * (movingSpeed * movingModifier) * Time.fixedDeltaTime);
            }
            if (Vector3.Distance(fleetMovementHolder.position, gardianAngleTarget.position) < disFromTargetToWin)
            {
                if (!won)
                {
                    won = true;
                    SceneSingleton<GameManager>.Instance.EndGame(true);
                }
            }
        }
    }

    /// <summary>
    /// Destroyed units are deactivated rather than removed, so only active ones are candidates;
    /// returns null when none are left.
    /// </summary>
    public GameObject GetRandomUnit()
    {
        List<GameObject> objects = new List<GameObject>();
        foreach (TraderUnit unit in units)
        {
            if (unit.gameObject.activeSelf)
            {
                objects.Add(unit.gameObject);
            }
        }

        if (objects.Count == 0)
        {
            return null; 
        }
        else
        {
            return objects[UnityEngine.Random.Range(0, objects.Count)];
        }
    }

    #region Events

    /// <summary>
    /// Example: 4 units, one lost, gives fleetPercent 0.75. In the other mode every loss passes the
    /// new percent to SpawnBossesFleet, and losing all units ends the game as a win. In guardian
    /// mode, losing all units ends it as a loss.
    /// </summary>
    private void UnitDestroyed()
    {
        currentUnits--;
        fleetPercent = (float)currentUnits / (float)units.Count;
        if(bHModeManager != null)
        {
            bHModeManager.SpawnBossesFleet(fleetPercent);
            // The exact comparison works because currentUnits reaching 0 gives exactly 0 / n = 0.
            if (fleetPercent == 0)
            {
                SceneSingleton<GameManager>.Instance.EndGame(true);
            }
        }
        if (gAModeManager != null && fleetPercent == 0)
        {
            SceneSingleton<GameManager>.Instance.EndGame(false);
        }
    }

    #endregion

    public int GetTraderSurvivedCount()
    {
        return currentUnits;
    }

    public float fleetPercent = 1f;

    #region Warping

    /// <summary>
    /// Ignored when warping is disabled or a warp is already running.
    /// </summary>
    public void WarpFleet(float fleetWarpDistance)
    {
        if (!allowWarping) { return; }
        if (isWarping) { return; }
        StartCoroutine(IWarpFleet(fleetWarpDistance));
    }

    /// <summary>
    /// Only active units are warped. After the 2 s wait the holder is placed on a random edge
    /// around the player at the given distance. After one more frame each unit snaps onto its
    /// target, which moved with the holder, and scales back in.
    /// </summary>
    private IEnumerator IWarpFleet(float fleetWarpDistance)
    {
        ActiveUnits(false);
        // Set before the first yield, so any WarpFleet call during the coroutine is rejected.
        isWarping = true;
        foreach (TraderUnit unit in units)
        {
            if (unit.gameObject.activeSelf)
            {
                unit.GetComponent<AIUnitMovement>().IsWarping(true);
                MasterPool.GetPos(PrefabTypes.Particle_Warp, unit.transform.position, default(Quaternion));
                TweenController.Scale(unit.transform, 1, 0, TweenDuration.Short, false
                    , () => {
                        Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.AI_Warp);
                    });
            }
        }
        yield return new WaitForSeconds(2);
        ObjectSystem.SetOnRandomEdgePos(fleetMovementHolder, playerTransform, fleetWarpDistance, 5f);
        yield return new WaitForEndOfFrame();

        foreach (TraderUnit unit in units)
        {
            if (unit.gameObject.activeSelf)
            {
                unit.GetComponent<AIUnitMovement>().IsWarping(false);
                unit.GetComponent<TraderUnitMovement>().SnapToTarget();
                TweenController.Scale(unit.transform, 0, 1, TweenDuration.Short, false, null);
            }
        }
        ActiveUnits(true);
        isWarping = false;
    }

    /// <summary>
    /// simulated false takes each rigidbody out of the physics simulation, and colliders are
    /// disabled alongside.
    /// </summary>
    private void ActiveUnits(bool isActive)
    {
        foreach (Rigidbody2D unitRB in unitsRB)
        {
            unitRB.simulated = isActive;
        }
        foreach (Collider2D unitCol in unitsColl)
        {
            unitCol.enabled = isActive;
        }
    }

    #endregion
}
