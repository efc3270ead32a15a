/*
 * Tracks the player's built cores in a list, enforces the build cap from PlayerDataStore, and
 * passes refresh, build-mode and highlight calls on to each core controller. Adding or removing a
 * core changes game heat, refreshes both radars through PlayerCenterRadar and updates the
 * "built/max" count in the UI. The main core is stored apart from the list, and its health is
 * recomputed from the turret core's bonus percentages. Loops skip entries that compare equal to
 * null, which in Unity includes destroyed objects.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;

public class PlayerCoresManager : SceneSingleton<PlayerCoresManager>
{
    [SerializeField]
    private List<CoreController> currentCores = new List<CoreController>();

    [SerializeField]
    public GameObject coresUI;
    [SerializeField]
    private TextMeshProUGUI coresBuildCountText;

    private CoreController mainCore;

    private void Start()
    {
        // The panel starts hidden by scaling it from 1 down to 0.
        SetUIState(false);
    }

    public void SetUIState(bool isShown)
    {
        if (isShown)
        {
            RefreshUI();
            TweenController.ScaleV3(coresUI.transform, 0, 1, TweenDuration.Very_Short);
        } else
        {
            TweenController.ScaleV3(coresUI.transform, 1,0, TweenDuration.Very_Short);
        }
    }

    public void RefreshUI()
    {
        // For example, 12 cores with a cap of 60 shows "12/60".
        coresBuildCountText.text = currentCores.Count.ToString() + "/" + Singleton<PlayerDataStore>.Instance.GetMaxBuiltCores().ToString();
    }

    public int GetCoresCount()
    {
        return currentCores.Count;
    }

    public bool CanAddCore(int count = 1)
    {
        // The cap is inclusive: with 58 cores, adding 2 gives 60 and returns true, while adding 3
        // gives 61 and returns false.
        count += currentCores.Count;
        return count <= Singleton<PlayerDataStore>.Instance.GetMaxBuiltCores();
    }

    public bool CanWallCores(int count = 1)
    {
        // Counts the cores whose CanAddWall returns true and passes when at least count of them
        // qualify, so a count of zero returns true even with no cores.
        int moduleCoresCount = 0;
        foreach (CoreController core in currentCores)
        {
            if (core != null && core.CanAddWall())
            {
                moduleCoresCount += 1;
            }
        }

        return moduleCoresCount >= count;
    }

    public void AddCoreController(CoreController controller)
    {
        ParticlesSystem.PlayParticle(controller.transform.position, PrefabTypes.Particle_CoreBuilt);
        TweenController.PunchScale(controller.transform, 0.1f, TweenDuration.Very_Short);
        currentCores.Add(controller);
        // Heat rises by the core's coreHeat here and RemoveCoreController subtracts the same
        // field, so an add and a remove of an unchanged core cancel out.
        GameHeatManager.Instance.ChangeHeat(controller.GetCurrentCore().coreHeat);
        // Rating is awarded only on add; removal does not take it back.
        RatingSystemManager.Instance.AddRating(RatingTypes.PartsBuilt, controller.GetCurrentCore().coreRatePrize);

        // Both radars are toggled so they pick up the changed set of cores.
        PlayerCenterRadar.Instance.UpdateRadars();

        this.RefreshUI();
    }

    public void RemoveCoreController(CoreController controller)
    {
        ParticlesSystem.PlayExplosionParticle(controller.transform.position, 0.5f);
        currentCores.Remove(controller);
        GameHeatManager.Instance.ChangeHeat(-controller.GetCurrentCore().coreHeat);

        PlayerCenterRadar.Instance.UpdateRadars();

        this.RefreshUI();
    }

    public void DestroyAllCores()
    {
        // A copy is iterated so that any removal from currentCores during DestroyCore cannot break
        // the enumerator.
        foreach (CoreController core in new List<CoreController>(this.currentCores))
        {
            if (core != null)
            {
                core.DestroyCore();
            }
        }
    }

    /// <summary>
    /// Refresh Cores
    /// </summary>
    public void RefreshCores()
    {
        foreach (CoreController core in currentCores)
        {
            if (core != null)
            {
                core.RefreshCore();
            }
        }
    }

    /// <summary>
    /// Only controllers whose current core is this same Core are refreshed; AddLevelUpReward uses
    /// this for each core a reward lists.
    /// </summary>
    public void RefreshCores(Core core)
    {
        foreach (CoreController controller in currentCores)
        {
            if (controller != null && controller.GetCurrentCore() == core)
            {
                controller.RefreshCore();
            }
        }
    }

    public void RefreshCoresHealth()
    {
        foreach (CoreController core in currentCores)
        {
            if (core != null)
            {
                core.RefreshCoreHealth();
            }
        }
    }

    public void EnterBuildMode()
    {
        // Moves this object's SortingGroup to the "Build Mode" layer, and ExitBuildMode restores
        // "Blocks". A SortingGroup component must be on the same object.
        this.GetComponent<SortingGroup>().sortingLayerName = "Build Mode";

        foreach (CoreController core in currentCores)
        {
            if (core != null)
            {
                core.EnterBuildMode();
            }
        }
    }

    public void ExitBuildMode()
    {
        this.GetComponent<SortingGroup>().sortingLayerName = "Blocks";

        foreach (CoreController core in currentCores)
        {
            if (core != null)
            {
                core.ExitBuildMode();
            }
        }
    }

    public void HighLightCores(CoreController holdedCore)
    {
        foreach (CoreController core in currentCores)
        {
            if (core != null)
            {
                this.HighLightCore(core, holdedCore);
            }
        }
    }

    public void HighLightCores(Core holdedCore)
    {
        foreach (CoreController core in currentCores)
        {
            if (core != null)
            {
                this.HighLightCore(core, holdedCore);
            }
        }
    }

    public void DisableHighLightCores()
    {
        foreach (CoreController core in currentCores)
        {
            if (core != null)
            {
                core.DisableHighLightCore(true);
            }
        }
    }

    private void HighLightCore(CoreController currentCoreController, CoreController holdedCoreController, bool isBuildingMode = false)
    {
        // Resolves the held controller's Core and hands it to the Core overload, so both public
        // HighLightCores overloads share one rule.
        Core holdedCore = holdedCoreController.GetCurrentCore();

        HighLightCore(currentCoreController, holdedCore, isBuildingMode);
    }

    private void HighLightCore(CoreController currentCoreController, Core holdedCore, bool isBuildingMode = false)
    {
        Core currentCore = currentCoreController.GetCurrentCore();

        // Do we have in hands a Chip Core or an Ammo Core
        if (holdedCore is ChipCore)
        {
            // We have in hand a Chip Core

            // Check if the current core is a chip core and skip using it
            if (currentCore is ChipCore)
            {
                // Two chip cores never highlight each other.
                return;
            }

            ChipTypes holdedCoreChipType = ((ChipCore)holdedCore).GetCoreChipType();
            // A held chip core lights a placed non-chip core when that placed core accepts the
            // chip's type.
            if (currentCore.CanBeHighlighted(holdedCoreChipType))
            {
                currentCoreController.HighLightCore();
            }
        }
        else
        {
            // Current Core is a Chip Core
            if (currentCore is ChipCore)
            {
                // This is the reverse case, a non-chip core held over a placed chip core. When
                // neither core is a chip core, nothing is highlighted.
                ChipTypes currentCoreChipType = ((ChipCore)currentCore).GetCoreChipType();
                if (holdedCore.CanBeHighlighted(currentCoreChipType))
                {
                    currentCoreController.HighLightCore();
                }
            }
        }
    }

    public void SetMainCoreController(CoreController mainCore)
    {
        this.mainCore = mainCore;
    }

    public CoreController GetMainCoreController()
    {
        return this.mainCore;
    }

    public void RefreshMainCoreHealth()
    {
        // The percent is the main-core health bonus plus the level-up health bonus of the turret
        // core. mainCore must already be set through SetMainCoreController, because it is
        // dereferenced below.
        float HealthPercent = Singleton<PlayerDataStore>.Instance.GetMainCoreHealthPercent(PlayerTurretManager.Instance.GetTurretCore());
        float newHealth = UnityEngineSystem.CalcPercent(mainCore.GetCurrentCore().CoreHealth, HealthPercent);
        this.mainCore.UpdateCoreHealth(newHealth);
    }
}
