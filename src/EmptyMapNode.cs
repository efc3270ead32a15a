/*
 * Placeholder map node: ActivateNode does nothing, DeactivateNode returns the object to the pool
 * as an empty map event, and SetEvent only stores the manager and the cell.
 */
using UnityEngine;

public class EmptyMapNode : MonoBehaviour, IMapNode
{
    private MapNodesManager mapNodesManager;
    private Vector3 eventPos;
    public void ActivateNode()
    {
    }

    public void DeactivateNode()
    {
        MasterPool.ReturnToPoolTransform(gameObject, PrefabTypes.MapEvents_Empty);
    }

    public void SetEvent(MapNodesManager manager, Vector3 pos)
    {
        mapNodesManager = manager;
        eventPos = pos;
    }
}
