/*
 * Core asset for a wall. It spawns a turret prefab as its art, shows a randomly flipped wall
 * sprite when previewed, and clears that sprite when its art is disabled. It has no enable or
 * disable behavior. Building and destruction only add or remove one from the wallCount tally when
 * targeting an enemy layer, and destruction also drops scraps.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Wall Core", menuName = "ScriptableObjects/New Core/Wall Core")]
public class WallCore : Core
{
    public Turret coreTurret                    = null;

    #region Core Functions
    public override void SpawnCoreObject(CoreController coreController)
    {
        if (coreTurret == null)
        {
            return;
        }

        coreController.SetCoreObject(Instantiate(coreTurret.turretObject, coreController.transform));
    }

    public override void PreviewCore(CoreController coreController, bool showPreview = false)
    {
        if (coreController.GetCoreObject() != null)
        {
            // When showPreview is false nothing changes, so a sprite set by an earlier preview
            // stays.
            if (showPreview)
            {
                // The spawned object's root must carry a SpriteRenderer.
                SpriteRenderer wallRenderer = coreController.GetCoreObject().GetComponent<SpriteRenderer>();

                wallRenderer.sprite = coreTurret.turretSprite;
                // Random.Range(0, 100) yields 0 to 99, so "> 50" holds for 49 of 100 values, and
                // each axis flips independently.
                wallRenderer.flipX = Random.Range(0, 100) > 50;
                wallRenderer.flipY = Random.Range(0, 100) > 50;
            }
        }
    }

    public override void DisableCoreArt(CoreController coreController)
    {
        if (coreController.GetCoreObject() != null)
        {
            coreController.GetCoreObject().GetComponent<SpriteRenderer>().sprite = null;
        }
    }

    public override void BuildCore(CoreController coreController)
    {
        if (Singleton<DetectionDataStore>.Instance.IsEnemyLayer(coreController.GetCoreTargetDetectionType()))
        {
            Singleton<GameAchievementsManager>.Instance?.Add_AchievementTypes(AchievementTypes.wallCount, 1);
        }
    }

    public override void DestroyCore(CoreController coreController)
    {
        // The base call drops scraps before the tally falls.
        base.DestroyCore(coreController);

        if (Singleton<DetectionDataStore>.Instance.IsEnemyLayer(coreController.GetCoreTargetDetectionType()))
        {
            Singleton<GameAchievementsManager>.Instance?.Add_AchievementTypes(AchievementTypes.wallCount, -1);
        }
    }

    public override void DisableCore(CoreController coreController)
    {

    }

    public override void ActivateCore(CoreController coreController)
    {

    }

    public override Sprite GetCoreSprite()
    {
        return coreTurret.turretSprite;
    }
    #endregion
}
