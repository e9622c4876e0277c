using UnityEngine;
using System.Collections;

namespace LevelObjects
{
	/// <summary>
	/// Выводит на экран радара точки местоположения врага. Мигает: видна 0.5 сек, скрыта 5 сек.
	/// </summary>
	public class EnamyRadarView : MonoBehaviour {
		// Use this for initialization
		void Start () 
		{
			StartCoroutine(AnimateView());
		}

		/// <summary>
		/// Each cycle lasts 5.5 s: the dot is visible for 0.5 s, then hidden for 5 s.
		/// </summary>
		IEnumerator AnimateView()
		{
			while(true) 
			{
				yield return new WaitForSeconds(0.5f);
				 // GetComponent is called on every toggle. A missing MeshRenderer throws here and
				 // ends the coroutine.
				 this.GetComponent<MeshRenderer>().enabled = false ;
				yield return new WaitForSeconds(5.0f);
				this.GetComponent<MeshRenderer>().enabled = true;
			}
		}
	}
}
