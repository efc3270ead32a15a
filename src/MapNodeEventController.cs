/*
 * Abstract base for event map nodes: subclasses supply activation and deactivation, while SetEvent
 * stores the manager and grid cell that DestroyEvent later reports as destroyed, so SetEvent must
 * come first.
 */
using UnityEngine;

public abstract class MapNodeEventController : MonoBehaviour, IMapNode
{
    private MapNodesManager mapNodesManager;
    private Vector3 eventPos;

    public abstract void ActivateNode();
    public abstract void DeactivateNode();

    public virtual void DestroyEvent()
    {
        mapNodesManager.EventDestroyedAt(eventPos);
    }

    public void SetEvent(MapNodesManager manager, Vector3 pos)
    {
        mapNodesManager = manager;
        eventPos = pos;
    }

}
