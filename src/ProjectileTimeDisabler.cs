/*
 * Returns a projectile to its pool once a set number of seconds has passed, separately from the
 * projectile's own lifetime.
 */
using UnityEngine;

public class ProjectileTimeDisabler : MonoBehaviour
{
    private ProjectileController projectileController;
    protected float timer;

    public void SetTimer(ProjectileController projectileController, float time)
    {
        this.projectileController = projectileController;
        // Stores an absolute expiry, e.g. 2 seconds set at Time.time 5 expires at 7.
        timer = Time.time + time;
    }

    public virtual void FixedUpdate()
    {
        if (timer < Time.time)
        {
            projectileController.DisableProjectile();
        }
    }
}
