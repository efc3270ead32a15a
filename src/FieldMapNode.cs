/*
 * Base for map nodes that spawn a field of objects. Activation hides the destroyed icon and calls
 * the subclass's SpawnField, which sets fieldArea within the serialized limits. When the subclass
 * reports its field as empty, FieldDestroyed records the cell with the manager (if one was set)
 * and shows the icon. Deactivation only disables the object.
 */
using UnityEngine;

public abstract class FieldMapNode : MonoBehaviour, IMapNode
{
    protected MapNodesManager mapNodesManager;
    protected Vector3 eventPos;

    [Space] 
    [Header("Feild Data")]
    [SerializeField] protected int maxFieldCount;
    [SerializeField] protected int minFieldCount;
    [Space]
    [SerializeField] protected int maxFieldArea;
    [SerializeField] protected int minFieldArea;

    [Space]
    [SerializeField] protected GameObject destroyedMapIcon;

    protected int fieldArea;

    public abstract void SpawnField();

    public virtual void ActivateNode()
    {
        destroyedMapIcon.SetActive(false);
        SpawnField();
    }

    public virtual void DeactivateNode()
    {
        gameObject.SetActive(false);
    }

    public void SetEvent(MapNodesManager manager, Vector3 pos)
    {
        mapNodesManager = manager;
        eventPos = pos;
    }

    public void FieldDestroyed()
    {
        if(mapNodesManager != null)
        {
            mapNodesManager.EventDestroyedAt(eventPos);
        }
        destroyedMapIcon.SetActive(true);
    }
}
