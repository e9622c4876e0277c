/*
 * Groups destructible environment objects into 10-unit square cells on the world's X and Z axes
 * and, every 0.1 seconds, enables the objects in cells near the local player and disables the
 * rest. Add files an object into its cell, creating the cell on first use, and stores the cell
 * coordinates on the object so Remove can find it. The Start coroutine drives UpdateCells, which
 * does nothing until the game rules and their local player exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// Оптимизация объектов.
    /// Объекты Destructible_Env вносятся в ячейки.
    /// Периодически по позиции игрока:
    /// вычисляем ячейку игрока:
    ///     ячейки вокруг игрока активируем
    ///     остальные - деактивируем
    /// </summary>
    public class DestructibleEnvPoolObj : MonoBehaviour
    {
        /// <summary>
        /// Positions are truncated to whole units, then divided by this: x = 37.9 gives 37 / 10 =
        /// cell 3, and the 100×100 grid covers whole-unit positions 0 to 999 on each axis.
        /// </summary>
        static readonly int iCellSize = 10;       //размер ячейки в юнитах (квадратная)
        /// <summary>
        /// A cell stays enabled while its distance from the player's cell is below 8 on both axes,
        /// which gives a square of 15×15 cells around the player.
        /// </summary>
        static readonly int iCameraSize = 8;      //в ячейках. до какого  растояния работают объекты

        protected class Cell
        {
            public int x;
            public int y;
            public List<DestructibleEnv> m_arObjects;
            /// <summary>
            /// Set once the cell is put into m_arActiveCells, so each cell is listed there exactly
            /// once.
            /// </summary>
            public bool m_bIsActive;
        }
        Cell[,] m_arAllDestructible = new Cell[100, 100];
        List<Cell> m_arActiveCells = new List<Cell>();
        List<Cell> m_arCurrFrameActiveCells = new List<Cell>();

        public void Add( DestructibleEnv env )
        {
            int x = (int)env.transform.position.x / iCellSize;
            int y = (int)env.transform.position.z / iCellSize;

            Cell cell;
            if (m_arAllDestructible[x,y] == null)
            {//создать ячейку
                cell = new Cell();
                m_arAllDestructible[x, y] = cell;
                cell.x = x;
                cell.y = y;
            }
            else 
            {
                cell = m_arAllDestructible[x, y];
            }
            if (cell.m_arObjects == null) cell.m_arObjects = new List<DestructibleEnv>();
            if ( cell.m_bIsActive == false)
            {
                m_arActiveCells.Add( cell );
                cell.m_bIsActive = true;
            }
            m_arAllDestructible[x, y].m_arObjects.Add( env );
            env.SetCellPos( x,y);
        }

        public void Remove( DestructibleEnv env )
        {
            try
            {
                // Uses the coordinates Add stored on the object; an index outside the grid or a
                // cell never created throws and is caught below, where it is logged only in the
                // editor.
                m_arAllDestructible[env.CellPosX, env.CellPosY].m_arObjects.Remove(env);
            }
            catch ( Exception e )
            {
                if (Application.isEditor) Debug.Log(e.ToString());
            }
        }

        IEnumerator Start()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.1f); //обновляем раз в 0.1 секунды
                UpdateCells();
            }
        }

        private void UpdateCells()
        {
            if (Core.Game.Instance.Rules == null) return;
            if (Core.Game.Instance.Rules.LocalPlayer == null) return;

            Vector3 vPlayerPos = Core.Game.Instance.Rules.LocalPlayer.transform.position;
            int iX = (int)(vPlayerPos.x) / iCellSize;
            int iY = (int)(vPlayerPos.z) / iCellSize;

            // First, every cell that is out of range is turned off, including cells added far away
            // that were never shown. Cells in range are enabled in the second loop.
            foreach ( Cell cell in m_arActiveCells )
            {
                // Example: a player at x = 55, z = 123 is in cell (5, 12); a cell at (13, 12) has
                // distance 8 and is turned off, while (12, 12) with distance 7 is left for the
                // second loop to enable.
                int x = cell.x - iX;
                int y = cell.y - iY;
                x = ( x > 0) ? x : -x;
                y = ( y > 0) ? y : -y;

                if (  x >= iCameraSize || y >= iCameraSize )
                {    
                    EnabledCell( cell, false );      
                }
            }
            

            m_arCurrFrameActiveCells.Clear();
            foreach ( Cell cell in m_arActiveCells )
            {
                int x = cell.x - iX;
                int y = cell.y - iY;
                x = (x > 0)?x:-x;
                y = (y > 0)?y:-y;

                if (  x < iCameraSize && y < iCameraSize  )
                {
                    EnabledCell( cell ,true );
                    m_arCurrFrameActiveCells.Add( cell );
                 }
            }
        }

        private void EnabledCell(Cell cell, bool bEnable)
        {
            foreach ( DestructibleEnv env in cell.m_arObjects )
            {
                env.gameObject.SetActive(bEnable);
            }
        }
    }
}
