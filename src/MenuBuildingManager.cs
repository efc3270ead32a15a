/*
 * Runs the lab menu's ship editor. A held preview piece follows the mouse and snaps to the nearest
 * free hologram slot. Left click builds a copy there, right click drops the held piece, and delete
 * mode destroys the core under the cursor instead. Each placed piece is a CorePlacement in
 * currentCores, keyed by its truncated local position in coresHolder. possibleBuildingSpaces is
 * rebuilt from the hologram world positions minus the occupied ones. SaveCores snapshots the
 * layout, and ResetCores destroys everything and rebuilds from that snapshot.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MenuBuildingManager : MonoBehaviour, IBuilder
{
    [SerializeField]
    private LabCanvas labCanvas;
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private LayerMask allowedLayerMask;


    [SerializeField]
    private bool deleteMode;


    [Space]
    [SerializeField]
    private Transform coresHolder;
    [SerializeField]
    private float snappingDistance = 1;

    [SerializeField]
    private CoreController holdedPiece;
    [SerializeField]
    private Core holdedCore;

    [Space]
    [Header("Building Pieces")]
    [SerializeField]
    private List<CorePlacement> savedCores;
    [SerializeField]
    private List<CorePlacement> currentCores;

    [SerializeField]
    private List<Transform> hologramTransforms;

    [SerializeField]
    private List<Vector3> possibleBuildingSpaces;

    /// <summary>
    /// This is the sentinel for "no slot" and "no core". It is returned by the lookups and compared
    /// against by callers.
    /// </summary>
    private Vector3 noPosition = new Vector3(-100, -100, -100);
    /// <summary>
    /// The eight neighbour offsets (four sides and four diagonals) that GetSurroundingCoreControllers
    /// checks around a placed piece.
    /// </summary>
    private List<Vector3> Surroundings = new List<Vector3>
    {
        Vector3.left ,Vector3.right,Vector3.up,Vector3.down,
        new Vector3(1,1,0),new Vector3(-1,-1,0),new Vector3(-1,1,0),new Vector3(1,-1,0)
    };

    private void Update()
    {
        // While the pointer is over UI, nothing happens: the piece does not follow, and clicks are
        // ignored.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        if (holdedPiece != null){
            Vector3 mousePos = GetMousePos(GetRaycast2D());

            // With no free slot within snappingDistance the piece follows the raw mouse point;
            // otherwise it is set to the slot's world position.
            Vector3 closestPos = GetClosestPossibleBuildingSpaces(mousePos);
            if (closestPos.Equals(noPosition))
                holdedPiece.transform.position = mousePos;
            else
            holdedPiece.transform.position = closestPos;
        }

        if (Input.GetMouseButtonDown(0)){
            if (deleteMode){
                CoreController coreController = GetCoreControllerUnderMouse();
                if (coreController != null)
                    coreController.DestroyCore();
            }
            else {
                if (holdedPiece != null){
                    Vector3 mousePos = GetMousePos(GetRaycast2D());
                    Vector3 closestPos = GetClosestPossibleBuildingSpaces(mousePos);
                    // The build uses the held piece's position, which was snapped earlier in this
                    // same frame. The held preview stays in hand, so several copies can be placed
                    // in a row.
                    if (!closestPos.Equals(noPosition))
                        BuildPiece(holdedCore, holdedPiece.transform.position);
                }
            }
        }

        if (Input.GetMouseButtonDown(1) && holdedCore != null)
        {
            DeselectCore();

        }
    }

    /// <summary>
    /// Any piece already held is discarded and delete mode is ended first. Free slots are then
    /// refreshed so snapping works from the first frame.
    /// </summary>
    public void SpawnShipPiece(Core core)
    {

        DeselectCore();
        labCanvas.EndDeleteMode();

        UpdatePossibleBuildingSpaces();

        holdedPiece = MasterPool.CreateNew(PrefabTypes.Object_ShipPart,coresHolder).GetComponent<CoreController>();
        holdedPiece.PreviewCore(core);
        holdedPiece.SetCoreRangeSprite(true);

        holdedCore = core;
        

    }

    /// <summary>
    /// Builds a separate pooled controller at corePos. The held preview is left untouched.
    /// </summary>
    private void BuildPiece(Core core, Vector3 corePos)
    {

        CorePlacement corePlacement = new CorePlacement();
        CoreController coreController = MasterPool.CreateNew(PrefabTypes.Object_ShipPart, coresHolder).GetComponent<CoreController>();

        coreController.PreviewCore(core);

        coreController.transform.position = corePos;


        // Casting to int truncates toward zero. For example, 2.0 gives 2, 1.999 gives 1, and -0.5
        // gives 0. These integer positions are what GetCoreAt and the neighbour offsets compare
        // against.
        Vector3 localPos = new Vector3((int)coreController.transform.localPosition.x,
           (int)coreController.transform.localPosition.y, 0);

        corePlacement.coreObj = coreController.gameObject;
        corePlacement.localPos = localPos;
        corePlacement.coreController = coreController;
        corePlacement.core = core;


        currentCores.Add(corePlacement);
        // The placement is registered before BuildCore runs, so any lookup made during the build
        // already finds this piece.
        coreController.BuildCore(this);


        UpdatePossibleBuildingSpaces();
        RefershCores();
    }

    /// <summary>
    /// Controllers not in currentCores are ignored. Otherwise the entry is dropped, and its slot
    /// becomes free and visible again.
    /// </summary>
    public void PieceDestroyed(CoreController core)
    {
        CorePlacement placement = GetCorePlacement(core);
        if (placement == null)
            return;
        currentCores.Remove(placement);
        ShowPossibleBuildingSpaces();
        RefershCores();
    }

    private void ShowPossibleBuildingSpaces(){

        UpdatePossibleBuildingSpaces();

        foreach (Transform hologram in hologramTransforms){

            // List.Contains uses Vector3.Equals, which compares exactly. A hologram shows only if
            // its position matches a free space with no rounding.
            if (possibleBuildingSpaces.Contains(hologram.position)){
                hologram.gameObject.SetActive(true);
            }
            else
            {
                hologram.gameObject.SetActive(false);

            }

        }
    }

    private void HidePossibleBuildingspaces()
    {

        foreach (Transform hologram in hologramTransforms)
        {

           
                hologram.gameObject.SetActive(false);
        

        }
    }

    private void RefershCores()
    {
    }

    private void UpdatePossibleBuildingSpaces()
    {

        // Every hologram starts as free; a slot is removed only when a placed piece's truncated
        // local position, taken to world space, equals it exactly.
        possibleBuildingSpaces.Clear();
        foreach (Transform hologram in hologramTransforms)
        {

            possibleBuildingSpaces.Add(hologram.position);

        }


        foreach (CorePlacement core in currentCores)
        {
            if (possibleBuildingSpaces.Contains(coresHolder.TransformPoint(core.localPos))){
                possibleBuildingSpaces.Remove(coresHolder.TransformPoint(core.localPos));
            }
        }

    }

    /// <summary>
    /// Picks the nearest slot strictly closer than snappingDistance. With a distance of 1 and slots
    /// at 0.4 and 0.7, it returns the 0.4 slot. With no slot under 1, it returns noPosition.
    /// </summary>
    private Vector3 GetClosestPossibleBuildingSpaces(Vector3 mousePos){

        Vector3 closest = noPosition;

        float minDist = 1000;
        
        foreach (Vector3 space in possibleBuildingSpaces){
            float dist = Vector3.Distance(space ,mousePos);
            if ( dist< snappingDistance && dist < minDist){
                closest = space;
                minDist = dist;
            }
        }

        return closest;


    }

    /// <summary>
    /// Returns the offsets, not the positions, whose neighbour cell holds no core. An unknown core
    /// gives an empty list.
    /// </summary>
    public List<Vector3> GetSurroundingEmpty(CoreController core, List<Vector3> Surrounding)
    {
        Vector3 pos = GetCorePos(core);

        if (pos == noPosition)
            return new List<Vector3>();

        List<Vector3> empty = new List<Vector3>();

        foreach(Vector3 surround in Surrounding)
        {
            Vector3 checkPos = pos + surround;
            if (GetCoreAt(checkPos) == null)
                empty.Add(surround);
        }

        return empty;
    }

    /// <summary>
    /// There is no check for an unknown core. In that case the offsets around noPosition are
    /// searched, which finds nothing unless a piece sits there.
    /// </summary>
    public List<CoreController> GetSurroundingCoreControllers(CoreController core)
    {
        Vector3 pos = GetCorePos(core);
        List<CoreController> cores = new List<CoreController>();

        foreach (Vector3 surround in Surroundings)
        {
            CoreController coreController = GetCoreAt(pos + surround);
            if (coreController != null)
                cores.Add(coreController);
        }

        return cores;
    }

    /// <summary>
    /// Returns the stored local position, not the transform's current world position.
    /// </summary>
    private Vector3 GetCorePos(CoreController core)
    {
        foreach(CorePlacement corePlacement in currentCores)
        {
            if (corePlacement.coreController == core)
                return corePlacement.localPos;
        }
        return noPosition;
    }

    private CoreController GetCoreAt(Vector3 localPos)
    {
        foreach (CorePlacement corePlacement in currentCores)
        {
            if (localPos == corePlacement.localPos)
                return corePlacement.coreController;
        }
        return null;
    }
    private CorePlacement GetCorePlacement(CoreController core)
    {
        foreach (CorePlacement corePlacement in currentCores)
        {
            if (corePlacement.coreController.Equals(core))
                return corePlacement;
        }
        return null;
    }

    private void DeselectCore(){
        if (holdedPiece == null)
            return;

        Destroy(holdedPiece.gameObject);
        holdedPiece = null;
        holdedCore = null;
    }

    public void SetDeleteMode(bool isDeleteMode)
    {
        DeselectCore();
        deleteMode = isDeleteMode;
    }

    /// <summary>
    /// The list itself is copied, but the CorePlacement entries are the same objects as in
    /// currentCores.
    /// </summary>
    public void SaveCores()
    {

        savedCores = new List<CorePlacement>(currentCores);

        DeselectCore();
        HidePossibleBuildingspaces();
    }
    /// <summary>
    /// Local positions are converted back to world space so BuildPiece can place them. Because the
    /// snapshot is cleared afterwards, a second call without SaveCores only destroys everything.
    /// </summary>
    public void ResetCores()
    {

        DestroyAllCores();

        foreach(CorePlacement corePlacement in savedCores)
        {
            BuildPiece(corePlacement.core,coresHolder.TransformPoint(corePlacement.localPos));
        }

        savedCores.Clear();
        ShowPossibleBuildingSpaces();
    }

    public void DestroyAllCores()
    {
        int amount = currentCores.Count;
        // The count is taken up front and index 0 is always used. This relies on each DestroyCore
        // removing its own entry through PieceDestroyed.
        for (int i = 0; i < amount; i++)
        {
            currentCores[0].coreController.DestroyCore();
        }
        ShowPossibleBuildingSpaces();
    }

    private RaycastHit2D GetRaycast2D(){
        // A zero-length ray at the cursor's world point acts as a point query on the allowed
        // layers.
        return Physics2D.Raycast(new Vector2(cam.ScreenToWorldPoint(Input.mousePosition).x, cam.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero,0,allowedLayerMask);
    }

    private Vector3 lastSavedMousePos;
    /// <summary>
    /// When the cursor is off the allowed layers, the last hit point is returned, so the held piece
    /// stays where it was. Z is forced to 0.
    /// </summary>
    private Vector3 GetMousePos(RaycastHit2D hit){
        if (hit.collider != null)
        {
            lastSavedMousePos = hit.point;
            lastSavedMousePos.z = 0;
        }
            return lastSavedMousePos;

    }

    /// <summary>
    /// Every hit under the cursor is checked, as the build area under the slots may come first; shields
    /// on the core layer are skipped, as PlayerBuildingManager does, so the core beneath is found.
    /// </summary>
    private CoreController GetCoreControllerUnderMouse(){
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(new Vector2(cam.ScreenToWorldPoint(Input.mousePosition).x, cam.ScreenToWorldPoint(Input.mousePosition).y), Vector2.zero,0,allowedLayerMask))
            if (hit.collider.gameObject.layer == 6 && !Singleton<DetectionDataStore>.Instance.IsShieldLayer(hit.collider.gameObject))
                return hit.transform.GetComponent<CoreController>();

        return null;
    }


}
