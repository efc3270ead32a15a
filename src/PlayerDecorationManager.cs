/*
 * Keeps cosmetic pieces on the empty grid cells that border the ship's cores, and picks each
 * piece's shape and rotation from the sides of the cell that touch a core. UpdateShipDecorations
 * hands the work to a coroutine. The coroutine first retires pieces that are now covered by a core
 * or no longer next to one. It then walks the border cells found by GetEmptySpots and passes each
 * one to the SpawnDec method for its number of touching cores. Pieces live in the Decorations
 * list, one per grid position, are taken from MasterPool and are hidden with SetActive(false) when
 * dropped. Engine pieces are also registered with PlayerMovement under the direction read back
 * from their rotation, so the removal pass and each SpawnDec method call RemoveEngine before an
 * engine is retired, replaced or turned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerDecorationManager : Singleton<PlayerDecorationManager>
{
    [SerializeField]
    private Transform decorationParent;
    [SerializeField]
    private List<DecorationData> Decorations = new List<DecorationData>();

    /// <summary>
    /// The four grid neighbours. Cells are treated as whole-unit steps in the XY plane, and
    /// List.Contains and the dictionary keys match only exactly equal coordinates.
    /// </summary>
    private List<Vector3> Directions = new List<Vector3>() { Vector3.left, Vector3.right, Vector3.up, Vector3.down };


    /// <summary>
    /// The list is passed by reference, so the coroutine reads it as it stands when it resumes, not
    /// as it was at this call.
    /// </summary>
    public void UpdateShipDecorations(List<Vector3> coresPoss)
    {
        StartCoroutine(IUpdateShipDecorations(coresPoss));
    }

    IEnumerator IUpdateShipDecorations(List<Vector3> coresPoss)
    {
       // Resumes after the frame has rendered, so changes made to the core list earlier in the
       // same frame are all seen. Each call still starts its own coroutine and runs the full pass.
       yield return new WaitForEndOfFrame();

        // Example: cores at (0,0) and (1,1) give cell (1,0) the entries right (from the first
        // core) and down (from the second), so that cell gets a two-sided piece.
        Dictionary<Vector3, List<Vector3>> emptyPoss = GetEmptySpots(coresPoss);
        List<Vector3> decsToRemove = new List<Vector3>();

        // remove decorations
        foreach (DecorationData decoration in Decorations)
        {
            // A decoration on a cell now taken by a core, or one with no adjacent core left, is
            // retired; each position is queued once.
            if (coresPoss.Contains(decoration.pos))
            {
                decsToRemove.Add(decoration.pos);
            }
            else if (!HasNeighboringCore(decoration.pos, coresPoss))
            {
                decsToRemove.Add(decoration.pos);
            }
        }

        // Removal runs after the scan so that Decorations is not changed while the foreach above
        // is enumerating it.
        foreach (Vector3 pos in decsToRemove)
        {
            DecorationData decoration = GetDecorationAt(pos);
            if (decoration.type == PrefabTypes.Decoration_Engine)
            {
                // The engine is unregistered while its object still has the rotation that
                // GetEngineDirection reads.
                PlayerMovement.Instance.RemoveEngine(decoration.obj, GetEngineDirection(decoration.obj));
            }

            decoration.obj.SetActive(false);
            Decorations.Remove(decoration);
        }

        // spawn decorations
        foreach (Vector3 pos in emptyPoss.Keys)
        {
            // With distinct core positions a cell touches one to four cores. Any other count
            // matches no case and leaves the cell as it is.
            switch (emptyPoss[pos].Count)
            {
                case 4: SpawnDec4Sides(pos, emptyPoss[pos]); break;
                case 3: SpawnDec3Sides(pos, emptyPoss[pos]); break;
                case 2: SpawnDec2Sides(pos, emptyPoss[pos]); break;
                case 1: SpawnDec1Sides(pos, emptyPoss[pos]); break;
            }
        }
    }
    /// <summary>
    /// Only the four orthogonal cells are checked, so a piece touched by a core only at a corner
    /// counts as having no neighbour and is retired.
    /// </summary>
    bool HasNeighboringCore(Vector3 decorationPos, List<Vector3> cores)
    {
        foreach (Vector3 dir in Directions)
        {
            Vector3 checkedPos = decorationPos + dir;
            if (cores.Contains(checkedPos))
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Maps each non-core cell next to a core to the directions that lead from its cores to it, one
    /// entry per touching core. With a single core at (0,0), cell (-1,0) gets left and (0,1) gets
    /// up. The stored vector points away from the core, so a cell whose core sits above it holds
    /// down.
    /// </summary>
    Dictionary<Vector3, List<Vector3>> GetEmptySpots(List<Vector3> cores)
    {
        Dictionary<Vector3, List<Vector3>> emptyPoss = new Dictionary<Vector3, List<Vector3>>();

        foreach (Vector3 corePos in cores)
        {
            foreach (Vector3 dir in Directions)
            {
                Vector3 checkedPos = corePos + dir;
                if (!cores.Contains(checkedPos))
                {
                    if (!emptyPoss.ContainsKey(checkedPos))
                    {
                        emptyPoss.Add(checkedPos, new List<Vector3>());
                    }
                    emptyPoss[checkedPos].Add(dir);
                }
            }
        }

        return emptyPoss;
    }

    /// <summary>
    /// A cell enclosed on all four sides needs no rotation. A piece of another shape is swapped for
    /// a four-sided one, and a piece that is already four-sided is left untouched, including its
    /// neighbour list.
    /// </summary>
    void SpawnDec4Sides(Vector3 pos, List<Vector3> neighbors)
    {
        DecorationData decoration = GetDecorationAt(pos);
        if (decoration == null)
        {
            decoration            = new DecorationData();
            decoration.pos        = pos;
            decoration.type       = PrefabTypes.Decoration_4Sides;
            decoration.obj        = MasterPool.GetPos(PrefabTypes.Decoration_4Sides, decorationParent, pos);
            decoration.neighborCores = new List<Vector3>(neighbors);
            Decorations.Add(decoration);
        }
        else
        {
            // change type
            if (decoration.type != PrefabTypes.Decoration_4Sides)
            {
                if (decoration.type == PrefabTypes.Decoration_Engine)
                {
                    PlayerMovement.Instance.RemoveEngine(decoration.obj, GetEngineDirection(decoration.obj));
                }

                decoration.type = PrefabTypes.Decoration_4Sides;

                decoration.obj.SetActive(false);
                decoration.obj = MasterPool.GetPos(PrefabTypes.Decoration_4Sides, decorationParent, pos);
                decoration.neighborCores = new List<Vector3>(neighbors);
            }
        }
    }
    /// <summary>
    /// The rotation is reapplied even when the shape stays the same, because a different set of
    /// three cores may now touch the cell.
    /// </summary>
    void SpawnDec3Sides(Vector3 pos, List<Vector3> neighbors)
    {
        DecorationData decoration = GetDecorationAt(pos);
        if (decoration == null)
        {
            decoration            = new DecorationData();
            decoration.pos        = pos;
            decoration.type       = PrefabTypes.Decoration_3Sides;
            decoration.obj        = MasterPool.GetPos(PrefabTypes.Decoration_3Sides, decorationParent, pos);
            decoration.neighborCores = new List<Vector3>(neighbors);
            decoration.obj.transform.rotation = GetRot3Sides(decoration.neighborCores);
            Decorations.Add(decoration);
        }
        else
        {
            // change type
            if (decoration.type != PrefabTypes.Decoration_3Sides)
            {
                if (decoration.type == PrefabTypes.Decoration_Engine)
                {
                    PlayerMovement.Instance.RemoveEngine(decoration.obj, GetEngineDirection(decoration.obj));
                }

                decoration.type = PrefabTypes.Decoration_3Sides;

                decoration.obj.SetActive(false);
                decoration.obj = MasterPool.GetPos(PrefabTypes.Decoration_3Sides, decorationParent, pos);
            }

            decoration.neighborCores = new List<Vector3>(neighbors);
            decoration.obj.transform.rotation = GetRot3Sides(decoration.neighborCores);
        }
    }
    /// <summary>
    /// Two touching cores give a corner piece, or a hidden piece when the two cores face each other
    /// across the cell.
    /// </summary>
    void SpawnDec2Sides(Vector3 pos, List<Vector3> neighbors)
    {
        DecorationData decoration = GetDecorationAt(pos);
        if (decoration == null)
        {
            decoration =            new DecorationData();
            decoration.pos =        pos;
            decoration.type =       PrefabTypes.Decoration_2Sides;
            decoration.obj =        MasterPool.GetPos(PrefabTypes.Decoration_2Sides, decorationParent, pos);
            decoration.neighborCores         = new List<Vector3>(neighbors);
            decoration.obj.transform.rotation = GetRot2Sides(decoration.neighborCores);
            Decorations.Add(decoration);
        }
        else
        {
            // change type
            if (decoration.type != PrefabTypes.Decoration_2Sides)
            {
                if (decoration.type == PrefabTypes.Decoration_Engine)
                {
                    PlayerMovement.Instance.RemoveEngine(decoration.obj, GetEngineDirection(decoration.obj));
                }

                decoration.type = PrefabTypes.Decoration_2Sides;

                decoration.obj.SetActive(false);
                decoration.obj = MasterPool.GetPos(PrefabTypes.Decoration_2Sides, decorationParent, pos);
            }

            decoration.neighborCores = new List<Vector3>(neighbors);
            decoration.obj.transform.rotation = GetRot2Sides(decoration.neighborCores);
            // Shows the reused piece again, since an earlier pass may have hidden it as
            // straight-through.
            decoration.obj.SetActive(true);
        }

        // Cores on opposite sides (straight through) have no corner shape, so the piece is hidden
        // but still tracked; it shows again once it turns a corner.
        if (decoration.neighborCores.Contains(Vector3.down) && decoration.neighborCores.Contains(Vector3.up) || decoration.neighborCores.Contains(Vector3.right) && decoration.neighborCores.Contains(Vector3.left))
        {
            decoration.obj.SetActive(false);
        }
    }
    /// <summary>
    /// One touching core gives the cell an engine or an antenna, turned to point away from that
    /// core.
    /// </summary>
    void SpawnDec1Sides(Vector3 pos, List<Vector3> neighbors)
    {
        DecorationData decoration = GetDecorationAt(pos);
        if (decoration == null)
        {
            decoration = new DecorationData();
            decoration.pos = pos;
            // Random.value lies between 0 and 1, so about three cells in four get an engine.
            if (Random.value > 0.25f)
            {
                decoration.type = PrefabTypes.Decoration_Engine;
            }
            else
            {
                decoration.type = PrefabTypes.Decoration_Antenna;
            }
            decoration.neighborCores = new List<Vector3>(neighbors);
            decoration.obj = MasterPool.GetPos(decoration.type, decorationParent, pos);
            decoration.obj.transform.rotation = GetRot1Sides(decoration.neighborCores);
            Decorations.Add(decoration);
            if (decoration.type == PrefabTypes.Decoration_Engine)
            {
                // add the engine to PlayerMovement
                PlayerMovement.Instance.AddEngine(decoration.obj, GetEngineDirection(decoration.obj));
            }
        }
        else
        {
            // change type
            bool wasEngineDisable = false;
            // Only pieces of another shape are re-rolled. An existing engine or antenna keeps its
            // type and is only turned, so the random choice sticks while the cell stays one-sided.
            if (decoration.type != PrefabTypes.Decoration_Engine && decoration.type != PrefabTypes.Decoration_Antenna)
            {
                if (Random.value > 0.25f)
                {
                    decoration.type = PrefabTypes.Decoration_Engine;
                }
                else
                {
                    decoration.type = PrefabTypes.Decoration_Antenna;
                }
                decoration.obj.SetActive(false);
                decoration.obj = MasterPool.GetPos(decoration.type, decorationParent, pos);
                // Set on any conversion; the engine check below registers newly made engines.
                wasEngineDisable = true;
            }
            else if (decoration.type == PrefabTypes.Decoration_Engine)
            {
                // An existing engine may turn to another side: it is unregistered under its old
                // direction here and registered under its new one below.
                PlayerMovement.Instance.RemoveEngine(decoration.obj, GetEngineDirection(decoration.obj));
                wasEngineDisable = true;
            }

            decoration.neighborCores = new List<Vector3>(neighbors);
            decoration.obj.transform.rotation = GetRot1Sides(decoration.neighborCores);

            if (wasEngineDisable && decoration.type == PrefabTypes.Decoration_Engine)
            {
                // add the engine to PlayerMovement
                PlayerMovement.Instance.AddEngine(decoration.obj, GetEngineDirection(decoration.obj));
            }
        }

    }

    /// <summary>
    /// The rotation comes from the one missing entry. For example, entries left, right and up mean
    /// cores to the right, left and below; there is no down entry, so the open side is above and
    /// the piece turns 180 degrees. A list that is not exactly three long logs an error and returns
    /// no rotation.
    /// </summary>
    Quaternion GetRot3Sides(List<Vector3> neighbors)
    {
        if (neighbors.Count != 3)
        {
            Debug.LogError("GetRot1Sides neighbors are not three !!, neighbors.Count: " + neighbors.Count);
            return Quaternion.identity;
        }

        if (!neighbors.Contains(Vector3.down))
        {
            return Quaternion.Euler(0, 0, 180);
        }
        else if (!neighbors.Contains(Vector3.right))
        {
            return Quaternion.Euler(0, 0, -90);
        }
        else if (!neighbors.Contains(Vector3.left))
        {
            return Quaternion.Euler(0, 0, 90);
        }
        else if (!neighbors.Contains(Vector3.up))
        {
            return Quaternion.Euler(0, 0, 0);
        }

        Debug.LogError("neighbor not found: " + neighbors[0].ToString() + " - " + neighbors[1].ToString() + " - " + neighbors[2].ToString());
        return Quaternion.identity;
    }
    /// <summary>
    /// Each corner pair has its own angle. Down and right (cores above and to the left) give 0
    /// degrees, and up and left give 180. Opposite pairs return identity because SpawnDec2Sides
    /// hides those pieces.
    /// </summary>
    Quaternion GetRot2Sides(List<Vector3> neighbors)
    {
        if (neighbors.Count != 2)
        {
            Debug.LogError("GetRot1Sides neighbors are not 2 neighbor!!, neighbors.Count: " + neighbors.Count);
            return Quaternion.identity;
        }

        if (neighbors.Contains(Vector3.up) && neighbors.Contains(Vector3.right))
        {
            return Quaternion.Euler(0, 0, 90);
        }
        else if (neighbors.Contains(Vector3.up) && neighbors.Contains(Vector3.left))
        {
            return Quaternion.Euler(0, 0, 180);
        }
        else if (neighbors.Contains(Vector3.down) && neighbors.Contains(Vector3.right))
        {
            return Quaternion.Euler(0, 0, 0);
        }
        else if (neighbors.Contains(Vector3.down) && neighbors.Contains(Vector3.left))
        {
            return Quaternion.Euler(0, 0, -90);
        }
        else if (neighbors.Contains(Vector3.down) && neighbors.Contains(Vector3.up) || neighbors.Contains(Vector3.right) && neighbors.Contains(Vector3.left))
        {
            return Quaternion.identity;
        }

        Debug.LogError("neighbor not found: " + neighbors[0].ToString() + " - " + neighbors[1].ToString());
        return Quaternion.identity;
    }
    /// <summary>
    /// Turns the piece away from its core. Entry down (core above) gives 0 degrees, right gives 90,
    /// left gives -90 and up gives 180. GetEngineDirection inverts this mapping.
    /// </summary>
    Quaternion GetRot1Sides(List<Vector3> neighbors)
    {
        if (neighbors.Count != 1)
        {
            Debug.LogError("GetRot1Sides neighbors has more than one neighbor!!, neighbors.Count: " + neighbors.Count);
            return Quaternion.identity;
        }

        if (neighbors.Contains(Vector3.down))
        {
            return Quaternion.Euler(0, 0, 0);
        }
        else if (neighbors.Contains(Vector3.right))
        {
            return Quaternion.Euler(0, 0, 90);
        }
        else if (neighbors.Contains(Vector3.left))
        {
            return Quaternion.Euler(0, 0, -90);
        }
        else if (neighbors.Contains(Vector3.up))
        {
            return Quaternion.Euler(0, 0, 180);
        }

        Debug.LogError("neighbor not found: " + neighbors[0].ToString());
        return Quaternion.identity;
    }
    /// <summary>
    /// Recovers the neighbour entry that GetRot1Sides used to turn the engine. 0 degrees gives
    /// down, 90 gives right, -90 (read back as 270) gives left and 180 gives up.
    /// </summary>
    Vector3 GetEngineDirection(GameObject engineObj)
    {
        // The angle reads back with float noise (e.g. 269.99998 for -90), so it is rounded to a
        // whole degree; any rotation other than the four set angles falls through to Vector3.zero.
        int rotZ = Mathf.RoundToInt(engineObj.transform.eulerAngles.z) % 360;
        if (rotZ == 0)
        {
            return Vector3.down;
        }
        else if (rotZ == 90)
        {
            return Vector3.right;
        }
        else if (rotZ == 270)
        {
            return Vector3.left;
        }
        else if (rotZ == 180)
        {
            return Vector3.up;
        }

        Debug.LogError("Didn't determin the rot of the engine, Rot Z: " + engineObj.transform.eulerAngles.z, engineObj);
        return Vector3.zero;
    }

    /// <summary>
    /// Linear search by exact position. The spawn methods use the null result to decide between
    /// creating a piece and updating one.
    /// </summary>
    DecorationData GetDecorationAt(Vector3 pos)
    {
        foreach (DecorationData dec in Decorations)
        {
            if (dec.pos.Equals(pos))
            {
                return dec;
            }
        }

        return null;
    }
    /// <summary>
    /// Hides every piece; the entries stay in Decorations.
    /// </summary>
    public void RemoveAll()
    {
        foreach (DecorationData dec in Decorations)
        {
            dec.obj.SetActive(false);
        }
    }
}

/// <summary>
/// One placed piece: its cell, its shape, its pooled object, and the directions leading from its
/// touching cores, which the rotation helpers and the straight-through check read.
/// </summary>
[System.Serializable]
class DecorationData
{
    public PrefabTypes type;
    public Vector3 pos;
    public GameObject obj;
    public List<Vector3> neighborCores = new List<Vector3>();
}
