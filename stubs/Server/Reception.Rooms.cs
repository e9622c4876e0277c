// Stands in for the reception server's game servers and custom rooms. Each game server listed
// answers GET /ping.txt on its own loopback port, so the client's ping is a real round trip.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MMO.Common;
using MMO.Common.Operations;

namespace Server
{
    public class Room
    {
        public SGameRoomInfo info;
        public string password = string.Empty;
    }

    public partial class Reception
    {
        public const int ROOM_FEE = 10;

        /// <summary>host:port of each game server's ping listener, started once per process.</summary>
        static readonly Dictionary<string, string> s_pingAddresses = new Dictionary<string, string>();

        public List<string> servers = new List<string>();
        public List<Room> rooms = new List<Room>();

        static string PingAddress(string strServer)
        {
            lock (s_pingAddresses)
            {
                string strAddress;
                if (!s_pingAddresses.TryGetValue(strServer, out strAddress))
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    strAddress = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();

                    var http = new HttpListener();
                    http.Prefixes.Add("http://" + strAddress + "/");
                    http.Start();
                    new Thread(() => Serve(http)) { IsBackground = true }.Start();
                    s_pingAddresses[strServer] = strAddress;
                }
                return strAddress;
            }
        }

        static void Serve(HttpListener http)
        {
            while (true)
            {
                HttpListenerContext context = http.GetContext();
                bool bPing = context.Request.Url.AbsolutePath == "/ping.txt";
                context.Response.StatusCode = bPing ? 200 : 404;
                byte[] body = System.Text.Encoding.ASCII.GetBytes(bPing ? "pong" : "");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        (EOpRet, object) On(Account a, Cl2Rc_GetGameServersList.Request r)
        {
            return Ret(true, new Cl2Rc_GetGameServersList.Response { m_names = servers.ToArray(), m_addresses = servers.Select(PingAddress).ToArray() });
        }

        (EOpRet, object) On(Account a, Cl2Rc_GetOpenGameRooms.Request r)
        {
            return Ret(true, new Cl2Rc_GetOpenGameRooms.Response { m_rooms = rooms.Where(x => x.info.m_player < x.info.m_maxPlayer).Select(x => x.info).ToList() });
        }

        /// <summary>
        /// Costs ROOM_FEE money; the creator is the room's first player.
        /// </summary>
        (EOpRet, object) On(Account a, Cl2Rc_CreateCustomGame.Request r)
        {
            bool bOk = Pay(a, ROOM_FEE, 1);
            if (bOk)
            {
                var room = new Room { password = r.m_strPassword };
                room.info = new SGameRoomInfo
                {
                    m_guid = Guid.NewGuid().ToString("N"), m_name = a.name, m_map = r.m_strMap, m_region = r.m_strRegion,
                    m_player = 1, m_maxPlayer = r.m_iMaxPlayers, m_isPrivate = room.password != string.Empty,
                };
                rooms.Add(room);
            }
            return Ret(bOk, State(a, new Cl2Rc_CreateCustomGame.Response()));
        }

        /// <summary>
        /// Joins while there is room, with the password for a private room.
        /// </summary>
        (EOpRet, object) On(Account a, Cl2Rc_JoinToCustomGame.Request r)
        {
            Room room = rooms.Find(x => x.info.m_guid == r.m_strGuid);
            bool bOk = room != null && room.password == r.m_strPassword && room.info.m_player < room.info.m_maxPlayer;
            if (bOk)
            {
                room.info.m_player++;
            }
            return Ret(bOk, new Cl2Rc_JoinToCustomGame.Response());
        }
    }
}
