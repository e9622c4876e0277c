/*
 * Keeps a width×height grid of tile Transforms in m_arCells, stored row by row at index y*width+x,
 * plus a free list of decoration objects in m_arEnv, and gives the editor entry points to paint,
 * replace and rotate both. Placing or turning a tile calls OnUpdateTile, which asks every
 * TileBrush in the 3×3 block around the cell to refresh. Any brush that reports a change starts
 * the same refresh around itself, so edits ripple outward. Brushes can look up neighbours through
 * GetTileBrush. At play time Start destroys cells that have neither an enabled mesh renderer nor a
 * collider.
 */
using System.Collections.Generic;
using UnityEngine;
using World;


/// <summary>
/// Unity adds a BoxCollider whenever this component is added to a GameObject.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class Map : MonoBehaviour
{
    /// <summary>
    /// Grid size in cells; every cell method rejects x outside 0..width-1 or y outside 0..height-1,
    /// and m_arCells is indexed as if its length is width*height.
    /// </summary>
    public int width;
    public int height;
    /// <summary>
    /// World units per cell on X and Z; world position 25 falls in cell 2, whose centre is at 25.
    /// </summary>
    public readonly float cellSize = 10;

    public Transform[] m_arCells;                   //Array with all tile, 1 array of tiles can be or ground or wall, can be modified at runtime. 
    public MapAsset asset;                          // asset with resource of tiles. 
    /// <summary>
    /// Decorations are not tied to the grid; entries can be null once their object is destroyed, so
    /// each loop below skips nulls.
    /// </summary>
    public List<Transform> m_arEnv;    // array of decoration objects 
    public Material m_sharedMaterial;
    public string m_name;

    #region Property

    /// <summary>
    /// Always false.
    /// </summary>
    public bool UndoEnable { get { return false; } }

    #endregion

    #region entry points for Editor 

    /// <summary>
    /// Returns a new list of decorations strictly closer than fRadiuse to vPos; an object exactly
    /// at the radius is left out.
    /// </summary>
    public List<Transform> GetEnvObjects(Vector3 vPos, float fRadiuse)
    {
        var arEnv = new List<Transform>();
        foreach (var tr in m_arEnv)
        {
            if (tr == null)
                continue;

            var fDistance = Vector3.Distance(tr.position, vPos);
            if (fDistance < fRadiuse)
            {
                arEnv.Add(tr);
            }
        }
        return arEnv;
    }
    /// <summary>
    /// Each decoration within 1 unit of vPos turns 90° about Y on top of its current rotation, so
    /// four calls bring it back. pref is not read.
    /// </summary>
    public void RotateEnvObj(Vector3 vPos, Transform pref)
    {
        foreach (var tr in m_arEnv)
        {
            if (tr == null)
                continue;

            var fDistance = Vector3.Distance(tr.position, vPos);
            if (fDistance < 1)
            {
                tr.rotation = tr.rotation * Quaternion.Euler(0, 90, 0);
            }
        }
    }
    /// <summary>
    /// Shows or hides every decoration; the objects stay in m_arEnv either way.
    /// </summary>
    public void EnableEnv(bool bEnable)
    {
        foreach (var tr in m_arEnv)
        {
            if (tr == null)
                continue;
            tr.gameObject.SetActive(bEnable);
        }
    }
    /// <summary>
    /// fFill is roughly the share that stays active: each object draws a random value in 0..1 and
    /// is hidden if the draw exceeds fFill, so 0.3 keeps about 30% and 1 or more keeps all.
    /// </summary>
    public void FillEnv(float fFill)
    {
        foreach (var tr in m_arEnv)
        {
            if (tr == null)
                continue;
            if (Random.Range(0, 1f) > fFill)
            {
                tr.gameObject.SetActive(false);
            }
            else
            {
                tr.gameObject.SetActive(true);
            }
        }
    }
    public void RemoveEnvObj(Vector3 vPos, Transform pref, float fBrushSize = 1)
    {
        // Matches are gathered first and deleted afterwards, because removing from m_arEnv inside
        // its own foreach would make the enumerator throw.
        var arObjDel = new List<Transform>();
        foreach (var tr in m_arEnv)
        {
            if (tr == null)
                continue;
            var fDistance = Vector3.Distance(tr.position, vPos);
            if (fDistance < fBrushSize)
            {
                arObjDel.Add(tr);
            }
        }
        foreach (var tr in arObjDel)
        {
            DestroyImmediate(tr.gameObject);
            m_arEnv.Remove(tr);
        }
    }
    /// <summary>
    /// With bWhithDelete the first decoration found within 1 unit is destroyed before the new one
    /// is placed, so repeated painting on one spot does not stack objects.
    /// </summary>
    public Transform AddEnvObj(Vector3 vPos, Transform pref, Quaternion rot, bool bWhithDelete = true)
    {
        if (bWhithDelete)
        {
            foreach (var tr in m_arEnv)
            {
                if (tr == null)
                    continue;
                var fDistance = Vector3.Distance(tr.position, vPos);
                if (fDistance < 1)
                {
                    DestroyImmediate(tr.gameObject);
                    m_arEnv.Remove(tr);
                    // Leaving the foreach right after Remove avoids reusing an enumerator over a
                    // list that has just changed; it also means at most one object is removed.
                    break;
                }
            }
        }
        var trNew = Instantiate(pref, vPos, Quaternion.identity);
        // Keeps the prefab's name instead of the "(Clone)" suffix Unity adds.
        trNew.name = pref.name;
        trNew.parent = this.transform;
        trNew.rotation = rot;
        m_arEnv.Add(trNew);
        return trNew;
    }
    /// <summary>
    /// World to cell: x = (int)(vPos.x / cellSize), so (37, 0, 12) gives cell (3, 1). The cast
    /// truncates toward zero, so small negative positions also land in cell 0.
    /// </summary>
    public void ReplaceCell(Vector3 vPos, Transform pref)
    {
        var x = (int)(vPos.x / cellSize);
        var z = (int)(vPos.z / cellSize);
        ReplaceCell(x, z, pref);
    }
    /// <summary>
    /// The old tile's rotation is carried over before it is destroyed. InsertTile then resets the
    /// rotation to identity when the new tile has a TileBrush, so the carried rotation only lasts
    /// for tiles without one.
    /// </summary>
    public void ReplaceCell(int iX, int iY, Transform pref)
    {
        if (iX >= width || iY >= height || iX < 0 || iY < 0)
            return;

        Quaternion rot = Quaternion.identity;
        if (m_arCells[iY * width + iX] != null)
        {
            rot = m_arCells[iY * width + iX].rotation;
            DestroyImmediate(m_arCells[iY * width + iX].gameObject);
        }

        var trNew = Instantiate(pref);
        trNew.name = pref.name;

        trNew.rotation = rot;
        // The variant id is taken from the prefab and written onto the copy's own TileBrushEx.
        var tileEx = pref.GetComponent<TileBrushEx>();
        if (tileEx != null)
            trNew.GetComponent<TileBrushEx>().m_iVariantId = tileEx.m_iVariantId;

        InsertTile(iX, iY, trNew);
    }
    /// <summary>
    /// Turns the tile under vPos by a further 90° about Y; neighbours are refreshed even when the
    /// cell is empty.
    /// </summary>
    public void RotateCell(Vector3 vPos)
    {
        var x = (int)(vPos.x / cellSize);
        var y = (int)(vPos.z / cellSize);

        if (x >= width || y >= height || x < 0 || y < 0)
            return;

        if (m_arCells[y * width + x] != null)
        {
            m_arCells[y * width + x].rotation = m_arCells[y * width + x].rotation * Quaternion.Euler(0, 90, 0);
        }

        OnUpdateTile(x, y);
    }
    /// <summary>
    /// Unlike the Vector3 overload, this sets an absolute rotation rather than adding to the
    /// current one.
    /// </summary>
    public void RotateCell(int iX, int iY, Quaternion rot)
    {
        if (iX >= width || iY >= height || iX < 0 || iY < 0)
            return;
        if (m_arCells[iY * width + iX] != null)
        {
            m_arCells[iY * width + iX].rotation = rot;
        }
        OnUpdateTile(iX, iY);
    }
    #endregion

    /// <summary>
    /// Puts tile at the centre of its cell (cell (2, 1) goes to (25, 0, 15)), parents it to the
    /// map, stores it in the grid and refreshes its neighbourhood. Out-of-range calls do nothing
    /// and leave tile where it was.
    /// </summary>
    public void InsertTile(int x, int y, Transform tile)
    {
        if (x >= width || y >= height || x < 0 || y < 0)
            return;

        tile.position = new Vector3(x * cellSize + cellSize / 2, 0, y * cellSize + cellSize / 2);

        // Tiles driven by a TileBrush always enter the grid unrotated.
        if (tile.GetComponent<TileBrush>() != null)
            tile.rotation = Quaternion.identity;

        tile.parent = this.transform;
        m_arCells[y * width + x] = tile;
        OnUpdateTile(x, y);
    }

    /// <summary>
    /// Asks the eight neighbours and then the cell itself to refresh; RequestUpdate drops any
    /// coordinates that fall outside the grid.
    /// </summary>
    public void OnUpdateTile(int x, int y)
    {
        RequestUpdate(x - 1, y - 1);
        RequestUpdate(x - 1, y);
        RequestUpdate(x, y - 1);
        RequestUpdate(x + 1, y + 1);
        RequestUpdate(x + 1, y);
        RequestUpdate(x, y + 1);
        RequestUpdate(x - 1, y + 1);
        RequestUpdate(x + 1, y - 1);
        RequestUpdate(x, y);
    }

    #region Utility

    /// <summary>
    /// Returns the cell's TileBrush when name equals the tile's own name or any entry in its
    /// Neighbors list. Otherwise, and for out-of-range, empty or non-brush cells, it returns null;
    /// only an empty cell also logs an error.
    /// </summary>
    public TileBrush GetTileBrush(int x, int y, string name)
    {
        if (x >= width || y >= height || x < 0 || y < 0)
            return null;
        if (m_arCells[y * width + x] == null)
        {
            Debug.LogError("Found NULL cell (" + x + "," + y + ") - index:" + (y * width + x));
            return null;
        }
        var tile = m_arCells[y * width + x].GetComponent<TileBrush>();
        if (tile == null)
            return null;
        if (name != tile.name)
        {
            if (tile.Neighbors != null)
            {
                foreach (var neighbor in tile.Neighbors)
                {
                    if (name == neighbor)
                        return tile;
                }
            }
            return null;
        }

        return tile;
    }

    #endregion

    /// <summary>
    /// A true result from UpdateTile starts another OnUpdateTile around this cell, so refreshes
    /// keep spreading, recursively, until every tile reached reports no change.
    /// </summary>
    private void RequestUpdate(int x, int y)
    {
        if (x >= width || y >= height || x < 0 || y < 0)
            return;

        if (m_arCells[y * width + x] == null)
            return;

        var tile = m_arCells[y * width + x].GetComponent<TileBrush>();

        if (tile == null)
            return;

        if (tile.UpdateTile(x, y, this))
            OnUpdateTile(x, y);
    }

    /// <summary>
    /// Runs at play time. A cell with no enabled MeshRenderer in its hierarchy and no Collider is
    /// destroyed, but its entry stays in m_arCells.
    /// </summary>
    private void Start()
    {
        #region Destroy empаy cell

        foreach (var tr in m_arCells)
        {
            var meshRender = tr.GetComponentInChildren<MeshRenderer>();
            var collider = tr.GetComponentInChildren<Collider>();
            if (meshRender == null || !meshRender.enabled)
            {
                if (collider == null)
                {
                    Destroy(tr.gameObject);
                }
            }
        }

        #endregion
    }

    private void OnDrawGizmos()
    {
    }

}
