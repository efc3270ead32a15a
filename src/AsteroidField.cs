/*
 * Spawns an asteroid field when its map node activates. A random fill fraction sets both the spawn
 * radius and the asteroid count, and that count is split across small, mid and big sizes by their
 * weights. Each asteroid is taken from the pool, linked back to this field and tracked in a list.
 * Asteroids report their destruction here, and the field counts as destroyed when the list becomes
 * empty. Deactivation hides every tracked asteroid and clears the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AsteroidField : FieldMapNode
{
    [Space]
    [Header("Asteroid Counts")]
    [SerializeField] private int smallAsteroidsProb = 3;
    [SerializeField] private int midAsteroidsProb = 2;
    [SerializeField] private int bigAsteroidsProb = 1;

    private List<Asteroid> asteroids;
    private int smallAsteroidsCount;
    private int midAsteroidsCount;
    private int bigAsteroidsCount;

    public override void SpawnField()
    {
        asteroids = new List<Asteroid>();

        // Random.Range on ints excludes its upper bound, so max + 1 lets fieldPercent reach 1.
        // Example: min 6, max 12, roll 9 gives 0.75.
        float fieldPercent = (float)Random.Range(minFieldCount, maxFieldCount + 1) / (float)maxFieldCount;

        // This is the share of the fill for one weight unit. Example: weights 3, 2 and 1 with fill
        // 0.75 and maxFieldCount 12 give 0.125, which yields counts 4, 3 and 1, because each cast
        // truncates (4.5 and 1.5 lose their fractions).
        float probPercent = ((fieldPercent) / (smallAsteroidsProb + bigAsteroidsProb + midAsteroidsProb));
        smallAsteroidsCount = (int)(probPercent * smallAsteroidsProb * maxFieldCount);
        midAsteroidsCount = (int)(probPercent * midAsteroidsProb * maxFieldCount);
        bigAsteroidsCount = (int)(probPercent * bigAsteroidsProb * maxFieldCount);

        fieldArea = (int)(fieldPercent * maxFieldArea);
        fieldArea = Mathf.Clamp(fieldArea, minFieldArea, maxFieldArea);

        SpawnAstero(PrefabTypes.Object_Asteroid_Small, smallAsteroidsCount);
        SpawnAstero(PrefabTypes.Object_Asteroid_Mid, midAsteroidsCount);
        SpawnAstero(PrefabTypes.Object_Asteroid_Big, bigAsteroidsCount);
    }

    private void SpawnAstero(PrefabTypes type, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Asteroid asteroid = MasterPool.GetPos(type, GetAsteroidPos()).GetComponent<Asteroid>();
            asteroid.SetAsteroid(this);
            asteroids.Add(asteroid);
        }
    }

    private Vector3 GetAsteroidPos() => transform.position + ((Vector3)Random.insideUnitCircle * fieldArea);

    public void AsteroidDestroyed(Asteroid asteroid)
    {
        // An empty list returns at once, so FieldDestroyed only runs on the change from one
        // asteroid to none.
        if (asteroids.Count == 0)
            return;

        asteroids.Remove(asteroid);
        if (asteroids.Count == 0)
        {
            FieldDestroyed();
        }
    }

    public override void DeactivateNode()
    {
        foreach (Asteroid asteroid in asteroids)
        {
            asteroid.gameObject.SetActive(false);
        }
        asteroids.Clear();

        base.DeactivateNode();
    }
}
