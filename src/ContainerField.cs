/*
 * Spawns a container field when its map node activates. A random fill fraction sets the container
 * count and the spawn radius, and each container is a pooled prefab picked uniformly from
 * containersPrefabTypes. Guards from the child AIGuardsSpawner are then spawned with the same
 * fraction. Containers report their destruction here, and the field counts as destroyed once the
 * list becomes empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContainerField : FieldMapNode
{
    private List<ContainerObject> containerObjectsList;
    private int containersCount;
    [SerializeField] private List<PrefabTypes> containersPrefabTypes;
    private AIGuardsSpawner aIGuardsSpawner;

    public override void SpawnField()
    {
        containerObjectsList = new List<ContainerObject>();

        float fieldPercent = (float)Random.Range(minFieldCount, maxFieldCount + 1) / (float)maxFieldCount;

        containersCount = (int)(fieldPercent * maxFieldCount);
        // The count follows the roll between min and max, and the clamp keeps truncation from
        // dropping it below minFieldCount.
        containersCount = Mathf.Clamp(containersCount, minFieldCount, maxFieldCount);

        fieldArea = (int)(fieldPercent * maxFieldArea);
        fieldArea = Mathf.Clamp(fieldArea, minFieldArea, maxFieldArea);

        for (int i = 0; i < containersCount; i++)
        {
            SpawnContainer();
        }
        aIGuardsSpawner = GetComponentInChildren<AIGuardsSpawner>();
        aIGuardsSpawner.SpawnGuards(AIFaction.Blue, fieldPercent);
    }

    private void SpawnContainer()
    {
        ContainerObject container = MasterPool.GetPos(containersPrefabTypes[Random.Range(0, containersPrefabTypes.Count)], GetContainerPos()).GetComponent<ContainerObject>();
        container.SetContainer(this);
        containerObjectsList.Add(container);
    }

    private Vector3 GetContainerPos() => transform.position + ((Vector3)Random.insideUnitCircle * fieldArea);

    public void ContainerDestroyed(ContainerObject container)
    {
        // An empty list returns at once, so FieldDestroyed runs only once, when the last container
        // is removed.
        if (containerObjectsList.Count <= 0)
            return;

        containerObjectsList.Remove(container);
        if (containerObjectsList.Count == 0)
        {
            FieldDestroyed();
        }
    }

    public override void DeactivateNode()
    {
        // SpawnField must have run first, because it is the only place aIGuardsSpawner is
        // assigned.
        aIGuardsSpawner.DisableGuards();
        foreach (ContainerObject container in containerObjectsList)
        {
            container.gameObject.SetActive(false);
        }
        containerObjectsList.Clear();
        base.DeactivateNode();
    }
}
