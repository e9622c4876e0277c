using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using MMO.Client.Unity.Reseption;

namespace UI
{
    /// <summary>
    /// The way into a match; FromCustomGame marks one entered from the custom games list.
    /// </summary>
    public class Lobby : MonoBehaviour
    {
        public bool FromCustomGame { get; set; }

        /// <summary>
        /// Pings every game server at once, stores each result in its ping, then calls onDone.
        /// </summary>
        public static IEnumerator CollectServersPing(MonoBehaviour owner, Action onDone)
        {
            var pings = new List<WWWPing>();
            foreach (GameServerInfo info in Rc.Instance.GameServers)
            {
                var ping = new WWWPing { UserData = info };
                pings.Add(ping);
                owner.StartCoroutine(ping.StartPing(info.address));
            }

            while (pings.Exists(ping => !ping.IsDone))
            {
                yield return null;
            }

            foreach (WWWPing ping in pings)
            {
                ((GameServerInfo)ping.UserData).ping = ping.Ping;
            }
            onDone();
        }
    }
}
