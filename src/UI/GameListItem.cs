/*
 * One row in the custom game list. Init stores the game ID, the owning dialog and whether the game
 * needs a password. Pressing Join sends a join request, asking the owner for a password first for
 * locked games and showing the owner's list locker otherwise.
 */
using System.Collections;
using System.Collections.Generic;

using MMO.Client.Unity.Operations;

using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class GameListItem : MonoBehaviour
    {
        public UnityEngine.UI.Image m_lockIcon;
        public Text m_gameName;
        public Text m_mapName;
        public Text m_playersCount;
        public Text m_ping;

        string m_gameId;
        Lobby m_lobby;
        bool m_locked = false;
        CustomGameDlg m_owner;

        public void Init(string gameId, CustomGameDlg owner, bool lockedGame)
        {
            m_gameId = gameId;

            m_locked = lockedGame;

            m_owner = owner;
        }

        public void OnPressJoin()
        {
            // A temporary Lobby object flagged as coming from a custom game is created on the
            // first press only; later presses reuse it.
            if (m_lobby == null)
            {
                var obj = new GameObject("TMP_Lobby");
                m_lobby = obj.AddComponent<Lobby>();
                m_lobby.FromCustomGame = true;
            }

            if (m_locked)
            {
                m_owner.ShowPasswordDlg((string passw) =>
                {
                    StartCoroutine(SendRequest(passw));
                });
            }
            else
            {
                m_owner.m_gameListLocker.gameObject.SetActive(true);
                StartCoroutine(SendRequest());
            }

        }

        /// <summary>
        /// Waits two frames before sending; unlocked games use the empty default password.
        /// </summary>
        IEnumerator SendRequest(string password = "")
        {
            yield return null;
            yield return null;

            Cl2Rc_JoinToCustomGame.SendRequest(
                Reseption.RcClient.Instance.Rc,
                m_gameId,password,
                Responce_Cl2Rc_JoinToCustomGame);
        }

        private void Responce_Cl2Rc_JoinToCustomGame(MMO.Common.IOperationHandler handler, MMO.Common.EOpRet retCode)
        {
            // Only a non-Ok return code is handled here, by notifying the owner.
            if (retCode != MMO.Common.EOpRet.Ok)
                m_owner.OnJoinGameFauled();
        }
    }
}
