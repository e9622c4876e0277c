using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// Разрушаемый объект окружения. Встаёт в ячейку пула при старте и уходит из неё при удалении.
    /// </summary>
    public class DestructibleEnv : MonoBehaviour
    {
        DestructibleEnvPoolObj m_pool;

        public int CellPosX { get; private set; }
        public int CellPosY { get; private set; }

        public void SetCellPos(int x, int y)
        {
            CellPosX = x;
            CellPosY = y;
        }

        void Start()
        {
            m_pool = FindObjectOfType<DestructibleEnvPoolObj>();
            if (m_pool != null)
                m_pool.Add(this);
        }

        void OnDestroy()
        {
            if (m_pool != null)
                m_pool.Remove(this);
        }
    }
}
