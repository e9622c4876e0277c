// Stands in for the game's reception server: accounts and their sessions, in this process, seeded
// from Server.json beside it. Each area's operations are in their own file (Reception.*.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using StaticData;

namespace Server
{
    public class Account
    {
        public int id;
        public string name;
        public int money, golds, xp;
        public bool vip;
        /// <summary>Seeded players who count as online without a session.</summary>
        public bool online;
        public int clan = -1;
        public double age_hours;
        public DateTime last_online;
        public List<item> items = new List<item>();
        public List<string> friends = new List<string>();
        public List<string> messages = new List<string>();
        public List<Rc2Cl_QuestionTask> questions = new List<Rc2Cl_QuestionTask>();
        public Dictionary<string, bool> answers = new Dictionary<string, bool>();
        public List<int> bought_bundles = new List<int>();
        public SalesInfo sales = new SalesInfo();
        [JsonIgnore] public DateTime created;
        [JsonIgnore] public NetPeer peer;
        [JsonIgnore] public string token;

        public bool Connected
        {
            get { return peer != null && peer.IsConnected && peer.Session == this; }
        }
    }

    public partial class Reception : IPeerListener
    {
        public static Reception Instance { get; private set; }

        public List<Account> accounts = new List<Account>();

        /// <summary>
        /// A fresh server from the seed file, listening at the address the game settings name.
        /// </summary>
        public static Reception Start()
        {
            string seed = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Server.json"));
            Instance = JsonSerializer.Deserialize<Reception>(seed, new JsonSerializerOptions { IncludeFields = true });
            foreach (Account a in Instance.accounts)
            {
                a.created = DateTime.Now.AddHours(-a.age_hours);
            }
            NetPeer.Listen(new Core.GameSettings().ServerAddress, Instance);
            return Instance;
        }

        public Account Find(string strName)
        {
            return accounts.Find(a => a.name == strName);
        }

        public Account Find(int iId)
        {
            return accounts.Find(a => a.id == iId);
        }

        /// <summary>
        /// Answers with the On method whose second parameter is the request's type.
        /// </summary>
        public EOpRet OnRequest(NetPeer peer, object request, out object response)
        {
            if (request is Cl2Rc_Login.Request)
            {
                peer.Session = Login(peer, ((Cl2Rc_Login.Request)request).m_strName);
            }
            if (request is Cl2Sv_EnterToWorld.Request)
            {
                peer.Session = JoinMatch(peer, (Cl2Sv_EnterToWorld.Request)request);
            }
            MethodInfo on = GetType().GetMethod("On", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Account), request.GetType() }, null);
            var answer = ((EOpRet, object))on.Invoke(this, new[] { peer.Session, request });
            response = answer.Item2;
            return answer.Item1;
        }

        static (EOpRet, object) Ret(bool bOk, object response)
        {
            return (bOk ? EOpRet.Ok : EOpRet.ET_Error, response);
        }

        static T State<T>(Account a, T response) where T : AccountState
        {
            response.m_iMoney = a.money;
            response.m_iGolds = a.golds;
            response.m_items = new List<item>(a.items);
            return response;
        }

        /// <summary>
        /// An unknown name opens a new account with the starting vehicle and pistol.
        /// </summary>
        Account Login(NetPeer peer, string strName)
        {
            Account a = Find(strName);
            if (a == null)
            {
                a = new Account { id = accounts.Max(x => x.id) + 1, name = strName, money = 20, golds = 1000, created = DateTime.Now };
                a.items.Add(new item { vehicle_id = 0, count = 1 });
                a.items.Add(new item { weapon_id = DEFAULT_PISTOL, count = 1 });
                accounts.Add(a);
            }
            a.peer = peer;
            a.token = Guid.NewGuid().ToString("N");
            a.last_online = DateTime.UtcNow;
            if (a.questions.Count > 0)
            {
                peer.Push(a.questions[0]);
            }
            return a;
        }

        (EOpRet, object) On(Account a, Cl2Rc_Login.Request r)
        {
            return Ret(true, State(a, new Cl2Rc_Login.Response
            {
                m_iAccountId = a.id,
                m_strName = a.name,
                m_iXp = a.xp,
                m_bVip = a.vip,
                m_strToken = a.token,
                m_iAccountAgeSeconds = (int)(DateTime.Now - a.created).TotalSeconds,
                m_iClanId = a.clan,
                m_sales = a.sales,
                m_friends = a.friends.Select(n => new FriendInfo { online = Find(n) != null && (Find(n).online || Find(n).Connected) }).ToList(),
                m_unreadMessages = new List<string>(a.messages),
                m_group = group != null && group.members.Contains(a.id) ? GroupState() : null,
            }));
        }

        /// <summary>
        /// Letters, digits and the extra characters given, within the length limits.
        /// </summary>
        static bool Valid(string str, int iMin, int iMax, string strExtra)
        {
            return str != null && str.Length >= iMin && str.Length <= iMax && str.All(c => char.IsLetterOrDigit(c) || strExtra.IndexOf(c) >= 0);
        }

        (EOpRet, object) On(Account a, Cl2Rc_TryChangeName.Request r)
        {
            int iError = !Valid(r.m_strName, 1, 12, "_") ? 1 : accounts.Exists(x => x != a && x.name == r.m_strName) ? 2 : 0;
            if (iError == 0)
            {
                a.name = r.m_strName;
            }
            return Ret(true, new Cl2Rc_TryChangeName.Response { m_iErrorCode = iError });
        }
    }
}
