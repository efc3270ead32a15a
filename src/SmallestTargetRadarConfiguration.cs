/*
 * Picks the target with the smallest max health. SetUpConfiguration resets the running minimum to
 * 9999 before each GetTarget scan, and a target passes only when its max health is strictly below
 * every earlier one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Radar Configuration",
menuName = "ScriptableObjects/Radar Configuration/New Smallest Target Radar Configuration")]
public class SmallestTargetRadarConfiguration : RadarConfiguration
{
    private float minhealth;

    public override void SetUpConfiguration()
    {
        minhealth = 9999f;
    }

    public override bool RunConfigurationTargetTest(Transform target, Vector2 radarPos)
    {
        // Targets without IDamageable never pass, and neither does one with a max health of 9999
        // or more.
        IDamageable damageable = target.GetComponent<IDamageable>();

        if (damageable == null)
        {
            return false;
        }

        float maxHealth = damageable.GetMaxHealth();

        // The comparison is strict, so on equal max health the earlier target stays chosen.
        if (maxHealth < minhealth)
        {
            minhealth = maxHealth;
            return true;
        }

        return false;
    }
}
