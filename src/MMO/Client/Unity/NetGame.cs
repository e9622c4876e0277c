using System.Collections.Generic;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using UnityEngine;

namespace MMO.Client.Unity
{
    /// <summary>
    /// The match server connection: entering the world, the rules' properties, the player's
    /// result. Core.Game.Init makes it; the map's rules service it every frame.
    /// </summary>
    public class NetGame : NetPeer
    {
        public static NetGame Instance { get; private set; }

        public NetGame()
        {
            Instance = this;
            Scene = new NetScene();
        }

        /// <summary>
        /// The local player's world object; null until the world is entered.
        /// </summary>
        public Item Avatar { get; private set; }
        public NetScene Scene { get; private set; }

        public void EnterToWorld(int iAccountId, string strToken)
        {
            Cl2Sv_EnterToWorld.Request request = new Cl2Sv_EnterToWorld.Request();
            request.m_iAccountId = iAccountId;
            request.m_strToken = strToken;
            Send(request, (ret, response) =>
            {
                if (ret != EOpRet.Ok)
                {
                    Debug.Log("NetGame: enter to world refused");
                    return;
                }
                Cl2Sv_EnterToWorld.Response data = (Cl2Sv_EnterToWorld.Response)response;
                Avatar = new Item { Team = data.m_iTeam };
                // All the properties are in before the first change is told.
                foreach (KeyValuePair<string, object> property in data.m_properties)
                    Scene.RulesImpl.SetProperty(property.Key, property.Value);
                foreach (KeyValuePair<string, object> property in data.m_properties)
                    Core.Game.Instance.OnRulesPropertyChanged(property.Key, property.Value);
                Core.Game.Instance.OnEnterToWorld(Avatar, data);
            });
        }

        void OnRulesPropertyChanged(string strName, object value)
        {
            Scene.RulesImpl.SetProperty(strName, value);
            Core.Game.Instance.OnRulesPropertyChanged(strName, value);
        }

        protected override void OnPush(object message)
        {
            if (message is Sv2Cl_RulesPropertyChanged)
            {
                Sv2Cl_RulesPropertyChanged changed = (Sv2Cl_RulesPropertyChanged)message;
                OnRulesPropertyChanged(changed.m_strName, changed.m_value);
            }
            else if (message is Sv2Cl_WeaponRemoved && Core.Game.Instance.Rules != null)
            {
                Core.Game.Instance.Rules.LocalPlayer.RemoveWeapon(((Sv2Cl_WeaponRemoved)message).m_iInstanceId);
            }
            else if (message is PlayerGameResult)
            {
                Core.Game.Instance.OnGameResult((PlayerGameResult)message);
            }
        }
    }

    /// <summary>
    /// The match's world as the client mirrors it.
    /// </summary>
    public class NetScene
    {
        public RulesImpl RulesImpl { get; private set; }

        public NetScene()
        {
            RulesImpl = new RulesImpl();
        }
    }

    /// <summary>
    /// The rules' properties, by name, as last received; null for one not received.
    /// </summary>
    public class RulesImpl
    {
        Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public object GetProperty(string strName)
        {
            object value;
            m_properties.TryGetValue(strName, out value);
            return value;
        }

        public void SetProperty(string strName, object value)
        {
            m_properties[strName] = value;
        }
    }
}
