/*
 * Makes its box collider a trigger on start, then hides any entering collider's ItemView from the
 * radar and shows it again when it leaves.
 */
using UnityEngine;

namespace LevelObjects
{
	[RequireComponent(typeof(BoxCollider))]
	public class EnamyRadarHideZone : MonoBehaviour {
		// Use this for initialization
		void Start () {
			var collider = GetComponent<BoxCollider>();
			collider.isTrigger = true;
		}

        void OnTriggerEnter(Collider col)
        {
            var view = col.GetComponent<ItemView>();
            // Colliders without an ItemView are ignored.
            if (view == null) return;
            view.HideFromRadar(true);
        }

        void OnTriggerExit(Collider col)
        {
            var view = col.GetComponent<ItemView>();
            if (view == null) return;
            view.HideFromRadar(false);
        }
	}
}
