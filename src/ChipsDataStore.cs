/*
 * Holds per-level chip tuning lists set in the inspector and turns a chip level into values,
 * always reading index level minus one through ListSystem.GetClampObject. The Mammoth getters
 * scale an input by a percent boost. The chain, shrapnel and explosion methods spawn pooled
 * projectiles or trigger an explosion. Shrapnel and explosion damage are further multiplied by a
 * player modifier built from PlayerDataStore's damage modifier and its core damage percent.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChipsDataStore : Singleton<ChipsDataStore>
{
	[Space, Header("Mammoth")]
	[SerializeField] List<float> MammothAreaPercentBoost;
	[SerializeField] List<float> MammothDamagePercentBoost;
	[SerializeField] List<float> MammothProjectileSizePercentBoost;

	[Space, Header("Chain")]
	[SerializeField] RadarConfiguration chainProjectileRCT;
	[SerializeField] List<int> chainTargetJumpCount;
	[SerializeField] List<float> chainTargetRange;
	[SerializeField] List<float> chainDamagePercent;

	[Space, Header("Piercing")]
	[SerializeField] List<int> PiercingTargetCount;

	[Space, Header("Shrapnel")]
	[SerializeField] Projectile shrapnelProjectile;
	[SerializeField] List<int> shrapnelProjectileCount;
	[SerializeField] List<float> shrapnelDamagePercent;

	[Space, Header("Explosion")]
	[SerializeField] List<float> ExplosionEffectArea;
	[SerializeField] List<float> ExplosionDamagePercent;
	

	public float GetMammothArea(float area, int chipLevel)
    {
		// Adds the boost as a fraction of the input: an area of 10 with a boost entry of 0.5 at
		// level 1 (index 0) gives 10 + 5 = 15.
		return area + (area * ListSystem.GetClampObject(MammothAreaPercentBoost, chipLevel - 1));
	}

	public float GetMammothDamage(float damage, int chipLevel)
	{
		return damage + (damage * ListSystem.GetClampObject(MammothDamagePercentBoost, chipLevel - 1));
	}

	public float GetMammothProjectileSize(float projectileSize, int chipLevel)
	{
		return projectileSize + (projectileSize * ListSystem.GetClampObject(MammothProjectileSizePercentBoost, chipLevel - 1));
	}

	public int GetChainTargetJumpCount(int chipLevel)
	{
		return ListSystem.GetClampObject(chainTargetJumpCount, chipLevel - 1);
	}

	public float GetChainTargetRange(int chipLevel)
	{
		return ListSystem.GetClampObject(chainTargetRange, chipLevel - 1);
	}

	public float GetChainDamagePercent(int chipLevel)
	{
		return ListSystem.GetClampObject(chainDamagePercent, chipLevel - 1);
	}

	/// <summary>
	/// Fires one chain hop. A null chipsContainer means level 1, otherwise the level is the
	/// container's Chain count. The method returns without spawning when chainCount is 0 or when no
	/// target is found within that level's range.
	/// </summary>
	public void ActivateChain(GameObject ignoreTarget, DetectionType targetDT, Projectile projectile, int chainCount, ChipsContainer chipsContainer)
    {
		int chipLevel;
		if (chipsContainer != null)
        {
			chipLevel = chipsContainer.GetChipLevel(ChipTypes.Chain);
		}
		else
        {
			chipLevel = 1;
		}
		
		var chainTargetRange = GetChainTargetRange(chipLevel);
		if (chainCount == 0) { return; }

		var target = SceneSingleton<PlayerCenterRadar>.Instance.GetTarget(ignoreTarget.transform, chainProjectileRCT, targetDT, ignoreTarget.transform, chainTargetRange);
		if (target == null) { return; }

		var projectileObject = MasterPool.GetPos(projectile.projectilePrefab, ignoreTarget.transform.position, default);
		var projectileController = projectileObject.GetComponent<ProjectileController>();

		projectileController.RotateToTarget(target.transform.position);
		// The same chipsContainer is forwarded, so the chained projectile carries the source's
		// chips.
		projectileController.SetProjectile(projectile, targetDT, chipsContainer, target.transform);
		projectileController.SetIgnoreTarget(ignoreTarget);

		// The count is decremented before it is handed on: chainCount 3 leaves 2. If that value
		// comes back into ActivateChain, the chain stops once it reaches 0.
		chainCount--;
		projectileController.SetChainTargetJumpCount(chainCount);
	}


	public int GetPiercingTargetCount(int chipLevel)
	{
		return ListSystem.GetClampObject(PiercingTargetCount, chipLevel - 1);
	}

	public float GetShrapnelDamagePercent(int chipLevel)
	{
		return ListSystem.GetClampObject(shrapnelDamagePercent, chipLevel - 1);
	}

	public void ActivateShrapnel(GameObject ignoreTarget, Damage damage, DetectionType targetDT,  int chipLevel)
    {
		// Integer Random.Range excludes its upper bound, hence the +1: a level entry of 4 yields 1
		// to 4 projectiles.
		var projectileCount = Random.Range(1, ListSystem.GetClampObject(shrapnelProjectileCount, chipLevel - 1) + 1);
		// Angle step in degrees: 3 projectiles give a step of 120, which places them at 0, 120 and
		// 240.
		var evenlyRotation = 360 / projectileCount;
			
		for (int i = 0; i < projectileCount; i++)
        {
			var projectileObject = MasterPool.GetPos(shrapnelProjectile.projectilePrefab, ignoreTarget.transform.position, default);
			var projectileController = projectileObject.GetComponent<ProjectileController>();

			projectileController.SetProjectile(shrapnelProjectile, targetDT, null, null);
			projectileController.RotateAngle(i * evenlyRotation);
			projectileController.SetIgnoreTarget(ignoreTarget);

			// Recomputed for each projectile from the same inputs, so every piece gets the same
			// modifier.
			var shrapnelModifier = GetShrapnelDamageModifier(chipLevel);
			projectileController.OverrideProjectileDamage(damage, shrapnelModifier);
		}
	}

    public float GetShrapnelDamageModifier(int chipLevel)
    {
		// The shrapnel percent for the level is multiplied by the combined player modifier: an
		// entry of 0.5 and a modifier of 1.2 give 0.6.
		var coreDamageModifier = UnityEngineSystem.CalcPercent(PlayerDataStore.GetDamageModifier(), Singleton<PlayerDataStore>.Instance.GetCoresDamagePercent());
		return GetShrapnelDamagePercent(chipLevel) * coreDamageModifier;
	}

	public void ActivateExplosion(Vector2 centerPoint, Damage damage, DetectionType targetDT, int chipLevel)
	{
		var explosionRange = ListSystem.GetClampObject(ExplosionEffectArea, chipLevel - 1);

		var explosionDamage = GetExplosionDamage(damage, chipLevel);

		ExplosionSystem.TriggerExplosion(explosionRange, centerPoint, targetDT, explosionDamage, false);
	}

	public Damage GetExplosionDamage(Damage damage, int chipLevel)
    {
		var percentModifier = ListSystem.GetClampObject(ExplosionDamagePercent, chipLevel - 1);

		var playerModifier = UnityEngineSystem.CalcPercent(PlayerDataStore.GetDamageModifier(), Singleton<PlayerDataStore>.Instance.GetCoresDamagePercent());

		// Hull and shield damage are scaled separately by the level percent and the player
		// modifier: hull 20 and shield 10, with percent 0.5 and modifier 1, give Damage(10, 5).
		var hullDamage = damage.hullDamage * percentModifier * playerModifier;
		var shieldDamage = damage.shieldDamage * percentModifier * playerModifier;
		return new Damage(hullDamage, shieldDamage);
	}
}
