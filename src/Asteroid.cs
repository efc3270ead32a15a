/*
 * Asteroid placed by an AsteroidField: SetAsteroid links it to its field, calls Reset and sets a
 * random rotation speed, and on destruction it reports to the field, scatters debris and adds to
 * the achievement count.
 */
using UnityEngine;

public class Asteroid : MapObject
{
    [Space]
    [Header("Asteroid Object Data")]
    private AsteroidField asteroidField;
    [SerializeField] private int totalDebris;
    public void SetAsteroid(AsteroidField af)
    {
        asteroidField = af;
        Reset();
        GetComponent<AutoRotator>().SetRandomSpeed(10);
    }

    protected override void OnDestroyAction()
    {
        asteroidField.AsteroidDestroyed(this);
        TweenController.ScatterItems(transform.position, totalDebris, PrefabTypes.Object_Asteroid_Debri);
        Singleton<GameAchievementsManager>.Instance?.Add_AsteroidsDestroyed(1);

        base.OnDestroyAction();
    }
}
