/*
 * Holds an m_bEnable inspector flag; its Start, OnDrawGizmos and Update bodies are empty.
 */
using UnityEngine;

namespace Utils
{
    public class GameCameraFromEditor : MonoBehaviour
    {
        public bool m_bEnable;

        void Start()
        {

        }

        void OnDrawGizmos()
        {

        }

        void Update()
        {

        }
    }
}
