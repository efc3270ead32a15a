/*
 * Spawns a wave of pooled swarming units, places the manager either between two transforms or on a
 * random edge around a target, and gives each unit its own formation slot. FormFleetFormation
 * builds one empty slot object per unit under fleetPossHolder. It lays the slots out in rings by
 * formation size and hands each unit its slot through SetBossFleetTransform. FixedUpdate then
 * moves fleetPossHolder onto targetTransform every physics step, so all slots follow the target
 * together. BuildFleetUnits routes every unit's destruction to WaveShipDestroyed, which counts
 * survivors down and, at zero, runs onWaveDestroyed and destroys the wave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIFleetManager : MonoBehaviour
{
    /// <summary>
    /// Runs once when the last unit of the wave is destroyed; filled by the setup methods or
    /// AddAction.
    /// </summary>
    private Action onWaveDestroyed;

    [SerializeField]
    private GameObject fleetPossHolder;

    /// <summary>
    /// After SetUp this is re-parented onto the first unit, so it rides on that unit rather than on
    /// this object.
    /// </summary>
    [SerializeField]
    private GameObject fleetCenter;
    private GameObject waveCenter;

    private List<AISwarmingUnit> units;
    /// <summary>
    /// Starts at units.Count and drops by one per destroyed unit.
    /// </summary>
    private int survivingUnitNum;

    private Transform targetTransform;

    private float speed = 5;
    private float rotOffset = 90;

    [Space]
    [Header("Testing")]
    [SerializeField]
    private List<PrefabTypes> prefabUnits;
    /// <summary>
    /// When set, each formation slot gets a SpriteRenderer showing testSprite, making the slots
    /// visible.
    /// </summary>
    [SerializeField]
    private bool addSprite;
    [SerializeField]
    private Sprite testSprite;

    /// <summary>
    /// Applied only to units without an AIBossUnit component.
    /// </summary>
    private AIFaction fleetAIFaction;

    public void SetUpInMiddle(List<PrefabTypes> unitsPrefabsType,
        Transform targetTransform,
        Transform secondTargetTransform,
        Action onWaveDestroyed = null,
        bool changeSpeedWithHeat = false,
        AIFaction fleetAIFaction = AIFaction.Red)
    {
        this.targetTransform = targetTransform;
        this.fleetAIFaction = fleetAIFaction;

        // Assigning replaces any earlier callback; passing null keeps the existing one.
        if (onWaveDestroyed != null)
        {
            this.onWaveDestroyed = new Action(onWaveDestroyed);
        }

        // The manager is placed relative to both targets, with 0.5 passed as the blend value.
        ObjectSystem.SetBetweenTwoPoints(transform, targetTransform.position, secondTargetTransform.position, 0.5f);

        SetUp(unitsPrefabsType, changeSpeedWithHeat);
    }

    public void SetUpRadius(List<PrefabTypes> unitsPrefabsType,
        Transform targetTransform,
        float spawningRadius,
        Action onWaveDestroyed = null,
        bool changeSpeedWithHeat = false,
        AIFaction fleetAIFaction = AIFaction.Red)
    {
        this.targetTransform = targetTransform;
        this.fleetAIFaction = fleetAIFaction;

        if (onWaveDestroyed != null)
        {
            this.onWaveDestroyed = new Action(onWaveDestroyed);
        }

        ObjectSystem.SetOnRandomEdgePos(transform, targetTransform, spawningRadius, 5);

        SetUp(unitsPrefabsType, changeSpeedWithHeat);
    }

    /// <summary>
    /// The order matters: units come from the pool, the survivor count is set, fleetCenter is
    /// attached to units[0], slots are formed, and then units are built. The list must be non-empty
    /// because units[0] is read.
    /// </summary>
    public void SetUp(List<PrefabTypes> unitsPrefabsType, bool changeSpeedWithHeat = false)
    {
        units = new List<AISwarmingUnit>();
        foreach(PrefabTypes unitType in unitsPrefabsType)
        {
            // Pulled with a null parent; each prefab must carry an AISwarmingUnit component.
            GameObject unit = MasterPool.Get(unitType, null);
            units.Add(unit.GetComponent<AISwarmingUnit>());
        }
        survivingUnitNum = units.Count;

        fleetCenter.transform.parent = units[0].transform;
        fleetCenter.transform.localPosition = Vector2.zero;

        FormFleetFormation();

        BuildFleetUnits(changeSpeedWithHeat);
    }

    /// <summary>
    /// Combines with any existing callback, so several listeners run in the order they were added.
    /// </summary>
    public void AddAction(Action action)
    {
        if(onWaveDestroyed != null)
        {
            onWaveDestroyed += action;
        }
        else
        {
            onWaveDestroyed = new Action(action);
        }
    }

    /// <summary>
    /// Groups units by formationSize, largest size first on the innermost ring. Example: sizes {2,
    /// 2, 1} give dicKey [2, 1] and baseDis 3. The two size-2 units sit at radius 3, half a turn
    /// apart. baseDis then becomes 5, and the size-1 unit sits at radius 5.
    /// </summary>
    private void FormFleetFormation()
    {
        Dictionary<float, List<AISwarmingUnit>> formationSizeDic = new Dictionary<float, List<AISwarmingUnit>>();
        List<float> dicKey = new List<float>();
        foreach (AISwarmingUnit unit in units)
        {
            if (formationSizeDic.ContainsKey(unit.formationSize))
            {
                formationSizeDic[unit.formationSize].Add(unit);
            } 
            else
            {
                formationSizeDic.Add(unit.formationSize, new List<AISwarmingUnit>());
                formationSizeDic[unit.formationSize].Add(unit);
                dicKey.Add(unit.formationSize);
            }
        }
        dicKey.Sort();
        dicKey.Reverse();

        float baseDis = dicKey[0] + 1;
        float angleOffset = 0;
        foreach(float sizeKey in dicKey)
        {
            // A new random offset is drawn for each ring, rotating that ring's slots.
            angleOffset = UnityEngine.Random.Range(45f, 90f);
            for (int i = 0; i < formationSizeDic[sizeKey].Count; i++)
            {
                // Spaces the ring evenly: with 4 units the angles are 0, π/2, π and 3π/2 before
                // the offset is added.
                float radian = i * Mathf.PI * 2f / formationSizeDic[sizeKey].Count;
                radian += angleOffset;
                Vector2 newPos = new Vector2(Mathf.Cos(radian) * baseDis, Mathf.Sin(radian) * baseDis);
                // Small random jitter from GetRandomPosInCircle, with a radius argument of 0.25.
                newPos += (Vector2)ObjectSystem.GetRandomPosInCircle(Vector2.zero, 0.25f);

                // A new slot GameObject is created per unit on every SetUp call.
                GameObject possObject = new GameObject();
                possObject.transform.SetParent(fleetPossHolder.transform);
                possObject.transform.localPosition = newPos;
                if (addSprite)
                {
                    possObject.AddComponent<SpriteRenderer>();
                    possObject.GetComponent<SpriteRenderer>().sprite = testSprite;
                }
                formationSizeDic[sizeKey][i].SetBossFleetTransform(possObject.transform);
            }
            // The next ring's radius grows by this ring's size key.
            baseDis += sizeKey;
        }
    }

    /// <summary>
    /// Boss units register through SetBoss and keep their own faction; other units get
    /// fleetAIFaction and an on-destroy action. Both routes end in WaveShipDestroyed.
    /// </summary>
    private void BuildFleetUnits(bool changeSpeedWithHeat = false)
    {
        foreach (AISwarmingUnit unit in units)
        {
            AIBossUnit bossUnit = unit.GetComponent<AIBossUnit>();
            if (bossUnit != null)
            {
                bossUnit.BuildUnit();
                bossUnit.SetBoss(WaveShipDestroyed);
                // The boost system is optional and is aimed at this manager's parent transform.
                unit.GetComponent<AIBossBoostSystem>()?.SetTargetTransfrom(transform.parent);
                if (changeSpeedWithHeat)
                {
                    bossUnit.GetComponent<AIBossUnitMovement>().AllowChangeSpeedWithHeat();
                }
            } 
            else
            {
                unit.SetAIFaction(fleetAIFaction);
                unit.BuildUnit();
                unit.SetOnDestroyAction(WaveShipDestroyed);
            }
        }

        // In endless missions the heat percent is added to engine power for every unit with
        // AIUnitMovement; heat of zero or less skips this.
        if (SceneSingleton<GameMissionManager>.Instance.IsMissionEndless())
        {
            float heatPercent = SceneSingleton<GameMissionManager>.Instance.GetMissionEndlessSpeedHeat();
            if (heatPercent <= 0) { return; }
            foreach (AISwarmingUnit unit in units)
            {
                AIUnitMovement movement = unit.GetComponent<AIUnitMovement>();
                if (movement != null)
                {
                    movement.AddEnginePowerPercent(heatPercent);
                }
            }
        }
    }

    /// <summary>
    /// With 3 units, the third call brings the count to 0 and ends the wave. Later calls take it
    /// below zero without firing again, because the check is an exact equality.
    /// </summary>
    private void WaveShipDestroyed()
    {
        survivingUnitNum--;
        if (survivingUnitNum == 0) 
        {
            if (onWaveDestroyed != null) { onWaveDestroyed(); }
            // fleetCenter is no longer a child of this object, so it is destroyed separately.
            if (fleetCenter != null) { Destroy(fleetCenter.gameObject); }
            Destroy(gameObject); 
        }
    }

    private void FixedUpdate()
    {
        // Reads targetTransform without a null check; the two public setup methods assign it
        // before SetUp.
        fleetPossHolder.transform.position = targetTransform.position;
    }

    public Transform GetFleetCenter()
    {
        return fleetCenter.transform;
    }
}
