/*
 * Keeps a moving 4 by 4 window of map event nodes around the player, on a grid spaced by
 * distanceBetweenNodes. Setup copies the mission configuration, derives the limits and the
 * first-layer and easy cells, and builds the first window. After that, the window is rebuilt
 * whenever a map-node-layer collider exits a trigger on this object. Nodes that fall outside the
 * window are deactivated, and new cells are spawned at the end of the frame. Each cell keeps its
 * first event type. Lookups compare Vector3 values exactly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapNodesManager : SceneSingleton<MapNodesManager>
{
    private Transform playerTransform;
    [SerializeField] float xLimit;
    [SerializeField] float yLimit;

    [Space]
    [SerializeField] private List<Vector3> destroyedEventsList = new List<Vector3>();

    private Dictionary<Vector3, IMapNode> mapNodes = new Dictionary<Vector3, IMapNode>();
    private Dictionary<Vector3, PrefabTypes> mapNodeType = new Dictionary<Vector3, PrefabTypes>();

    [SerializeField] private int distanceBetweenNodes;
    [SerializeField] private List<PrefabTypes> mapEventsList;
    [SerializeField] private int xOffset;
    [SerializeField] private int yOffset;
    [SerializeField] private bool emptyFirstLayerMapNodes;
    [SerializeField] private List<Vector3> emptyEventsPoss = new List<Vector3>();

    private int eventsIndex = -1;

    private DetectionDataStore detectionDataStore;

    [Space]
    [SerializeField] private List<PrefabTypes> easyEventsType;
    [SerializeField] private List<Vector3> easyEvents;

    private void OnTriggerExit2D(Collider2D other)
    {
        if (detectionDataStore != null && detectionDataStore.IsMapNodeLayer(other.gameObject))
        {
            UpdateEvents();
        }
    }
    public void Setup(MissionAIConfiguration aIConfiguration)
    {
        playerTransform = SceneSingleton<PlayerManager>.Instance.GetPlayerTransform();
        detectionDataStore = Singleton<DetectionDataStore>.Instance;

        distanceBetweenNodes = aIConfiguration.distanceBetweenNodes;
        xOffset = aIConfiguration.xOffset;
        yOffset = aIConfiguration.yOffset;

        emptyFirstLayerMapNodes = aIConfiguration.emptyFirstLayerMapNodes;

        mapEventsList = new List<PrefabTypes>(aIConfiguration.mapEventsList);

        // Each limit is half a step past one full step, so the loops visit -1.5, -0.5, 0.5 and 1.5
        // steps from the center. Example: a distance of 10 gives limits of 15 and cells at -15,
        // -5, 5 and 15.
        xLimit = distanceBetweenNodes + (distanceBetweenNodes * 0.5f);
        yLimit = distanceBetweenNodes + (distanceBetweenNodes * 0.5f);

        emptyEventsPoss.Clear();
        // These are the four cells nearest the origin, built in the same form UpdateEvents
        // produces so the exact matches succeed. Example: distance 10 and offsets 2 give (7, 7),
        // (7, -7), (-7, 7) and (-7, -7).
        emptyEventsPoss.Add(new Vector3(xOffset + (distanceBetweenNodes * 0.5f), yOffset + (distanceBetweenNodes * 0.5f)));
        emptyEventsPoss.Add(new Vector3(xOffset + (distanceBetweenNodes * 0.5f), -yOffset + (-distanceBetweenNodes * 0.5f)));
        emptyEventsPoss.Add(new Vector3(-xOffset + (-distanceBetweenNodes * 0.5f), yOffset + (distanceBetweenNodes * 0.5f)));
        emptyEventsPoss.Add(new Vector3(-xOffset + (-distanceBetweenNodes * 0.5f), -yOffset + (-distanceBetweenNodes * 0.5f)));

        easyEvents.Clear();
        easyEvents.AddRange(emptyEventsPoss);
        // The easy cells add two more, one step further out on the positive x side. With the same
        // numbers these are (17, 7) and (17, -7).
        easyEvents.Add(new Vector3(distanceBetweenNodes + (xOffset + (distanceBetweenNodes * 0.5f)), yOffset + (distanceBetweenNodes * 0.5f)));
        easyEvents.Add(new Vector3(distanceBetweenNodes + (xOffset + (distanceBetweenNodes * 0.5f)), (-yOffset - (distanceBetweenNodes * 0.5f))));
        UpdateEvents();
    }
    private void UpdateEvents()
    {
        // This check also protects the loops: a distance of 0 gives a limit of 0, and a step of 0
        // would never end.
        if (xLimit == 0)
            return;

        Vector3 center = GetPlayerGridedPos();
        List<Vector3> eventsPoss = new List<Vector3>();
        //create new nodes
        for (float x = -xLimit; x <= xLimit; x += distanceBetweenNodes)
        {
            for (float y = -yLimit; y <= yLimit; y += distanceBetweenNodes)
            {
                Vector3 pos = new Vector3(x, y) + center;

                // The offsets push each coordinate away from the axes. Example: a player at (23,
                // -7) with distance 10 and offsets 2 gives center (20, -10), columns 7, 17, 27 and
                // 37, and rows -27, -17, -7 and 7.
                if (pos.x > 0)
                    pos.x += xOffset;

                if (pos.x < 0)
                    pos.x -= xOffset;

                if (pos.y > 0)
                    pos.y += yOffset;
                if (pos.y < 0)
                    pos.y -= yOffset;

                if (!pos.Equals(Vector3.zero))
                {
                    eventsPoss.Add(pos);
                }
            }
        }

        List<Vector3> posToDestroy = new List<Vector3>();
        //remove from pool
        foreach (Vector3 pos in mapNodes.Keys)
        {
            if (!eventsPoss.Contains(pos))
            {
                posToDestroy.Add(pos);
            }
        }

        // The positions are collected first because mapNodes cannot be changed while its keys are
        // being enumerated.
        foreach (Vector3 pos in posToDestroy)
        {
            mapNodes[pos].DeactivateNode();
            mapNodes.Remove(pos);
        }

        // Both ContainsKey checks keep a cell from spawning twice if several updates are waiting
        // for the end of the frame.
        StartCoroutine(SpawnEvents(eventsPoss));
    }
    private IEnumerator SpawnEvents(List<Vector3> eventsPoss)
    {
        yield return new WaitForEndOfFrame();
        foreach (Vector3 pos in eventsPoss)
        {
            if (!mapNodes.ContainsKey(pos))
            {
                SpawnMapNode(pos);
            }
        }
    }

    private void SpawnMapNode(Vector3 pos)
    {
        if (mapNodes.ContainsKey(pos))
            return;

        // Cells reported through EventDestroyedAt stay empty from then on, even after they leave
        // the window and come back into it.
        if (destroyedEventsList.Contains(pos))
            return;

        // The node is placed up to 5 units from its cell. It is activated before SetEvent, so it
        // learns its cell only after its content has spawned.
        IMapNode mapNode = MasterPool.GetPos(GetMapNodeType(pos), GetRandPos(pos)).GetComponent<IMapNode>();
        mapNode.ActivateNode();
        mapNode.SetEvent(this, pos);
        mapNodes.Add(pos, mapNode);
    }

    private Vector3 GetPlayerGridedPos()
    {
        // Both coordinates are rounded to the nearest multiple of distanceBetweenNodes.
        // Mathf.RoundToInt sends exact halves to the even integer.
        float xFloat = Mathf.RoundToInt(playerTransform.position.x / distanceBetweenNodes) * distanceBetweenNodes;
        float yFloat = playerTransform.position.y;
        yFloat /= distanceBetweenNodes;
        yFloat = Mathf.RoundToInt(yFloat) * distanceBetweenNodes;
        return new Vector3(xFloat, yFloat, 0);
    }

    private PrefabTypes GetMapNodeType(Vector3 pos)
    {
        // The first type chosen for a cell is cached, so a cell that leaves the window and returns
        // spawns the same kind of event.
        if (!mapNodeType.ContainsKey(pos))
        {
            PrefabTypes toReturn = GetMapEvent(pos);
            mapNodeType.Add(pos, toReturn);
            return toReturn;
        }
        else
            return mapNodeType[pos];
    }

    private PrefabTypes GetMapEvent(Vector3 pos)
    {
        // Checked before the easy cells, which include the first layer.
        if (emptyFirstLayerMapNodes && emptyEventsPoss.Contains(pos))
        {
            return PrefabTypes.MapEvents_Empty;
        }

        if (easyEvents.Contains(pos))
        {
            return easyEventsType[Random.Range(0, easyEventsType.Count)];
        }
        else
        {
            // eventsIndex starts at -1, so the first call takes index 0. After the last entry it
            // wraps to 0, and the list is replaced by the result of Randomizer.Randomize. Example:
            // three events give indexes 0, 1 and 2, then 0 again from the new list.
            eventsIndex++;
            if (eventsIndex >= mapEventsList.Count)
            {
                eventsIndex = 0;
                mapEventsList = Randomizer.Randomize(mapEventsList);
            }

            return mapEventsList[eventsIndex];
        }
    }

    public void EventDestroyedAt(Vector3 pos)
    {
        // A second report for the same cell is logged as an error and ignored.
        if (destroyedEventsList.Contains(pos))
        {
            Debug.LogError("DestroyedEventsList already has: " + pos);
            return;
        }
        destroyedEventsList.Add(pos);
    }

    private Vector2 GetRandPos(Vector2 pos) => pos + (Random.insideUnitCircle * 5);
}
