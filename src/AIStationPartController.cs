/*
 * Turns a pooled station part into a working enemy. SetStationPart gives each child core its entry
 * from the AIStationPart asset, builds the unit through the base controller, and can replace the
 * part's radar with a shared one. It then applies the faction colour to the map icon. On
 * destruction it greys out and detaches the map icon, reports itself and its sprite to the owner's
 * callback, and goes back to the pool.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Behavior of a Station part for attacking the player.
/// Sets up its cores, faction colour and radar, and reports when it is destroyed.
/// </summary>
[RequireComponent(typeof(DestructibleObject))]
public class AIStationPartController : AIUnitController
{
    private SpriteRenderer spriteRenderer;
    [SerializeField] private SpriteRenderer mapIconSpriteRenderer;

    private AIStationPart aIStationPart;

    private Action<AIStationPartController, Sprite> OnPartDestroyed;

    public void SetStationPart(Action<AIStationPartController, Sprite> OnPartDestroyed, AIStationPart aIStationPart,
        RadarSystem radarSystem = null, AIFaction aIFaction = AIFaction.Red)
    {
        this.OnPartDestroyed = OnPartDestroyed;
        this.aIStationPart = aIStationPart;

        spriteRenderer = GetComponent<SpriteRenderer>();

        // Core data must be assigned before BuildUnit, because BuildUnit calls BuildCore on each
        // of these same controllers.
        SetCores();

        BuildUnit();
        // The controllers were found including inactive children, so cores that were switched off
        // by an earlier destruction are switched on again here.
        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            aICoreController.gameObject.SetActive(true);
        }

        // This runs after BuildUnit on purpose. BuildUnit resets the override flag and may create
        // its own central radar, which OverrideRadar then hands back to the pool.
        if (radarSystem != null)
        {
            OverrideRadar(radarSystem);
        }

        this.aIFaction = aIFaction;

        if (mapIconSpriteRenderer != null)
        {
            mapIconSpriteRenderer.color = Singleton<AIDataStore>.Instance.GetFactionColor(aIFaction);
        }

        // Shrinks the radar to 0.3 of its range, either on every core or on the central radar,
        // following the branches in UpdateRange.
        UpdateRange(.3f);
    }

    public AIThreatLevel GetPartThreatLevel()
    {
        return aIStationPart.aIThreatLevel;
    }

    private void SetCores()
    {
        aICoreControllersList = GetComponentsInChildren<AICoreController>(true).ToList();

        // Only logs on a mismatch. With fewer controllers than entries the extra entries are left
        // out; extra controllers keep whatever core they had.
        if (aIStationPart.coresList.Count != aICoreControllersList.Count)
        {
            Debug.LogError("AI Spawn Point Cores Count does not match the Station Level");
        }

        for (int i = 0; i < aIStationPart.coresList.Count && i < aICoreControllersList.Count; i++)
        {
            aICoreControllersList[i].core = aIStationPart.coresList[i];
        }
    }

    public void SetStationPartSprite()
    {
        spriteRenderer.sprite = Singleton<AIDataStore>.Instance.GetStationLevelSprite(aIFaction, aIThreatLevel);
    }


    public override void DestroyUnit()
    {
        foreach (AICoreController aICoreController in aICoreControllersList)
        {
            aICoreController.DisableCore();
            aICoreController.gameObject.SetActive(false);
        }

        if (mapIconSpriteRenderer != null)
        {
            mapIconSpriteRenderer.color = Singleton<AIDataStore>.Instance.GetDisabledColor();
            // The icon is moved to the part's parent so that it stays on the map as a disabled
            // marker after this object is pooled.
            mapIconSpriteRenderer.transform.parent = transform.parent;
        }

        // The sprite is read here, while the renderer still shows the part.
        OnPartDestroyed?.Invoke(this, spriteRenderer.sprite);
        DisableUnit();

        base.DestroyUnit();
    }

    public void DisableUnit()
    {
        // Dropping the reference first leaves base.DestroyUnit with a null radar, so a shared
        // radar from OverrideRadar is not returned to the pool with this part.
        ClearRadar();
        MasterPool.ReturnToPoolTransform(gameObject, aIStationPart.prefabType);
    }
}
