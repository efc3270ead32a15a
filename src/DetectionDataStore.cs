/*
 * Holds the layers and tags set in the inspector that sort objects into player, enemy, map node
 * and shield, and answers membership questions about them. Every layer comparison first turns the
 * mask into one layer index with GetLayerNumber, so each mask should contain a single layer.
 * DetectionType values map to layer indices through GetLayer. GetTargetDetectionType and
 * GetVSDetectionType swap Player and Enemy to give the opposing side.
 */
using UnityEngine;

public class DetectionDataStore : Singleton<DetectionDataStore>
{
    [SerializeField]
    private LayerMask MapNodeLayer;

    [Space]
    [SerializeField]
    private LayerMask playerLayer;

    [Space]
    [SerializeField]
    private LayerMask enemyLayer;

    [Space]
    [SerializeField]
    private string playerTag;

    [Space]
    [SerializeField]
    private string shieldTag = "Shield";

    /// <summary>
    /// Both sides go through GetLayerNumber, so a mask with several layers compares as its highest
    /// layer only.
    /// </summary>
    public bool IsMapNodeLayer(LayerMask mask)
    {
        return GetLayerNumber(mask) == GetLayerNumber(MapNodeLayer.value);
    }

    public bool IsMapNodeLayer(int layer)
    {
        return layer == GetLayerNumber(MapNodeLayer.value);
    }

    public bool IsMapNodeLayer(GameObject obj)
    {
        return obj.layer == GetLayerNumber(MapNodeLayer.value);
    }

    /// <summary>
    /// GetLayer logs an error and returns -1 for any type other than Player or Enemy. A layer index
    /// is never -1, so the result is then false.
    /// </summary>
    public bool IsMapNodeLayer(DetectionType detectionType)
    {
        return GetLayer(detectionType) == GetLayerNumber(MapNodeLayer.value);
    }

    public int GetMapNodeLayer()
    {
        return GetLayerNumber(MapNodeLayer.value);
    }

    public bool IsPlayerLayer(LayerMask mask)
    {
        return GetLayerNumber(mask) == GetLayerNumber(playerLayer.value);
    }

    public bool IsPlayerLayer(int layer)
    {
        return layer == GetLayerNumber(playerLayer.value);
    }

    public bool IsPlayerLayer(GameObject obj)
    {
        // A null object counts as being on no layer.
        if (obj == null)
        {
            return false;
        }

        return obj.layer == GetLayerNumber(playerLayer.value);
    }

    public bool IsPlayerLayer(DetectionType detectionType)
    {
        return GetLayer(detectionType) == GetLayerNumber(playerLayer.value);
    }

    public int GetPlayerLayer()
    {
        return GetLayerNumber(playerLayer.value);
    }

    public bool IsEnemyLayer(LayerMask mask)
    {
        return GetLayerNumber(mask) == GetLayerNumber(enemyLayer.value);
    }

    public bool IsEnemyLayer(int layer)
    {
        return layer == GetLayerNumber(enemyLayer.value);
    }

    public bool IsEnemyLayer(GameObject obj)
    {
        if (obj == null)
        {
            return false;
        }

        return obj.layer == GetLayerNumber(enemyLayer.value);
    }

    public bool IsEnemyLayer(DetectionType detectionType)
    {
        return GetLayer(detectionType) == GetLayerNumber(enemyLayer.value);
    }

    public int GetEnemyLayer()
    {
        return GetLayerNumber(enemyLayer.value);
    }

    /// <summary>
    /// Despite the method name, this compares the object's tag with shieldTag, not its layer.
    /// </summary>
    public bool IsShieldLayer(GameObject obj)
    {
        if (obj == null)
        {
            return false;
        }

        return obj.tag == shieldTag;
    }

    /// <summary>
    /// Compares the tag with playerTag, which is separate from the player layer check.
    /// </summary>
    public bool IsPlayer(Transform obj)
    {
        if (obj == null)
        {
            return false;
        }

        return obj.tag == playerTag;
    }

    /// <summary>
    /// Only Enemy and Player map to a layer. Any other value logs an error and gives -1.
    /// </summary>
    public int GetLayer(DetectionType detectionType)
    {
        if (detectionType == DetectionType.Enemy)
        {
            return GetEnemyLayer();
        }

        if (detectionType == DetectionType.Player)
        {
            return GetPlayerLayer();
        }

        Debug.LogError("Error in Finding Layer from " + detectionType);
        return -1;
    }

    /// <summary>
    /// Shifts right until the value is 1 or less and returns the number of shifts, which is the
    /// index of the highest set bit. For example, 256 takes 8 shifts and gives 8, and 10 goes 10,
    /// 5, 2, 1 and gives 3. A value of 1 or less gives 0.
    /// </summary>
    public int GetLayerNumber(LayerMask myLayer)
    {
        int count = 0;

        int bitMaskValue = myLayer.value;

        while (bitMaskValue > 1)
        {
            bitMaskValue = bitMaskValue >> 1;
            count++;
        }

        return count;
    }

    /// <summary>
    /// For Player or Enemy, returns that side's layer index. For None, each of the two checks makes
    /// GetLayer log an error, and then 0 is returned.
    /// </summary>
    public int GetLayerNumber(DetectionType detectionType)
    {
        if (IsPlayerLayer(detectionType))
        {
            return GetLayerNumber(playerLayer);
        }
        else if (IsEnemyLayer(detectionType))
        {
            return GetLayerNumber(enemyLayer);
        }

        return 0;
    }

    /// <summary>
    /// Gives the object's own side, checking player before enemy. A null object gives None because
    /// both checks return false on null.
    /// </summary>
    public DetectionType GetDetectionType(GameObject obj)
    {
        if (IsPlayerLayer(obj))
        {
            return DetectionType.Player;
        }

        if (IsEnemyLayer(obj))
        {
            return DetectionType.Enemy;
        }

        return DetectionType.None;
    }

    /// <summary>
    /// Gives the side the object targets: a player-layer object targets Enemy, and an enemy-layer
    /// object targets Player.
    /// </summary>
    public DetectionType GetTargetDetectionType(GameObject obj)
    {
        if (IsPlayerLayer(obj))
        {
            return DetectionType.Enemy;
        }

        if (IsEnemyLayer(obj))
        {
            return DetectionType.Player;
        }

        return DetectionType.None;
    }

    /// <summary>
    /// Any value other than Player or Enemy maps to None.
    /// </summary>
    public DetectionType GetVSDetectionType(DetectionType DT)
    {
        switch (DT)
        {
            default:
                return DetectionType.None;

            case DetectionType.Player:
                return DetectionType.Enemy;

            case DetectionType.Enemy:
                return DetectionType.Player;
        }
    }
}
