/*
 * Static helpers that take particle prefabs from MasterPool at a position or transform. The
 * explosion helpers also rescale the effect by radius, and PlayExplosionParticle chooses a sound
 * by radius and shakes the camera for large blasts. The class derives from Singleton, but every
 * method here is static.
 */
using UnityEngine;

public class ParticlesSystem : Singleton<ParticlesSystem>
{
    public static void PlayAreaExplosionParticle(Vector2 pos, float radius)
    {

        ObjectSystem.ReScale((MasterPool.GetPos(PrefabTypes.Particle_AreaEffect, pos)), radius);

    }

    public static void PlayExplosionParticle(Vector2 pos, float radius)
    {
        // Sound tiers by radius: up to 1 plays the tiny clip, up to 2 the small clip, and above 2
        // the big clip. For example, radius 1.5 plays the small clip.
        if (radius <= 1)
        {
            Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.Explosion_Tiny, pos);
        }
        else if (radius <= 2)
        {
            Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.Explosion_Small, pos);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.Explosion_Big, pos);
        }

        // The shake is independent of the sound tier. Radius 3 plays the big clip without a shake,
        // while 5 and above does both.
        if (radius >= 5)
        {
            SceneSingleton<CameraManager>.Instance.ShakeCamera(0.5f);
        }

        ObjectSystem.ReScale((MasterPool.GetPos(PrefabTypes.Particle_Explosion, pos)), radius);

    }

    public static DeActivateAfterTime PlayEMPShockParticle(Transform shockedTransform, float duration)
    {
        GameObject particleObject = MasterPool.Get(PrefabTypes.Particle_EMPShock, shockedTransform);

        // Parents the pooled effect to the shocked transform and centres it there, so it follows
        // the target.
        particleObject.transform.parent = shockedTransform;

        particleObject.transform.localPosition = Vector2.zero;

        // The prefab must carry a DeActivateAfterTime component; otherwise the SetDuration call
        // below throws.
        DeActivateAfterTime deActivateAfterTime = particleObject.GetComponent<DeActivateAfterTime>();

        deActivateAfterTime.SetDuration(duration);

        return deActivateAfterTime;
    }

    public static void PlayParticle(Vector2 pos, PrefabTypes particleType)
    {
        MasterPool.GetPos(particleType, pos);
    }

    public static void PlayParticle(Transform transform, PrefabTypes particleType)
    {
        MasterPool.GetPos(particleType, transform.position, transform.rotation);
    }

    public static void PlayProjectileImpactParticle(Vector2 pos)
    {
        // Integer Random.Range(0, 100) returns 0 to 99. Values 51 to 99 (49 of 100) pick the first
        // variant and 0 to 50 pick the second.
        if (Random.Range(0, 100) > 50)
        {
            MasterPool.GetPos(PrefabTypes.Particle_ProjectileImpact_1, pos);            
        }
        else
        {
            MasterPool.GetPos(PrefabTypes.Particle_ProjectileImpact_2, pos);
        }
    }

    public static void PlayProjectieShieldImpactParticle(Vector2 pos)
    {
        // Same 49/51 split as above, between the two shield impact variants.
        if (Random.Range(0, 100) > 50)
        {
            MasterPool.GetPos(PrefabTypes.Particle_ProjectileShieldImpact_1, pos);
        }
        else
        {
            MasterPool.GetPos(PrefabTypes.Particle_ProjectileShieldImpact_2, pos);
        }
    }
}
