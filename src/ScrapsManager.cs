/*
 * Tracks the scrap pickups lying in the scene and hands them out to collectors. SpawnScraps
 * scatters pooled scraps, registers each one through the scatter callback and gives each a random
 * sprite. GetPickable lets the radar configuration pick one within range and removes it from the
 * list so no other collector gets it; ReturnPickable lists an unclaimed scrap again, and
 * CollectPickable credits it. A coroutine started in Start trims distant scraps every quarter
 * second once the list grows past a threshold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrapsManager : SceneSingleton<ScrapsManager>, IPickable
{
    /// <summary>
    /// Scraps currently available to pick; an entry leaves the list when GetPickable claims it or
    /// when it is despawned.
    /// </summary>
    private List<Transform> scrapsList = new List<Transform>();

    /// <summary>
    /// Used as a distance: scraps farther than this from the player may be despawned.
    /// </summary>
    [SerializeField] private float deSpawnRate = 75;
    [SerializeField] private float countToStartDespawning = 40;
    [SerializeField] private int scrapsCap = 250;

    private Transform playerTransform;

    [SerializeField]
    private RadarConfiguration radarConfiguration;

    private bool isCollecting = true;
    /// <summary>
    /// Guards against reentrant GetPickable calls; a call made while another is in progress gets
    /// null.
    /// </summary>
    private bool isGettingPickable = false;

    private void Start()
    {
        playerTransform = PlayerManager.Instance.GetPlayerTransform();

        StartCoroutine(ScrapRemover());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public void SetCollectingState(bool isCollecting)
    {
        this.isCollecting = isCollecting;
    }

    public Transform GetPickable(Vector2 pos, float range)
    {
        if(!isCollecting)
        {
            return null;
        }

        if(isGettingPickable)
        {
            return null;
        }

        isGettingPickable = true;

        Transform pickable = radarConfiguration.GetTarget(scrapsList, pos, range);

        scrapsList.Remove(pickable);

        isGettingPickable = false;

        return pickable;
    }

    /// <summary>
    /// Resets the scale to 1 and lists the scrap again, so a scrap that a collector gave up becomes
    /// available to others.
    /// </summary>
    public void ReturnPickable(Transform pickable)
    {
        ObjectSystem.ReScale(pickable, 1);
        scrapsList.Add(pickable);
        MasterPool.ReturnToPoolTransform(pickable.gameObject, PrefabTypes.Object_Scrap, true);
    }

    public void CollectPickable(Transform pickable)
    {
        InGameEconomySystem.Instance.AddScraps(1);
        GameAchievementsManager.Instance?.Add_ScrapsCollected(1);

        MasterPool.ReturnToPoolTransform(pickable.gameObject, PrefabTypes.Object_Scrap, false);
    }

    public void SpawnScraps(Vector2 pos, int scrapCount, List<Sprite> scrapSpritesList, bool ignoreTimeScale = false)
    {
        if(scrapCount == 0)
        {
            return;
        }

        // The cap is tested against the current count before the whole batch spawns, so a batch is
        // either skipped entirely or spawned in full.
        if (scrapsList.Count >= scrapsCap)
        {
            return;
        }

        foreach (Transform newScrap in TweenController.ScatterItems(pos, scrapCount, PrefabTypes.Object_Scrap, delegate (Transform scatteredScrap)
        {
            scrapsList.Add(scatteredScrap);
        },ignoreTimeScale))
        {
            // The sprite list must not be empty; the int overload of Random.Range excludes its
            // upper bound, so every index it returns is valid.
            newScrap.GetComponent<SpriteRenderer>().sprite = scrapSpritesList[Random.Range(0, scrapSpritesList.Count)];
        }
    }

    public void RotateAngle(Transform obj, float angle)
    {
        Vector3 scrapRotation = Vector3.zero;
        scrapRotation.z = angle;

        obj.eulerAngles = scrapRotation;
    }

    private IEnumerator ScrapRemover()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.25f);

            if (scrapsList.Count > countToStartDespawning)
            {
                List<Transform> despawningList = new List<Transform>();
                int despawnCount = 0;
                foreach (Transform scrap in scrapsList)
                {
                    if(Vector2.Distance(scrap.position, playerTransform.position) > deSpawnRate)
                    {
                        despawningList.Add(scrap);
                        despawnCount++;
                    }

                    // At most six scraps go per pass: the check follows the add, so the loop stops
                    // right after the sixth far scrap is added.
                    if(despawnCount > 5)
                    {
                        break;
                    }
                }

                foreach (Transform despawningScrap in despawningList)
                {
                    scrapsList.Remove(despawningScrap);

                    MasterPool.ReturnToPoolTransform(despawningScrap.gameObject, PrefabTypes.Object_Scrap, false);
                }
            }
        }
    }
}
