/*
 * Tracks groups of placed mines by the time they were registered and returns each group to the
 * pool once it is older than timeToDespawnMines. AddMinesList stores a group under the current
 * time, and RemoveMine drops a single mine from whichever group holds it. The MinesRemover
 * coroutine is started in Start, stopped in OnDisable, and checks for expired groups four times a
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MinesManager : SceneSingleton<MinesManager>
{
    private Dictionary<float, List<MineController>> minesList = new Dictionary<float, List<MineController>>();
    [SerializeField]
    List<MinesList> mines;

    [SerializeField]
    private float timeToDespawnMines = 7f;

    void Start()
    {
        minesList = new Dictionary<float, List<MineController>>();
        StartCoroutine(MinesRemover());
    }

    void Update()
    {
        // Rebuilt every frame because Unity does not serialize a Dictionary, so this list only
        // mirrors minesList for the Inspector.
        mines.Clear();
        foreach (float key in minesList.Keys)
        {
            mines.Add(new MinesList(key, minesList[key]));
        }
    }

    public void AddMinesList(List<MineController> list)
    {        
        float key = Time.time;
        // Two groups added in the same frame share Time.time, and Dictionary.Add throws on a
        // duplicate key, so the second key is moved forward by 0.001 to 0.1 seconds.
        if (minesList.ContainsKey(key))
        {
            key += Random.Range(0.001f, 0.1f);
        }

        minesList.Add(key, list);
    }

    public void RemoveMine(MineController mc)
    {
        foreach (float key in minesList.Keys)
        {
            if (minesList[key].Contains(mc))
            {
                 minesList[key].Remove(mc);
            }
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator MinesRemover()
    {        
        while (true)
        {
            yield return new WaitForSeconds(0.25f);
            // Expired keys are collected first and removed in a second pass, because the
            // dictionary cannot change while its keys are being enumerated. For example, a group
            // added at 10.0 with the default 7 seconds goes on the first check after 17.0.
            Dictionary<float, List<MineController>> removelist = new Dictionary<float, List<MineController>>();
            foreach (float key in minesList.Keys)
            {
                if (key + timeToDespawnMines < Time.time)
                {
                    removelist.Add(key, minesList[key]);
                }
            }

            foreach (float removeKey in removelist.Keys)
            {
                foreach (MineController mc in minesList[removeKey])
                {
                    MasterPool.ReturnToPoolTransform(mc.gameObject, mc.GetMinePrefab(), false);
                }
                minesList.Remove(removeKey);
            }
        }        
    }
}

[System.Serializable]
class MinesList
{
    public float time;
    public List<MineController> mines;
    public MinesList(float t, List<MineController> list)
    {
        time = t;
        // Copies the list so the Inspector entry does not hold the live group list.
        mines = new List<MineController>(list);
    }
}
