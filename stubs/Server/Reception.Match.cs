// Stands in for the game's match server: one Domination match on the server stand-in that every
// account entering the world (on its match connection, with its reception token) joins. It runs
// on the engine's clock (one rule step a second), keeps the rules' properties moving by a plain
// rule, answers Cl2Sv_DropWeapon and, when a team reaches the max score, credits each player and
// sends his PlayerGameResult.
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Core.Weapon;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using MMO.Common.World.Rules;
using StaticData;
using UnityEngine;

namespace Server
{
    public partial class Reception
    {
        public const int MATCH_MAX_SCORE = 100;
        const int DEFAULT_PISTOL = 14;

        public class Fighter
        {
            public NetPeer peer;
            public Account account;
            public int team;
            public List<WeaponInfo> weapons = new List<WeaponInfo>();
            public Cl2Sv_EnterToWorld.Response spawn;
        }

        [JsonIgnore] public List<Fighter> fighters = new List<Fighter>();
        /// <summary>The rules' properties, by MMO.Common.World.Rules.Domination names.</summary>
        [JsonIgnore] public Dictionary<string, object> rules = new Dictionary<string, object>();
        int m_iNextInstanceId = 1;
        MatchClock m_clock;

        void RestartMatch()
        {
            rules[Domination.ScoreTeam1] = 0;
            rules[Domination.ScoreTeam2] = 0;
            rules[Domination.MaxScore] = MATCH_MAX_SCORE;
            rules[Domination.ZoneCenterX] = 50f;
            rules[Domination.ZoneCenterY] = 50f;
            rules[Domination.ZoneRadius] = 80f;
            rules[Domination.ZoneTargetCenterX] = 40f;
            rules[Domination.ZoneTargetCenterY] = 60f;
            rules[Domination.ZoneTargetRadius] = 40f;
        }

        /// <summary>
        /// The account the token logged in, spawned on the smaller team with the weapons it owns and
        /// the default pistol; null for a wrong token.
        /// </summary>
        Account JoinMatch(NetPeer peer, Cl2Sv_EnterToWorld.Request r)
        {
            Account a = Find(r.m_iAccountId);
            if (a == null || a.token != r.m_strToken)
            {
                return null;
            }
            if (rules.Count == 0)
            {
                RestartMatch();
            }
            fighters.RemoveAll(f => f.account == a);
            Fighter fighter = new Fighter { peer = peer, account = a, team = fighters.Count % 2 + 1 };
            AddWeapon(fighter, DEFAULT_PISTOL, 1);
            foreach (item row in a.items)
            {
                if (!row.weapon_id.IsNull && row.weapon_id != DEFAULT_PISTOL && StaticDb.Instance.weapon.ContainsKey(row.weapon_id))
                {
                    AddWeapon(fighter, row.weapon_id, row.count);
                }
            }
            fighters.Add(fighter);
            fighter.spawn = new Cl2Sv_EnterToWorld.Response
            {
                m_iTeam = fighter.team, m_x = 10 + 5 * fighters.Count, m_z = 10,
                m_weapons = new List<WeaponInfo>(fighter.weapons), m_properties = new Dictionary<string, object>(rules),
            };
            if (m_clock == null)
            {
                m_clock = new GameObject("MatchServer").AddComponent<MatchClock>();
                m_clock.m_reception = this;
                Object.DontDestroyOnLoad(m_clock.gameObject);
            }
            return a;
        }

        (EOpRet, object) On(Account a, Cl2Sv_EnterToWorld.Request r)
        {
            Fighter fighter = a == null ? null : fighters.Find(f => f.account == a);
            return Ret(fighter != null, fighter == null ? null : fighter.spawn);
        }

        /// <summary>
        /// Any weapon but the default pistol, which every player keeps in hand.
        /// </summary>
        (EOpRet, object) On(Account a, Cl2Sv_DropWeaponMsg.Request r)
        {
            Fighter fighter = fighters.Find(f => f.account == a);
            WeaponInfo weapon = fighter == null || r.m_iWeaponId == DEFAULT_PISTOL ? null : fighter.weapons.Find(w => w.m_iWeaponId == r.m_iWeaponId && w.m_iSlot == r.m_iSlot);
            if (weapon != null)
            {
                fighter.weapons.Remove(weapon);
                fighter.peer.Push(new Sv2Cl_WeaponRemoved { m_iInstanceId = weapon.m_iInstanceId });
            }
            return Ret(weapon != null, new Cl2Sv_DropWeaponMsg.Response());
        }

        /// <summary>
        /// A gun gets its magazine and three more in storage; an item or grenade one a piece owned.
        /// </summary>
        void AddWeapon(Fighter fighter, int iWeaponId, int iCount)
        {
            weapon row = StaticDb.Instance.weapon[iWeaponId];
            ESlotType eSlot = ESlotType.PRIMARY;
            foreach (ESlotType slot in System.Enum.GetValues(typeof(ESlotType)))
            {
                if ((int)WeaponSlot.GetWeaponSlotType(slot) == row.weapon_slot_type_id)
                {
                    eSlot = slot;
                }
            }
            bool bSpent = eSlot == ESlotType.ITEM || eSlot == ESlotType.GRENADE;
            fighter.weapons.Add(new WeaponInfo
            {
                m_iInstanceId = m_iNextInstanceId++, m_iWeaponId = iWeaponId, m_iSlot = (int)eSlot,
                m_iBullets = row.bullets_count, m_iStorage = bSpent ? iCount - 1 : 3 * row.bullets_count,
            });
        }

        void SetRule(string strName, object value)
        {
            rules[strName] = value;
            foreach (Fighter fighter in fighters)
            {
                fighter.peer.Push(new Sv2Cl_RulesPropertyChanged { m_strName = strName, m_value = value });
            }
        }

        /// <summary>
        /// One rule step: team 1 scores 2, team 2 scores 1, the zone closes a tenth of the way to its
        /// target and gets a new target half its size once it is there.
        /// </summary>
        public void MatchStep()
        {
            if (fighters.Count == 0)
            {
                return;
            }
            int iScore1 = (int)rules[Domination.ScoreTeam1] + 2;
            int iScore2 = (int)rules[Domination.ScoreTeam2] + 1;
            SetRule(Domination.ScoreTeam1, iScore1);
            SetRule(Domination.ScoreTeam2, iScore2);
            CloseZone(Domination.ZoneCenterX, Domination.ZoneTargetCenterX);
            CloseZone(Domination.ZoneCenterY, Domination.ZoneTargetCenterY);
            float fRadius = CloseZone(Domination.ZoneRadius, Domination.ZoneTargetRadius);
            if (fRadius - (float)rules[Domination.ZoneTargetRadius] < 1)
            {
                SetRule(Domination.ZoneTargetRadius, fRadius / 2);
            }
            if (iScore1 >= MATCH_MAX_SCORE || iScore2 >= MATCH_MAX_SCORE)
            {
                EndMatch(iScore1 >= MATCH_MAX_SCORE ? 1 : 2);
            }
        }

        float CloseZone(string strName, string strTarget)
        {
            float fValue = (float)rules[strName];
            fValue += ((float)rules[strTarget] - fValue) * 0.1f;
            SetRule(strName, fValue);
            return fValue;
        }

        /// <summary>
        /// The winners take place 1, the others 2; a player's kills are one per ten points of his
        /// team. The rewards are credited to the account before the result is sent.
        /// </summary>
        void EndMatch(int iWinner)
        {
            foreach (Fighter fighter in fighters)
            {
                PlayerGameResult result = new PlayerGameResult();
                result.m_place = fighter.team == iWinner ? 1 : 2;
                result.m_kills = (int)rules[fighter.team == 1 ? Domination.ScoreTeam1 : Domination.ScoreTeam2] / 10;
                result.m_addXp = 10 * result.m_kills + (result.m_place == 1 ? 100 : 20);
                result.m_addGolds = result.m_place == 1 ? 3 : 1;
                result.m_addMoney = 50 * result.m_kills / result.m_place;
                fighter.account.xp += result.m_addXp;
                fighter.account.golds += result.m_addGolds;
                fighter.account.money += result.m_addMoney;
                fighter.peer.Push(result);
            }
            fighters.Clear();
            RestartMatch();
        }
    }

    /// <summary>
    /// Drives the match one rule step a second of game time.
    /// </summary>
    public class MatchClock : MonoBehaviour
    {
        public Reception m_reception;
        float m_fNextStep;

        void Start()
        {
            m_fNextStep = Time.time + 1;
        }

        void Update()
        {
            if (Time.time < m_fNextStep)
            {
                return;
            }
            m_fNextStep = Time.time + 1;
            m_reception.MatchStep();
        }
    }
}
