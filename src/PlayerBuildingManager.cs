/*
 * Runs the player's ship editor. It keeps a grid of CorePlacement entries in currentCores, one per
 * occupied cell, where the 2x2 main core at cells (0,0) to (1,1) appears four times. Through the
 * mouse, it places new cores and duplicates, swaps, moves or walls existing ones while the
 * matching counter is above zero. Update drags the held piece or the swap selection and snaps it
 * to the nearest valid cell; LeftMouseClick commits the step for the active action, checked in the
 * order held piece, duplicate, switch, wall, move. After most grid changes it recomputes ship size
 * and free building cells, refreshes PlayerCoresManager and redraws decorations. Connectivity
 * comes from a flood fill out of the cells around the main core; BuildPiece and PieceDestroyed
 * destroy cores it cannot reach, and moves that would strand a core are refused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerBuildingManager : SceneSingleton<PlayerBuildingManager>, IBuilder
{
    [SerializeField] Camera cam;
    [SerializeField] LayerMask allowedLayerMask;

    [Space]
    [SerializeField] Transform Holder;

    [SerializeField] GameObject shipHolegramsParent;
    [SerializeField] CoreController holdedPiece;
    [SerializeField] CoreController highlightedPieceUndermouse;
    /// <summary>
    /// Remaining uses of each action, set by the Activate methods and lowered by one per completed
    /// action; while any is nonzero, highlighting stays active and CanEndBuildMode returns false.
    /// </summary>
    [SerializeField] int switchsNum;
    [SerializeField] int duplicateNum;
    [SerializeField] int moveCoreNum;
    [SerializeField] int reinforceWall;
    /// <summary>
    /// The core picked for a swap; it is taken out of currentCores while it follows the mouse, so
    /// it never snaps onto itself.
    /// </summary>
    CorePlacement firstCorePlacement;
    /// <summary>
    /// The core the swap selection currently hovers over, previewed by tweening it into the first
    /// core's old slot; null when nothing is hovered.
    /// </summary>
    CorePlacement secondCorePlacement;
    /// <summary>
    /// World-space radius within which the two snap searches accept a cell; farther cells leave the
    /// result at noPosition.
    /// </summary>
    [SerializeField] float snappingDistance;
    /// <summary>
    /// Both limits stay zero until SetShipSizeLimits runs, and then IsWithinLimits only admits
    /// cells with x and y in 0..1.
    /// </summary>
    int buildingLimitX;
    int buildingLimitY;

    [Space]
    [Header("Building Pieces")]
    [SerializeField] GameObject emptyFirstCoreBackground;
    /// <summary>
    /// Marks the home slot of a previewed core after the swap selection leaves it and it is tweened
    /// back.
    /// </summary>
    [SerializeField] GameObject emptySecondCoreBackground;
    /// <summary>
    /// Marks the slot of the core currently previewed as the swap target.
    /// </summary>
    [SerializeField] GameObject emptyThirdCoreBackground;
    /// <summary>
    /// The code treats entry 0 as a main core placement, so comparisons with currentCores[0] rely
    /// on the main core being added before any other entry.
    /// </summary>
    [SerializeField] List<CorePlacement> currentCores;
    [SerializeField] List<GameObject> buildingHologramsObjs;
    /// <summary>
    /// Empty cells orthogonally next to an occupied cell and inside the building limits; rebuilt by
    /// UpdatePossibleBuildingSpaces.
    /// </summary>
    [SerializeField] List<Vector3> possibleBuildingSpaces;
    /// <summary>
    /// Cores requested while a piece is already held wait here; BuildPiece spawns the next one
    /// after each placement.
    /// </summary>
    Queue<Core> coresBuildingQueue;
    /// <summary>
    /// Orthogonal steps, used for building adjacency and for the connectivity flood fill.
    /// </summary>
    List<Vector3> Directions = new List<Vector3> { Vector3.left, Vector3.right, Vector3.up, Vector3.down };
    /// <summary>
    /// Orthogonal plus diagonal steps, used only to find lit neighbours in
    /// GetSurroundingCoreControllers.
    /// </summary>
    List<Vector3> Surroundings = new List<Vector3> { Vector3.left, Vector3.right, Vector3.up, Vector3.down, new Vector3(1, 1, 0),new Vector3(-1, -1, 0),new Vector3(-1, 1, 0),new Vector3(1, -1, 0) };
    /// <summary>
    /// Sentinel meaning no cell; returned by the snap searches and GetCorePos when nothing matches.
    /// </summary>
    Vector3 noPosition = new Vector3(-100, -100, -100);
    /// <summary>
    /// Scratch lists rebuilt by each connectivity check; visitedCores also stops VisitCore from
    /// revisiting a cell.
    /// </summary>
    List<CorePlacement> visitedCores;
    List<CorePlacement> unVisitedCores;
    /// <summary>
    /// The four placements of the main core, rebuilt by SpawnShipCenterPiece; they are never
    /// reported as unconnected and never lit.
    /// </summary>
    [SerializeField] List<CorePlacement> MainCores;
    /// <summary>
    /// The eight cells that touch the 2x2 main block orthogonally, two on each side; the
    /// connectivity flood fill starts from whichever of them hold a core.
    /// </summary>
    List<Vector3> mainCoreNeighborsPos = new List<Vector3>
    {
        new Vector3(-1, 0, 0),
        new Vector3(-1, 1, 0),
        new Vector3(0, 2, 0),
        new Vector3(1, 2, 0),
        new Vector3(2, 1, 0),
        new Vector3(2, 0, 0),
        new Vector3(0, -1, 0),
        new Vector3(1, -1, 0)
    };

    /// <summary>
    /// Last point the raycast hit, kept when it misses, so a dragged piece stays at the last valid
    /// spot instead of jumping.
    /// </summary>
    Vector3 lastSavedMousePos;

    private void Start()
    {
        Singleton<PlayerDecorationManager>.Instance.UpdateShipDecorations(GetCoresPositions(true));
        // The queue is created here, so SpawnShipPiece can only queue cores after Start has run.
        coresBuildingQueue = new Queue<Core>();
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Z))
        {
            Singleton<PlayerDecorationManager>.Instance.UpdateShipDecorations(GetCoresPositions(true));
        }

        // While the pointer is over a UI element, no dragging or highlighting happens this frame.
        if (EventSystem.current.IsPointerOverGameObject() == true) { return; }

        // if holding pieces
        if(holdedPiece != null)
        {
            Vector3 mousePos = GetMousePos(GetRaycast2D());
            Vector3 pos = GetClosestPossibleBuildingSpaces(mousePos);

            // With no cell in range the piece follows the mouse in world space; otherwise it sits
            // on the grid cell in Holder's local space.
            if(pos.Equals(noPosition))
            {
                holdedPiece.transform.position = mousePos;
            } else
            {
                holdedPiece.transform.localPosition = pos;
            }
            
        }

        HighlightUnderMouse();

        // Swap drag: the picked core follows the mouse and previews the swap with the core it
        // hovers over.
        if (firstCorePlacement != null)
        {
            Vector3 mousePos = GetMousePos(GetRaycast2D());
            Vector3 pos = GetClosestCorePos(mousePos);

          
            if(pos.Equals(noPosition))
            {
                firstCorePlacement.coreObj.transform.position = mousePos;
                // Leaving every core releases the preview: the target tweens back to its own slot
                // and the second background marks that slot.
                if (secondCorePlacement != null)
                {

                    TweenController.KillTweens(secondCorePlacement.coreObj.transform);
                    TweenController.LocalMove(secondCorePlacement.coreObj.transform, secondCorePlacement.localPos, TweenDuration.Super_Short,true,null);

                    secondCorePlacement.coreController.DisableHighLightCore();

                    emptySecondCoreBackground.SetActive(true);
                    emptySecondCoreBackground.transform.localPosition = secondCorePlacement.localPos;

                    secondCorePlacement = null;
                }
            } else
            {
                firstCorePlacement.coreObj.transform.localPosition = pos;

                // pos comes from GetClosestCorePos, which only lists cells in currentCores outside
                // the main block, so cp is another non-main ship core.
                CorePlacement cp = GetCorePlacement(pos);

                // Moving onto a different core first sends the previous target back before the new
                // one is previewed.
                if (secondCorePlacement != null && !cp.Equals(secondCorePlacement))
                {

                    TweenController.KillTweens(secondCorePlacement.coreObj.transform);
                    TweenController.LocalMove(secondCorePlacement.coreObj.transform, secondCorePlacement.localPos, TweenDuration.Super_Short, true, null);
                    secondCorePlacement.coreController.DisableHighLightCore();

                    emptySecondCoreBackground.SetActive(true);
                    emptySecondCoreBackground.transform.localPosition = secondCorePlacement.localPos;
                    secondCorePlacement = null;
                }

                // A null secondCorePlacement compares unequal, so a first target is taken;
                // hovering the same target again skips this and does not restart its tween each
                // frame.
                if (!cp.Equals(secondCorePlacement))
                {
                    secondCorePlacement = cp;

                    TweenController.KillTweens(secondCorePlacement.coreObj.transform);
                    TweenController.LocalMove(secondCorePlacement.coreObj.transform, firstCorePlacement.localPos, TweenDuration.Super_Short, true, null);
                    secondCorePlacement.coreController.HighLightCore();

                    secondCorePlacement.coreController.SetCoreRangeSprite(true);
                    emptyThirdCoreBackground.SetActive(true);
                    emptyThirdCoreBackground.transform.localPosition = secondCorePlacement.localPos;
                }
            }
        }
    }

    /// <summary>
    /// Selects the core under the mouse as a possible target while an action is pending and nothing
    /// is being dragged, skipping cores the active wall or move action could not use.
    /// </summary>
    void HighlightUnderMouse()
    {

        if (!SceneSingleton<GameManager>.Instance.IsBuildingMode()) { return; } // not building mode
        // dont higlight out of building mode
        if (duplicateNum == 0 &&
            switchsNum == 0 &&
            reinforceWall == 0 &&
            moveCoreNum == 0)
        {

            return;
        }

        if( firstCorePlacement == null && holdedPiece == null )
        {
            CoreController cc = GetCoreControllerUnderMouse();
            // The main core is never a target; this relies on currentCores[0] belonging to it.
            if (cc == null || cc == currentCores[0].coreController)
            {
                if( highlightedPieceUndermouse != null )
                {
                    highlightedPieceUndermouse.DeselectCore();
                }
                return;
            }
            else
            {
                if(highlightedPieceUndermouse != null && cc != highlightedPieceUndermouse)
                {
                    highlightedPieceUndermouse.DeselectCore();
                }
                // deselects all previos highlights after previous control ex. you where reinforcing and went back using bproadcast receiver.

                // dont higlight if cannot add wall
                if (reinforceWall != 0 && !cc.CanAddWall()) { return; }

                // dont higlight if would disconnect cores
                if (moveCoreNum != 0 && MoveWillDisconnectCores(cc)) { return; }              

                highlightedPieceUndermouse = cc;
                highlightedPieceUndermouse.SelectCore();
            }
        }

        else if (highlightedPieceUndermouse != null)// holding pieces
        {
            highlightedPieceUndermouse.DeselectCore();
            highlightedPieceUndermouse = null;
        }
    }





    /// <summary>
    /// Handles one click for the first pending action in the order held piece, duplicate, switch,
    /// wall, move; each branch returns, so a click serves only one action.
    /// </summary>
    public void LeftMouseClick()
    {
        // if holding pieces
        if (IsHoldingCore())
        {
            Vector3 mousePos = GetMousePos(GetRaycast2D());
            Vector3 pos = GetClosestPossibleBuildingSpaces(mousePos);

            // set pos on mouse or on grid
            if(pos.Equals(noPosition))
            {
                holdedPiece.transform.position = mousePos;
            } else
            {
                holdedPiece.transform.localPosition = pos;
            }
            

            // A click with no cell in snapping range leaves the piece in hand.
            if (!pos.Equals(noPosition)) // found place animate pos correctly
            {
                // For a move, the connectivity sweep runs before BuildPiece puts the moved core
                // back into currentCores.
                if(moveCoreNum != 0)
                {
                    moveCoreNum--;
                    emptyFirstCoreBackground.SetActive(false);
                    DestroyUnconnectedCores();
                }

                BuildPiece();
            }
            return;
        }

        // Duplicate: the clicked core's Core becomes a new held piece, or is queued if a piece is
        // already held; the counter drops in both cases, and a click on empty space leaves it
        // unchanged.
        if (duplicateNum != 0)
        {
            CoreController cc = GetCoreControllerUnderMouse();
            if (cc == currentCores[0].coreController) { return; }
            if (cc != null)
            {
                SpawnShipPiece(cc.GetCurrentCore());
                duplicateNum--;
            }

            Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Hand, duplicateNum);
            return;
        }
        
        if(switchsNum != 0)
        {
            // First swap click picks the core; later clicks try to commit against the previewed
            // target.
            if (firstCorePlacement == null)
            {
                CoreController cc = GetCoreControllerUnderMouse();
                if (cc == currentCores[0].coreController) { return; }
                // A core that is not part of this ship has no placement to swap.
                if (cc == null || GetCorePlacement(cc) == null) { return; }

                firstCorePlacement = GetCorePlacement(cc);
                firstCorePlacement.coreController.HighLightCore();

                // Removed so GetClosestCorePos and the preview only consider the other cores.
                currentCores.Remove(firstCorePlacement);

                emptyFirstCoreBackground.SetActive(true);
                emptyFirstCoreBackground.transform.localPosition = firstCorePlacement.localPos;


                HighLightCores(cc);
                Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.Core_Change);

            }
            else
            {
                Vector3 mousePos = GetMousePos(GetRaycast2D());
                Vector3 pos = GetClosestCorePos(mousePos);

                // The swap only commits when a target is previewed and the mouse is within
                // snapping range of a core cell.
                if (secondCorePlacement != null && !pos.Equals(noPosition))
                {
                    // Example: first at (2,0) and target at (3,0) end with the target at (2,0) and
                    // the first at (3,0), which rejoins currentCores at the end.
                    secondCorePlacement.localPos = firstCorePlacement.localPos;
                    secondCorePlacement.coreObj.transform.localPosition = firstCorePlacement.localPos;
                    secondCorePlacement = null;

                    firstCorePlacement.localPos = pos;
                    firstCorePlacement.coreObj.transform.localPosition = pos;

                    currentCores.Add(firstCorePlacement);
                    firstCorePlacement = null;

                    switchsNum--;

                    emptyFirstCoreBackground.SetActive(false);
                    emptySecondCoreBackground.SetActive(false);
                    emptyThirdCoreBackground.SetActive(false);

                    DisableHighLightCores();

                    RefershCores();
                    Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.Core_Change);

                    Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Hand, switchsNum);

                }
            }
            return;
        } else if (reinforceWall != 0)
        {
            CoreController cc = GetCoreControllerUnderMouse();
            if (cc == null) { return; }

            if (cc == currentCores[0].coreController) { return; }// dont wall the main ship
            if (!cc.CanAddWall()) { return; }           

            cc.AddWall();

            reinforceWall--;

            if(highlightedPieceUndermouse != null)
            {
                highlightedPieceUndermouse.DeselectCore();
                highlightedPieceUndermouse = null;
            }

            return;
        } else if(moveCoreNum != 0)
        {
            CoreController cc = GetCoreControllerUnderMouse();
            if (cc == null) { return; }

            if (cc == currentCores[0].coreController) { return; }
            if (MoveWillDisconnectCores(cc)) { return; }

            holdedPiece = cc;

            CorePlacement cp = GetCorePlacement(holdedPiece);
            // Removing it from both lists before ShowPossibleBuildingSpaces lets its vacated cell
            // appear as a building spot if it still touches the ship.
            currentCores.Remove(cp);
            SceneSingleton<PlayerCoresManager>.Instance.RemoveCoreController(cc);

            emptyFirstCoreBackground.SetActive(true);
            emptyFirstCoreBackground.transform.localPosition = cp.localPos;

            ShowPossibleBuildingSpaces();
        }
    }
    /// <summary>
    /// Builds the main core as one controller centred at (.5,.5) and registers it as four
    /// placements covering cells (0,0) to (1,1), all sharing that controller.
    /// </summary>
    public void SpawnShipCenterPiece(Core core) // done by save
    {
        CoreController cc = MasterPool.CreateNew(PrefabTypes.Object_ShipPart, Holder).GetComponent<CoreController>();
        cc.PreviewCore(core);
        cc.transform.localPosition = new Vector3(.5f,.5f, 0);

        List<Vector3> shipsCoresPositions = new List<Vector3>();

        shipsCoresPositions.Add(new Vector3(0, 0, 0));
        shipsCoresPositions.Add(new Vector3(1, 0, 0));
        shipsCoresPositions.Add(new Vector3(0, 1, 0));
        shipsCoresPositions.Add(new Vector3(1, 1, 0));

        MainCores = new List<CorePlacement>();

        foreach (Vector3 pos in shipsCoresPositions)
        {
            CorePlacement cp = new CorePlacement();
            cp.coreObj = cc.gameObject;
            cp.localPos = pos;
            cp.coreController = cc;
            currentCores.Add(cp);

            MainCores.Add(cp);
        }
        cc.BuildCore(this);
        UpdateShipSize();
        UpdatePossibleBuildingSpaces();

        Singleton<PlayerDecorationManager>.Instance.UpdateShipDecorations(GetCoresPositions(true));
    }

    /// <summary>
    /// Starts placing a new core: shows building holograms and makes a pooled ship part the held
    /// piece; a request arriving while a piece is held is queued instead.
    /// </summary>
    public void SpawnShipPiece(Core core) // done by wheel manager
    {
        if (IsHoldingCore()) { coresBuildingQueue.Enqueue(core); return; }

        ShowPossibleBuildingSpaces();

        holdedPiece = MasterPool.CreateNew(PrefabTypes.Object_ShipPart,Holder).GetComponent<CoreController>();
        holdedPiece.PreviewCore(core);
        holdedPiece.SetCoreRangeSprite(true);

        HighLightCores(holdedPiece);
        holdedPiece.SetCoreSortingLayer(true);
    }

    /// <summary>
    /// Removes a destroyed core's placement, destroys cores it was holding onto the main core, then
    /// refreshes size, building cells, core manager and decorations; cores not in currentCores are
    /// ignored.
    /// </summary>
    public void PieceDestroyed(CoreController core)
    {
        CorePlacement cp = GetCorePlacement(core);
        if(cp == null) { return; }
        currentCores.Remove(cp);
        SceneSingleton<PlayerCoresManager>.Instance.RemoveCoreController(cp.coreController);
        DestroyUnconnectedCores();
        UpdateShipSize();
        UpdatePossibleBuildingSpaces();
        RefershCores();
        Singleton<PlayerDecorationManager>.Instance.UpdateShipDecorations(GetCoresPositions(true));
    }

    void BuildPiece()
    {
        CorePlacement cp = new CorePlacement();
        // Snapped local positions are whole numbers, so truncating keeps the cell, e.g. (3,-1)
        // stays (3,-1).
        Vector3 pos = new Vector3((int)holdedPiece.transform.localPosition.x, (int)holdedPiece.transform.localPosition.y, 0);
        cp.coreObj = holdedPiece.gameObject;
        cp.localPos = pos;
        cp.coreController = holdedPiece;
        currentCores.Add(cp);

        Singleton<AudioManager>.Instance.PlaySFX(AudioClipTypes.Core_Change);
        holdedPiece.BuildCore(this);
        holdedPiece.SetCoreRangeSprite(false);
        holdedPiece = null;

        SceneSingleton<PlayerCoresManager>.Instance.AddCoreController(cp.coreController);
        HidePossibleBuildingspaces();
        UpdateShipSize();
        UpdatePossibleBuildingSpaces();
        RefershCores();
        DisableHighLightCores();
        Singleton<PlayerDecorationManager>.Instance.UpdateShipDecorations(GetCoresPositions(true));

        // Queued cores are placed one after another; the cursor shows how many still wait.
        if (coresBuildingQueue.Count > 0) 
        {
            Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Hand, coresBuildingQueue.Count);

            SpawnShipPiece(coresBuildingQueue.Dequeue());
            return;
        }

        // Otherwise the cursor shows the count of the first remaining action among switches,
        // duplicates and moves, or returns to normal.
        if (switchsNum > 0)
        {
            Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Hand, switchsNum);
            return;
        }
        else if (duplicateNum > 0)
        {
            Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Hand, duplicateNum);
            return;
        }
        else if (moveCoreNum > 0)
        {
            Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Hand, moveCoreNum);
            return;
        }

        Singleton<CurserManager>.Instance.SetCurser(CurserTypes.Normal, 0);
    }

    /// <summary>
    /// Ship size is the largest absolute cell coordinate, at least 1; cores at (3,0) and (0,-2)
    /// give 3.
    /// </summary>
    void UpdateShipSize()
    {
        int size = 1;
        foreach (CorePlacement cp in currentCores)
        {
            if (Mathf.Abs(cp.localPos.x) > size) { size = (int)Mathf.Abs(cp.localPos.x); }
            if (Mathf.Abs(cp.localPos.y) > size) { size = (int)Mathf.Abs(cp.localPos.y); }
        }
        SceneSingleton<PlayerManager>.Instance.SetShipSize(size);
    }

    public void RefershCores()
    {
        SceneSingleton<PlayerCoresManager>.Instance.RefreshCores();
    }

    /// <summary>
    /// Recomputes the free cells and shows a pooled hologram on each, scaled up from zero.
    /// </summary>
    void ShowPossibleBuildingSpaces()
    {
        UpdatePossibleBuildingSpaces();

        foreach (Vector3 pos in possibleBuildingSpaces)
        {
            GameObject go = MasterPool.Get(PrefabTypes.Object_BuildingHologram, shipHolegramsParent.transform);
            go.transform.localPosition = pos;

            TweenController.Scale(go.transform, 0, 1, TweenDuration.Very_Short, true);



            buildingHologramsObjs.Add(go);
        }
    }

    /// <summary>
    /// Returns every hologram to the pool and clears the list so the next show starts empty.
    /// </summary>
    void HidePossibleBuildingspaces()
    {
        foreach (GameObject go in buildingHologramsObjs)
        {
            MasterPool.ReturnToPoolTransform(go, PrefabTypes.Object_BuildingHologram);
        }
        buildingHologramsObjs.Clear();
    }

    /// <summary>
    /// Example: with only the main core, its four cells yield the eight cells of
    /// mainCoreNeighborsPos, less any outside the limits; duplicates are skipped.
    /// </summary>
    void UpdatePossibleBuildingSpaces()
    {
        List<Vector3> newPossibleSpaces = new List<Vector3>();

        foreach (CorePlacement cp in currentCores)
        {
            foreach (Vector3 dir in Directions)
            {
                Vector3 localPosToTry = cp.localPos + dir;

                if (!IsLocalSpaceOccupied(localPosToTry) && !newPossibleSpaces.Contains(localPosToTry) && IsWithinLimits(localPosToTry))
                {
                    newPossibleSpaces.Add(localPosToTry);
                }
            }
        }

        possibleBuildingSpaces = new List<Vector3>(newPossibleSpaces);
    }

    /// <summary>
    /// A cell is allowed when -buildingLimitX &lt;= x &lt;= buildingLimitX + 1, and likewise for y;
    /// with a limit of 2, x may run from -2 to 3.
    /// </summary>
    bool IsWithinLimits(Vector3 localPos)
    {
        if(buildingLimitX + 1 < localPos.x)// +1 to account for size of the piece that its building
        {
            return false;
        }
        if (-buildingLimitX > localPos.x)
        {
            return false;
        }

        if (buildingLimitY + 1 < localPos.y)
        {
            return false;
        }
        if (-buildingLimitY > localPos.y)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Exact Vector3 equality against every placement, which works because all cells are whole
    /// numbers.
    /// </summary>
    bool IsLocalSpaceOccupied(Vector3 localPos)
    {
        foreach (CorePlacement cp in currentCores)
        {
            if(localPos.Equals(cp.localPos))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks the free cell nearest the mouse in world space, comparing through
    /// Holder.TransformPoint, and only among cells closer than snappingDistance; noPosition if none
    /// qualify.
    /// </summary>
    Vector3 GetClosestPossibleBuildingSpaces(Vector3 mousePos)
    {
        Vector3 closest = noPosition;

        float snapping = 1000;


        foreach (Vector3 pos in possibleBuildingSpaces)
        {
            Vector3 globalSpot = Holder.TransformPoint(pos);
            float dist = Vector3.Distance(globalSpot, mousePos);

            if (dist < snappingDistance) // snaps only to nearest point in given range
            {
                if (dist < snapping)
                {
                    closest = pos;
                    snapping = dist;
                }
            }
        }

        return closest;
    }

    /// <summary>
    /// Same search over occupied cells outside the main block, used as swap targets.
    /// </summary>
    Vector3 GetClosestCorePos(Vector3 mousePos)
    {
        Vector3 closest = noPosition;

        float snapping = 1000;
       

        List<Vector3> corePositions = GetCoresPositions();

        foreach (Vector3 pos in corePositions)
        {
            Vector3 globalSpot = Holder.TransformPoint(pos);
            float dist = Vector3.Distance(globalSpot, mousePos);
            
            if(dist < snappingDistance) // snaps only to nearest point in given range
            {
                if(dist < snapping)
                {
                    closest = pos;
                    snapping = dist;
                }
            }
        }

        return closest; // sends debugging pos if no core is close enough for switch or duplicate
    }

    /// <summary>
    /// Reads the building limits from PlayerDataStore; until this runs both limits are zero.
    /// </summary>
    public void SetShipSizeLimits()
    {
        buildingLimitX = Singleton<PlayerDataStore>.Instance.GetBuildingLimitX();
        buildingLimitY = Singleton<PlayerDataStore>.Instance.GetBuildingLimitY();
    }

    #region fetchers

    /// <summary>
    /// Returns the offsets from the core's cell that are empty, not the empty positions; the
    /// parameter hides the Surroundings field, so callers choose the offsets.
    /// </summary>
    public List<Vector3> GetSurroundingEmpty(CoreController core,List<Vector3> Surroundings) // used by weapon manager
    {
        // dont get neighbour if core is not in this ship ex base ship
        Vector3 myLocalPos = GetCorePos(core);
        if(myLocalPos == noPosition) { return new List<Vector3>(); }
        
        
        List<Vector3> surroundingEmptyPositions = new List<Vector3>();
        foreach (Vector3 dirToCheck in Surroundings)
        {
            Vector3 posToCheck = myLocalPos + dirToCheck;
            if (GetCoreAt(posToCheck) == null)
            {
                surroundingEmptyPositions.Add(dirToCheck);
            }
        }
        return surroundingEmptyPositions;
    }

    /// <summary>
    /// Collects the non-main cores in the eight cells around the given core.
    /// </summary>
    public List<CoreController> GetSurroundingCoreControllers(CoreController core) // used by weapon manager for lighting
    {
        List<CoreController> surroundingCoreControllers = new List<CoreController>();

        Vector3 myLocalPos = GetCorePos(core);

        foreach (Vector3 dirToCheck in Surroundings)
        {
            Vector3 posToCheck = myLocalPos + dirToCheck;

            CorePlacement populated = GetCorePlacement(posToCheck);
            // dont lit the main cores
            if (!MainCores.Contains(populated) && populated != null)
            {
                surroundingCoreControllers.Add(populated.coreController);
            }
        }

        return surroundingCoreControllers;
    }

    public bool IsHoldingCore()
    {
        return holdedPiece != null;
    }
    #endregion

    #region type activators

    /// <summary>
    /// Each activator replaces the current count rather than adding to it.
    /// </summary>
    public void ActivateSwitchs(int switchsNum = 1)
    {
        this.switchsNum = switchsNum;
    }

    public void ActivateMove(int moveCoreNum = 1)
    {
        this.moveCoreNum = moveCoreNum;
    }

    public void ActivateWall(int reinforceWall = 1)
    {
        this.reinforceWall = reinforceWall;
    }

    public void ActivateDuplicate(int duplicateNum = 1)
    {
        this.duplicateNum = duplicateNum;
    }

    #endregion

    #region action checkers

    public bool HasSwitches()
    {
        return switchsNum != 0;
    }

    public bool HasDuplicate()
    {
        return duplicateNum != 0;
    }

    public bool HasMoveCore()
    {
        return moveCoreNum != 0;
    }


    public bool HasReinforceWall()
    {
        return reinforceWall != 0;
    }

    /// <summary>
    /// Same conditions as CanEndBuildMode: nothing held and every action counter at zero.
    /// </summary>
    public bool CanShowNextReward()
    {
        return !IsHoldingCore() && !HasSwitches() && !HasDuplicate() && !HasMoveCore() && !HasReinforceWall();// dont show reward untill all actions are finished
    }

    #endregion

    /// <summary>
    /// Marks every core reachable from the main core's neighbours through orthogonal steps, then
    /// destroys the non-main cores left unmarked.
    /// </summary>
    void DestroyUnconnectedCores()
    {
        visitedCores = new List<CorePlacement>();
        unVisitedCores = new List<CorePlacement>();

        VisitCores(GetMainCoreNeighbors());

        foreach (CorePlacement cp in currentCores)
        {
            if(!visitedCores.Contains(cp) && !MainCores.Contains(cp))
            {
                unVisitedCores.Add(cp);
            }
        }

        foreach (CorePlacement cp in unVisitedCores)
        {
            // while destroying a core we refresh current cores on building manager and player cores on player core manager 
            // so we need to see if the core we have actually exists in current cores.
            if(currentCores.Contains(cp))
            {
                cp.coreController.DestroyCore();
            }
        }
    }

    /// <summary>
    /// Removes the core from currentCores, runs the same flood fill as DestroyUnconnectedCores,
    /// then adds the core back at the end of the list; true when some other non-main core would be
    /// left unreachable.
    /// </summary>
    bool MoveWillDisconnectCores(CoreController cc) // only usefull if move action is activated ex. holding it
    {
        CorePlacement thisOne = GetCorePlacement(cc);

        // A core that is not in currentCores (not part of this ship) counts as one that would
        // disconnect, so it is never highlighted or picked up.
        if (thisOne == null) { return true; }
        currentCores.Remove(thisOne);

        visitedCores = new List<CorePlacement>();
        unVisitedCores = new List<CorePlacement>();

        VisitCores(GetMainCoreNeighbors());

        foreach (CorePlacement cp in currentCores)
        {
            if (!visitedCores.Contains(cp) && !MainCores.Contains(cp))
            {
                unVisitedCores.Add(cp);
            }
        }
        currentCores.Add(thisOne);

        return unVisitedCores.Count != 0;
    }

    /// <summary>
    /// Depth-first flood fill; recursion depth grows with the number of connected cores.
    /// </summary>
    void VisitCores(List<CorePlacement> corePlacementsList)
    {
        foreach (CorePlacement cp in corePlacementsList)
        {
            VisitCore(cp);
        }
    }

    void VisitCore(CorePlacement cp)
    {
        if(visitedCores.Contains(cp)) { return; }
        visitedCores.Add(cp);

        VisitCores(GetSurroundingCorePlacments(cp.coreController));
    }

    /// <summary>
    /// Returns the placements occupying the cells around the main block, the roots of the flood
    /// fill.
    /// </summary>
    List<CorePlacement> GetMainCoreNeighbors()
    {
        List<CorePlacement> corePlacements = new List<CorePlacement>();

        foreach (Vector3 dirToCheck in mainCoreNeighborsPos)
        {
            CorePlacement cp = GetCorePlacement(dirToCheck);
            if( cp != null)
            {
                corePlacements.Add(cp);
            }
        }

        return corePlacements;
    }

    /// <summary>
    /// Finds orthogonally adjacent placements of a core's cell; for the main core, GetCorePos
    /// yields its first registered cell.
    /// </summary>
    List<CorePlacement> GetSurroundingCorePlacments(CoreController core)
    {
        // dont get neighbour if core is not in this ship ex base ship
        Vector3 myLocalPos = GetCorePos(core);
        if(myLocalPos == noPosition) { return new List<CorePlacement>(); }

        List<CorePlacement> surroundingCorePlacments = new List<CorePlacement>();
        foreach (Vector3 dirToCheck in Directions)
        {
            Vector3 posToCheck = myLocalPos + dirToCheck;

            CorePlacement cp = GetCorePlacement(posToCheck);

            if (cp != null)
            {
                surroundingCorePlacments.Add(cp);
            }
        }
        return surroundingCorePlacments;
    }

    #region fetchers


    /// <summary>
    /// Each lookup scans currentCores and returns the first match or null; for the main core the
    /// controller and object lookups return the first of its four placements.
    /// </summary>
    CorePlacement GetCorePlacement(GameObject obj)
    {
        foreach (CorePlacement cp in currentCores)
        {
            if (cp.coreObj.Equals(obj))
            {
                return cp;
            }
        }
        return null;
    }

    CorePlacement GetCorePlacement(Vector3 localPos)
    {
        foreach (CorePlacement cp in currentCores)
        {
            if (cp.localPos.Equals(localPos))
            {
                return cp;
            }
        }
        return null;
    }

    CorePlacement GetCorePlacement(CoreController core)
    {
        foreach (CorePlacement cp in currentCores)
        {
            if (cp.coreController.Equals(core))
            {
                return cp;
            }
        }
        return null;
    }

    Vector3 GetCorePos(CoreController core) // returns debugging pos if not found
    {
        foreach (CorePlacement cp in currentCores)
        {
            if (cp.coreController == core)
            {
                return cp.localPos;
            }
        }

        return noPosition;
    }

    CoreController GetCoreAt(Vector3 localPos)
    {
        foreach (CorePlacement cp in currentCores)
        {
            if (localPos == cp.localPos)
            {
                return cp.coreController;
            }
        }
        return null;
    }

    /// <summary>
    /// Cells (0,0) to (1,1) of the main block are left out unless includeMainCore is true.
    /// </summary>
    List<Vector3> GetCoresPositions(bool includeMainCore = false)
    {
        List<Vector3> positions = new List<Vector3>();

        List<Vector3> shipsCoresPositions = new List<Vector3>();

        shipsCoresPositions.Add(new Vector3(0, 0, 0));
        shipsCoresPositions.Add(new Vector3(1, 0, 0));
        shipsCoresPositions.Add(new Vector3(0, 1, 0));
        shipsCoresPositions.Add(new Vector3(1, 1, 0));

        foreach (CorePlacement cp in currentCores)
        {
            if (!includeMainCore )
            {
                if (!shipsCoresPositions.Contains(cp.localPos))
                {
                    positions.Add(cp.localPos);
                }
            } else
            {
                positions.Add(cp.localPos);
            }
        }

        return positions;
    }

    #endregion

    #region mouse handler

    /// <summary>
    /// A zero direction and zero distance make this a point query at the mouse's world position,
    /// filtered by allowedLayerMask.
    /// </summary>
    RaycastHit2D GetRaycast2D()
    {
        Vector2 pos = new Vector2(cam.ScreenToWorldPoint(Input.mousePosition).x, cam.ScreenToWorldPoint(Input.mousePosition).y);
        return Physics2D.Raycast(pos, Vector2.zero, 0, (int)allowedLayerMask);
    }

    Vector3 GetMousePos(RaycastHit2D hit)
    {
        if(hit.collider != null)
        {
            lastSavedMousePos = hit.point;
            lastSavedMousePos.z = 0;
        }
        return lastSavedMousePos;
    }
    #endregion getRaycasts

    /// <summary>
    /// Returns the CoreController of the first hit on layer 6 that DetectionDataStore does not
    /// report as a shield; null when no such hit exists.
    /// </summary>
    CoreController GetCoreControllerUnderMouse()
    {
        Vector2 pos = new Vector2(cam.ScreenToWorldPoint(Input.mousePosition).x, cam.ScreenToWorldPoint(Input.mousePosition).y);
        RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero, 0, (int)allowedLayerMask);

        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider != null)
            {
                if(hit.collider.gameObject.layer == 6)
                {
                    if(Singleton<DetectionDataStore>.Instance.IsShieldLayer(hit.collider.gameObject))
                    {
                        continue;
                    }
                    return hit.transform.GetComponent<CoreController>();
                }
            }
        }
        return null;
    }
    #region highligthing cores

    void HighLightCores(CoreController coreController)
    {
        SceneSingleton<PlayerCoresManager>.Instance.HighLightCores(coreController);
    }

    void DisableHighLightCores()
    {
        SceneSingleton<PlayerCoresManager>.Instance.DisableHighLightCores();
    }

    #endregion

    #region End build mode handler

    /// <summary>
    /// False while a piece is held or any action counter is nonzero.
    /// </summary>
    public bool CanEndBuildMode()
    {
        if(IsHoldingCore()) { return false; }
        if(HasDuplicate()) { return false; }
        if(HasSwitches()) { return false; }
        if(HasMoveCore()) { return false; }
        if(HasReinforceWall()) { return false; }
        return true;
    }
    #endregion
}

/// <summary>
/// One occupied grid cell; the main core's four entries share the same coreObj and coreController.
/// </summary>
[System.Serializable]
class CorePlacement
{
    public Vector3 localPos;
    public GameObject coreObj;
    public CoreController coreController;
    public Core core;
}
