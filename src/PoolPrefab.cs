using System;
using UnityEngine;

/// <summary>
/// One entry of MasterPool's prefab registry: the prefab handed out for a prefab type.
/// </summary>
[Serializable]
public class PoolPrefab
{
    public PrefabTypes prefabType;
    public GameObject prefab;
}
