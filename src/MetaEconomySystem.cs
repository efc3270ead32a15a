/*
 * Holds the meta point balance. RefreshMetaSystem loads it from SaveSystem, and ModifyMetaPoints
 * adds to it (a negative value spends) and saves. SetMetaPoints replaces it without saving. Each
 * of these raises OnMetaChange.
 */
using System;
using UnityEngine;

public class MetaEconomySystem : Singleton<MetaEconomySystem>
{
    private int currentMeta = 0;

    public event Action<int> OnMetaChange;

    public int GetCurrentMetaPoints()
    {
        return currentMeta;
    }

    public void RefreshMetaSystem()
    {
        //Loading from datastore
        currentMeta = SaveSystem.GetMetaPoints();

        OnMetaChange?.Invoke(currentMeta);
    }

    public void SetMetaPoints(int points)
    {
        currentMeta = points;
        OnMetaChange?.Invoke(currentMeta);
    }

    public bool CanSpendMetaPoints(int points)
    {
        return currentMeta >= points;
    }

    public void ModifyMetaPoints(int points)
    {
        currentMeta += points;
        SaveSystem.SaveMetaPoints(currentMeta);
        OnMetaChange?.Invoke(currentMeta);
    }
}
