using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the game's prefabs by PrefabTypes. It lives in the boot scene and survives scene loads.
/// Objects handed out without a parent go to the scene root, so they go away with their scene;
/// returned objects wait, inactive, under the pool's own transform.
/// </summary>
public class MasterPool : Singleton<MasterPool>
{
    [SerializeField] private List<PoolPrefab> prefabsList = new List<PoolPrefab>();

    // Returned objects that can be handed out again, per type.
    private readonly Dictionary<PrefabTypes, List<GameObject>> freeObjects = new Dictionary<PrefabTypes, List<GameObject>>();

    public static GameObject Get(PrefabTypes type, Transform parent = null)
    {
        GameObject obj = Take(type, parent);
        if (obj != null)
        {
            obj.SetActive(true);
        }
        return obj;
    }

    /// <summary>
    /// Placed in world space. A default (all zero) rotation counts as no rotation.
    /// </summary>
    public static GameObject GetPos(PrefabTypes type, Vector3 position, Quaternion rotation = default)
    {
        GameObject obj = Take(type, null);
        if (obj == null)
        {
            return null;
        }

        obj.transform.position = position;
        obj.transform.rotation = IsDefault(rotation) ? Quaternion.identity : rotation;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Placed under the parent, at a local position and rotation.
    /// </summary>
    public static GameObject GetPos(PrefabTypes type, Transform parent, Vector3 localPosition = default, Quaternion rotation = default)
    {
        GameObject obj = Take(type, parent);
        if (obj == null)
        {
            return null;
        }

        obj.transform.localPosition = localPosition;
        obj.transform.localRotation = IsDefault(rotation) ? Quaternion.identity : rotation;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Always a new instance, which never comes from nor goes to the free objects.
    /// </summary>
    public static GameObject CreateNew(PrefabTypes type, Transform parent = null)
    {
        GameObject prefab = GetPrefab(type);
        if (prefab == null)
        {
            return null;
        }

        GameObject obj = Spawn(prefab, parent);
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// The object moves under the pool. Unless kept active it is switched off and can be handed
    /// out again; a kept-active object stays where it is in the world and is still in use (a
    /// pickable dropped by a destroyed drone).
    /// </summary>
    public static void ReturnToPoolTransform(GameObject obj, PrefabTypes type, bool keepActive = false)
    {
        if (obj == null)
        {
            return;
        }
        if (Instance == null)
        {
            Debug.LogError("MasterPool is missing, cannot return " + type);
            return;
        }

        if (!keepActive)
        {
            obj.SetActive(false);
        }
        obj.transform.SetParent(Instance.transform);

        if (keepActive)
        {
            return;
        }

        if (!Instance.freeObjects.TryGetValue(type, out List<GameObject> free))
        {
            free = new List<GameObject>();
            Instance.freeObjects.Add(type, free);
        }

        // A second return of the same object must not hand it out twice.
        if (!free.Contains(obj))
        {
            free.Add(obj);
        }
    }

    /// <summary>
    /// A free object, or a new one, under the parent and still inactive. A reused object gets the
    /// prefab's local position, rotation and scale, as a new one has.
    /// </summary>
    private static GameObject Take(PrefabTypes type, Transform parent)
    {
        GameObject prefab = GetPrefab(type);
        if (prefab == null)
        {
            return null;
        }

        GameObject obj = TakeFree(type);
        if (obj == null)
        {
            return Spawn(prefab, parent);
        }

        obj.transform.SetParent(parent);
        obj.transform.localPosition = prefab.transform.localPosition;
        obj.transform.localRotation = prefab.transform.localRotation;
        obj.transform.localScale = prefab.transform.localScale;
        return obj;
    }

    private static GameObject TakeFree(PrefabTypes type)
    {
        if (!Instance.freeObjects.TryGetValue(type, out List<GameObject> free))
        {
            return null;
        }

        while (free.Count > 0)
        {
            GameObject obj = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);

            // Destroyed objects are skipped, and so are objects switched back on elsewhere: those
            // are in use again.
            if (obj != null && !obj.activeSelf)
            {
                return obj;
            }
        }

        return null;
    }

    private static GameObject Spawn(GameObject prefab, Transform parent)
    {
        return parent == null ? Instantiate(prefab) : Instantiate(prefab, parent);
    }

    private static GameObject GetPrefab(PrefabTypes type)
    {
        if (Instance == null)
        {
            Debug.LogError("MasterPool is missing, cannot get " + type);
            return null;
        }

        foreach (PoolPrefab poolPrefab in Instance.prefabsList)
        {
            if (poolPrefab.prefabType == type && poolPrefab.prefab != null)
            {
                return poolPrefab.prefab;
            }
        }

        Debug.LogError("MasterPool has no prefab for " + type);
        return null;
    }

    private static bool IsDefault(Quaternion rotation)
    {
        return rotation.Equals(default(Quaternion));
    }
}
