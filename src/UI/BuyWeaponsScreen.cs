/*
 * Holds only empty Start and Update methods and does nothing at run time.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    public class BuyWeaponsScreen : MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {
        }
    }
}
