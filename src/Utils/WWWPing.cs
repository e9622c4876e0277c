/*
 * Coroutine that times an HTTP request for ping.txt on a given host. The caller runs StartPing,
 * polls IsDone, then reads Ping in milliseconds; Ping stays 9999 after a timeout or error.
 */
using UnityEngine;
using System.Collections;

namespace Utils {
	public class WWWPing {
		public WWWPing(){}
		public bool IsDone { get; set; }
		public int Ping { get; set; }
		public object UserData { get; set; }
		public IEnumerator StartPing( string adress , float maxTime = 2.0f ) {
			IsDone = false;
			Ping = 9999;

			float startTime = Time.time;
			// The random query value makes each URL different, so a cached response is not reused.
			WWW www = new WWW("http://" + adress + "/ping.txt?" + UnityEngine.Random.Range(0,1000000));
			while( !www.isDone ) {
				yield return null;
				var timeAlready = Time.time - startTime;
				// The time limit is checked only after a frame has passed, so a request may run a
				// little past maxTime.
				if( timeAlready > maxTime ) {
					break;
				}
			}

			if( www.isDone && www.error == null ) {
				// Seconds to milliseconds: 0.123 s gives 123. Accuracy is limited to frame time,
				// since Time.time is read once per frame.
				Ping = (int)((Time.time - startTime ) * 1000);
			}
			www.Dispose();
			IsDone = true;
		}
	}
}
