// Stands in for the game's match server: one Domination match on the server stand-in that every
// account entering the world joins. It runs on the engine's clock (one rule step a second), keeps
// the rules' properties moving by a plain rule, answers Cl2Sv_DropWeapon and, when a team reaches
// the max score, credits each player and sends his PlayerGameResult.
using System.Collections.Generic;
using Core.Weapon;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using MMO.Common.World.Rules;
using UnityEngine;

namespace Server
{
    public class Match
    {
        public const int MaxScore = 100;
        const int DefaultPistol = 14;

        public class Fighter
        {
            public NetPeer m_peer;
            public Account m_account;
            public int m_iTeam;
            public List<WeaponInfo> m_weapons = new List<WeaponInfo>();
        }

        public readonly List<Fighter> Fighters = new List<Fighter>();
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
        int m_iNextId = 1;
        MatchClock m_clock;

        public Match()
        {
            Restart();
        }

        void Restart()
        {
            Properties[Domination.ScoreTeam1] = 0;
            Properties[Domination.ScoreTeam2] = 0;
            Properties[Domination.MaxScore] = MaxScore;
            Properties[Domination.ZoneCenterX] = 50f;
            Properties[Domination.ZoneCenterY] = 50f;
            Properties[Domination.ZoneRadius] = 80f;
            Properties[Domination.ZoneTargetCenterX] = 40f;
            Properties[Domination.ZoneTargetCenterY] = 60f;
            Properties[Domination.ZoneTargetRadius] = 40f;
        }

        /// <summary>
        /// The match's requests; false for any other.
        /// </summary>
        public bool OnRequest(NetPeer peer, object request, out EOpRet ret, out object response)
        {
            ret = EOpRet.ET_Error;
            response = null;
            if (request is Cl2Sv_EnterToWorld.Request)
            {
                Cl2Sv_EnterToWorld.Request enter = (Cl2Sv_EnterToWorld.Request)request;
                Account account = Accounts.Find(enter.m_iAccountId, enter.m_strToken);
                if (account != null)
                {
                    response = Enter(peer, account);
                    ret = EOpRet.Ok;
                }
                return true;
            }
            if (request is Cl2Sv_DropWeaponMsg.Request)
            {
                Cl2Sv_DropWeaponMsg.Request drop = (Cl2Sv_DropWeaponMsg.Request)request;
                Fighter fighter = Fighters.Find(f => f.m_peer == peer);
                WeaponInfo weapon = fighter == null ? null : fighter.m_weapons.Find(w => w.m_iWeaponId == drop.m_iWeaponId && w.m_iSlot == drop.m_iSlot);
                if (weapon != null)
                {
                    fighter.m_weapons.Remove(weapon);
                    peer.Push(new Sv2Cl_WeaponRemoved { m_iInstanceId = weapon.m_iInstanceId });
                    response = new Cl2Sv_DropWeaponMsg.Response();
                    ret = EOpRet.Ok;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Spawns the account on the smaller team with the weapons it owns and the default pistol.
        /// </summary>
        Cl2Sv_EnterToWorld.Response Enter(NetPeer peer, Account account)
        {
            Fighters.RemoveAll(f => f.m_peer == peer);
            Fighter fighter = new Fighter { m_peer = peer, m_account = account, m_iTeam = Fighters.Count % 2 + 1 };
            AddWeapon(fighter, DefaultPistol, 1);
            foreach (StaticData.item item in account.Items)
            {
                if (!item.weapon_id.IsNull && item.weapon_id != DefaultPistol && StaticDb.Instance.weapon.ContainsKey(item.weapon_id))
                    AddWeapon(fighter, item.weapon_id, item.count.IsNull ? 1 : (int)item.count);
            }
            Fighters.Add(fighter);
            if (m_clock == null)
            {
                m_clock = new GameObject("MatchServer").AddComponent<MatchClock>();
                m_clock.m_match = this;
                Object.DontDestroyOnLoad(m_clock.gameObject);
            }
            return new Cl2Sv_EnterToWorld.Response
            {
                m_iItemId = m_iNextId++, m_iTeam = fighter.m_iTeam, m_x = 10 + 5 * Fighters.Count, m_z = 10,
                m_weapons = fighter.m_weapons, m_properties = new Dictionary<string, object>(Properties),
            };
        }

        /// <summary>
        /// A gun gets its magazine and three more in storage; an item or grenade one a piece it owns.
        /// </summary>
        void AddWeapon(Fighter fighter, int iWeaponId, int iCount)
        {
            int iBullets = StaticDb.Instance.weapon[iWeaponId].bullets_count;
            ESlotType eSlot = ESlotType.PRIMARY;
            foreach (ESlotType slot in System.Enum.GetValues(typeof(ESlotType)))
            {
                if ((int)WeaponSlot.GetWeaponSlotType(slot) == StaticDb.Instance.weapon[iWeaponId].weapon_slot_type_id)
                    eSlot = slot;
            }
            bool bSpent = eSlot == ESlotType.ITEM || eSlot == ESlotType.GRENADE;
            fighter.m_weapons.Add(new WeaponInfo
            {
                m_iInstanceId = m_iNextId++, m_iWeaponId = iWeaponId, m_iSlot = (int)eSlot,
                m_iBullets = iBullets, m_iStorage = bSpent ? iCount - 1 : 3 * iBullets,
            });
        }

        void Set(string strName, object value)
        {
            Properties[strName] = value;
            foreach (Fighter fighter in Fighters)
                fighter.m_peer.Push(new Sv2Cl_RulesPropertyChanged { m_strName = strName, m_value = value });
        }

        /// <summary>
        /// One rule step: team 1 scores 2, team 2 scores 1, the zone closes a tenth of the way to its
        /// target and gets a new target half its size once it is there.
        /// </summary>
        public void Step()
        {
            if (Fighters.Count == 0)
                return;
            int iScore1 = (int)Properties[Domination.ScoreTeam1] + 2;
            int iScore2 = (int)Properties[Domination.ScoreTeam2] + 1;
            Set(Domination.ScoreTeam1, iScore1);
            Set(Domination.ScoreTeam2, iScore2);
            Close(Domination.ZoneCenterX, Domination.ZoneTargetCenterX);
            Close(Domination.ZoneCenterY, Domination.ZoneTargetCenterY);
            float fRadius = Close(Domination.ZoneRadius, Domination.ZoneTargetRadius);
            if (fRadius - (float)Properties[Domination.ZoneTargetRadius] < 1)
                Set(Domination.ZoneTargetRadius, fRadius / 2);
            if (iScore1 >= MaxScore || iScore2 >= MaxScore)
                End(iScore1 >= MaxScore ? 1 : 2);
        }

        float Close(string strName, string strTarget)
        {
            float fValue = (float)Properties[strName];
            fValue += ((float)Properties[strTarget] - fValue) * 0.1f;
            Set(strName, fValue);
            return fValue;
        }

        /// <summary>
        /// The winners take place 1, the others 2; a player's kills are one per ten points of his
        /// team. The rewards are credited to the account before the result is sent.
        /// </summary>
        void End(int iWinner)
        {
            foreach (Fighter fighter in Fighters)
            {
                int iPlace = fighter.m_iTeam == iWinner ? 1 : 2;
                PlayerGameResult result = new PlayerGameResult();
                result.m_place = iPlace;
                result.m_kills = (int)Properties[fighter.m_iTeam == 1 ? Domination.ScoreTeam1 : Domination.ScoreTeam2] / 10;
                result.m_addXp = 10 * result.m_kills + (iPlace == 1 ? 100 : 20);
                result.m_addGolds = iPlace == 1 ? 3 : 1;
                result.m_addMoney = 50 * result.m_kills / iPlace;
                fighter.m_account.Xp += result.m_addXp;
                fighter.m_account.Golds += result.m_addGolds;
                fighter.m_account.Money += result.m_addMoney;
                fighter.m_peer.Push(result);
            }
            Fighters.Clear();
            Restart();
        }
    }

    /// <summary>
    /// Drives the match one rule step a second of game time.
    /// </summary>
    public class MatchClock : MonoBehaviour
    {
        public Match m_match;
        float m_fNextStep;

        void Start()
        {
            m_fNextStep = Time.time + 1;
        }

        void Update()
        {
            if (Time.time < m_fNextStep)
                return;
            m_fNextStep = Time.time + 1;
            m_match.Step();
        }
    }
}
