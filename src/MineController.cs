/*
 * Runs one placed mine. SetMine configures a pooled mine with its asset, target detection type,
 * the turret's chips and an optional callback, and counts it in the mines achievement. When a
 * damageable collider of the target type enters the trigger, the mine damages it and reports to
 * the callback. It then fires any Shrapnel or Exploding chip effects, plays an explosion and goes
 * back to its pool, leaving the count and the MinesManager.
 */
using UnityEngine;

public class MineController : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    [SerializeField]
    private float mineSize = 0.5f;

    private DetectionType mineTargetDetectionType;

    private System.Action<MineController> OnMineDestroyed;

    private ChipsContainer chipsContainer;
    private ChipsContainer mineChipsContainer;

    private Mine currentMine;

    private Transform mineTransform;

    public void SetMine(Mine currentMine, DetectionType mineTargetDetectionType, ChipsContainer chipsContainer, System.Action<MineController> OnMineDestroyed = null)
    {
        mineTransform = transform;

        this.mineTargetDetectionType = mineTargetDetectionType;
        this.currentMine = currentMine;

        // The callback is replaced on each set, so a pooled mine never calls the owner of its
        // previous use.
        if (OnMineDestroyed != null)
            this.OnMineDestroyed = new System.Action<MineController>(OnMineDestroyed);
        else
            this.OnMineDestroyed = null;

        this.chipsContainer = chipsContainer;
        // The asset's chips limit which of the turret's chips this mine can use; see IsChipActive.
        mineChipsContainer = currentMine.activatableChips;

        if (spriteRenderer == null)
            spriteRenderer = GetComponent<SpriteRenderer>();

        spriteRenderer.sprite = currentMine.mineSprite;

        TweenController.KillTweens(mineTransform);
        // Killing running tweens first lets a reused mine restart its grow-in from scale 0 to
        // mineSize.
        TweenController.Scale(mineTransform, 0, mineSize, TweenDuration.Short);

        GameAchievementsManager.Instance?.Add_AchievementTypes(AchievementTypes.minesCount, 1);
    }

    public PrefabTypes GetMinePrefab()
    {
        return currentMine.minePrefab;
    }

    public void UpdateMineChipsContainer(ChipsContainer chipsContainer)
    {
        this.chipsContainer = chipsContainer;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        IDetectable detectable = other.GetComponent<IDetectable>();
        if (detectable == null)
            return;

        if (detectable.IsDetectionType(mineTargetDetectionType))
        {
            IDamageable damageable = other.GetComponent<IDamageable>();
            if (damageable == null)
                return;

            damageable.TakeDamage(currentMine.GetMineDamage(other.gameObject));

            // The callback runs before DestroyMine, so the owner drops the mine from its list
            // before it returns to the pool.
            if (OnMineDestroyed != null)
                OnMineDestroyed(this);

            DestroyMine(other.gameObject);
        }
    }

    public void DestroyMine(GameObject target)
    {
        if (IsChipActive(ChipTypes.Shrapnel))
            ChipsDataStore.Instance.ActivateShrapnel(target, currentMine.mineDamage, mineTargetDetectionType, chipsContainer.GetChipLevel(ChipTypes.Shrapnel));

        if (IsChipActive(ChipTypes.Exploding))
            ChipsDataStore.Instance.ActivateExplosion(mineTransform.position, currentMine.mineDamage, mineTargetDetectionType, chipsContainer.GetChipLevel(ChipTypes.Exploding));

        ParticlesSystem.PlayExplosionParticle(mineTransform.position, mineSize);

        DisableMine();
    }

    public void DisableMine()
    {
        // Undoes the count added in SetMine.
        GameAchievementsManager.Instance?.Add_AchievementTypes(AchievementTypes.minesCount, -1);

        SceneSingleton<MinesManager>.Instance?.RemoveMine(this);

        // Goes back to the pool of the prefab it was taken from.
        MasterPool.ReturnToPoolTransform(gameObject, GetMinePrefab());
    }

    public bool IsChipActive(ChipTypes chipType)
    {
        if (chipsContainer == null)
            return false;

        // A chip works only when both the turret's container and the mine asset's container
        // activate it; the level comes from the turret's container.
        return chipsContainer.IsChipActivated(chipType) && mineChipsContainer.IsChipActivated(chipType);
    }
}
