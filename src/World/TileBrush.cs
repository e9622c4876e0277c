using UnityEngine;

namespace World
{
    /// <summary>
    /// A map tile that joins up with matching tiles around it: each side (north, east, south, west)
    /// that has a brush answering to this tile's name sets one bit of the mask, and the child with
    /// the mask's index is the variant shown, e.g. walls north and south give mask 5.
    /// </summary>
    public class TileBrush : MonoBehaviour
    {
        public string[] Neighbors;      // other names this tile answers to
        public int m_iMask = -1;        // -1 until the map has placed it

        /// <summary>
        /// Returns true only when the look changed, so the map's recursive update ends.
        /// </summary>
        public bool UpdateTile(int x, int y, Map map)
        {
            var iMask = 0;
            if (map.GetTileBrush(x, y + 1, name) != null) iMask |= 1;
            if (map.GetTileBrush(x + 1, y, name) != null) iMask |= 2;
            if (map.GetTileBrush(x, y - 1, name) != null) iMask |= 4;
            if (map.GetTileBrush(x - 1, y, name) != null) iMask |= 8;
            if (iMask == m_iMask)
                return false;

            m_iMask = iMask;
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.SetActive(i == iMask);
            return true;
        }
    }
}
