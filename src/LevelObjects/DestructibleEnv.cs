using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// A destructible object of the level. It takes its pool cell on start and leaves it when
    /// destroyed; once in the pool it stays hidden until the pool shows its cell near the local
    /// player.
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
            {
                m_pool.Add(this);
                gameObject.SetActive(false);
            }
        }

        void OnDestroy()
        {
            if (m_pool != null)
                m_pool.Remove(this);
        }
    }
}
