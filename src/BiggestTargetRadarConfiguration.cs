/*
 * Picks the target with the greatest max health. Each GetTarget scan calls SetUpConfiguration to
 * zero the running maximum, then tests targets in order, and the last target that passes is
 * chosen.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Radar Configuration",
menuName = "ScriptableObjects/Radar Configuration/New Biggest Target Radar Configuration")]
public class BiggestTargetRadarConfiguration : RadarConfiguration
{
    private float maxhealth;

    public override void SetUpConfiguration()
    {
        maxhealth = 0f;
    }

    public override bool RunConfigurationTargetTest(Transform target, Vector2 radarPos)
    {
        IDamageable damageable = target.GetComponent<IDamageable>();

        if (damageable == null)
        {
            return false;
        }

        float maxHealth = damageable.GetMaxHealth();

        // The comparison is strict, so on equal max health the earlier target stays chosen.
        // Targets without IDamageable never pass, so a list of only such targets gives null.
        if (maxHealth > maxhealth)
        {
            maxhealth = maxHealth;
            return true;
        }

        return false;
    }
}
