/*
 * Lists open custom game rooms and creates new ones. Opening the dialog requests the game server
 * list; the answer fills the region dropdown and starts Lobby.CollectServersPing with
 * RefrashGamesList as its callback. RefrashGamesList requests the open rooms, and
 * Responce_RefrashServersList rebuilds the rows with a ping for each room's region.
 * m_gameListLocker covers the list while a request is pending. The create page uses a temporary
 * Lobby object that OnPressCreateNewGame makes and OnPressExit or OnPressBack2GameList destroys;
 * creating a room charges 10 Money and sends the form's settings.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Reseption;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;


namespace UI
{
	public class CustomGameDlg : MonoBehaviour 
	{
		public Transform m_selectGamePage;
		public Transform m_createGamePage;

		public Color m_gameListItemColor1;
		public Color m_gameListItemColor2;
		public GameListItem m_gameListItemPref;
		public RectTransform m_gameList;
		public Transform m_gameListLocker;

		public Dropdown m_cgMap;
		public Dropdown m_cgMaxPlayers;
		public Dropdown m_cgRegion;
		public Toggle m_cgIsPrivateGame;
		public InputField m_cgPassword;

		public Transform m_dlgLocker;

		public Transform m_enterPasswordDlg;
		public InputField m_password;

		private Lobby m_lobby = null;
		/// <summary>
		/// Set by ShowPasswordDlg and called with the typed text when OK is pressed.
		/// </summary>
		private Action<string> m_onPasswordOk = null;

		void OnEnable()
		{
			m_enterPasswordDlg.gameObject.SetActive( false );
			m_gameListLocker.gameObject.SetActive( true );

			MMO.Client.Unity.Operations.Cl2Rc_GetGameServersList.SendRequest( RcClient.Instance.Rc, Responce_GetGameServersList );
		}

        // Password dlg ---------------------------------------------------------

		public void OnPressCancelPasswordDlg()
		{
			m_enterPasswordDlg.gameObject.SetActive( false );
		}

		public void OnPressOkPasswordDlg()
		{
			m_enterPasswordDlg.gameObject.SetActive( false );
			m_onPasswordOk( m_password.text );
		}
        // ----------------------------------------------------------------------

		public void RefrashGamesList()
		{
			m_gameListLocker.gameObject.SetActive( true );

			MMO.Client.Unity.Operations.Cl2Rc_GetOpenGameRooms.SendRequest( RcClient.Instance.Rc, Responce_RefrashServersList );
		}

		public void ShowPasswordDlg( Action<string> onOk )
		{
			m_onPasswordOk = onOk;

			m_enterPasswordDlg.gameObject.SetActive( true );
			// The list locker goes up with the password dialog; OnJoinGameFauled lowers it again.
			m_gameListLocker.gameObject.SetActive( true );
		}

		public void OnJoinGameFauled()
		{
			m_gameListLocker.gameObject.SetActive( false );
		}

        //---------------------------------------------------------
        
        private void Responce_RefrashServersList(IOperationHandler handler, EOpRet ret)
		{
			// Unity defers Destroy to the end of the frame, so childCount and the indexes stay
			// stable while this loop walks them. Old rows are cleared even when the request
			// failed.
			for ( int i = 0; i < m_gameList.childCount; ++i )
			{
				Destroy( m_gameList.GetChild(i).gameObject );
			}

			if ( ret != EOpRet.Ok )
            {
                return;
            }

			var response = handler.GetResponse();
			MMO.Common.Operations.Cl2Rc_GetOpenGameRooms.Response op = response as MMO.Common.Operations.Cl2Rc_GetOpenGameRooms.Response;

			foreach ( SGameRoomInfo info in op.m_rooms )
			{
				GameListItem tmpItem = Instantiate( m_gameListItemPref );
				tmpItem.m_lockIcon.gameObject.SetActive( info.m_isPrivate );
				tmpItem.m_gameName.text   = info.m_name;
				tmpItem.m_mapName.text    = info.m_map;
				tmpItem.m_ping.text       = GetServerPing(info.m_region).ToString();
				tmpItem.m_playersCount.text = info.m_player.ToString() + "/" + info.m_maxPlayer.ToString();

                tmpItem.transform.SetSiblingIndex(GetServerPing(info.m_region));
				tmpItem.transform.SetParent( m_gameList, false );

				tmpItem.Init( info.m_guid, this, info.m_isPrivate );
			}

			m_gameListLocker.gameObject.SetActive( false );
		}

		private int GetServerPing(string serverName)
		{
			foreach( var info in RcClient.Instance.Rc.GameServers )
			{
                if (info.name == serverName) return info.ping;
			}
			// A region name not found in GameServers yields 999 as its ping.
			return 999;
		}

		private void Responce_GetGameServersList( IOperationHandler handler, EOpRet ret )
		{
			if ( ret != EOpRet.Ok )
				return;

			// The options are rebuilt from scratch each time, so the region list follows the
			// latest server list in its order.
			m_cgRegion.ClearOptions();
			List<string> options = new List<string>();
			foreach( MMO.Client.Unity.Reseption.GameServerInfo si in RcClient.Instance.Rc.GameServers )
			{
				options.Add(si.name);
			}
			m_cgRegion.AddOptions( options );

			StartCoroutine( Lobby.CollectServersPing(this, RefrashGamesList) );
		}
		
		//---------------------------------------------------------
		
		public void OnPressRefrashList()
		{
			m_gameListLocker.gameObject.SetActive( true );
			
			for ( int i = 0; i < m_gameList.childCount; ++i )
			{
				Destroy( m_gameList.GetChild(i).gameObject );
			}

			MMO.Client.Unity.Operations.Cl2Rc_GetGameServersList.SendRequest( RcClient.Instance.Rc, Responce_GetGameServersList );
		}
		
		//---------------------------------------------------------
		
		public void OnPressCreateNewGame()
		{
			// The lobby lives on its own GameObject named TMP_Lobby and is flagged as coming from
			// the custom game screen. Both ways out of the create page destroy that object and
			// clear m_lobby.
			GameObject go = new GameObject( "TMP_Lobby" );
			m_lobby = go.AddComponent<Lobby>();
			m_lobby.FromCustomGame = true;
			
			m_selectGamePage.gameObject.SetActive( false );
			m_createGamePage.gameObject.SetActive( true );
		}
		
		//---------------------------------------------------------
		
		public void OnPressExit()
		{
			if ( m_lobby != null )
				Destroy( m_lobby.gameObject );
			m_lobby = null;

			this.gameObject.SetActive( false );
		}
		
		//---------------------------------------------------------
		
		public void OnPressBack2GameList()
		{
			if ( m_lobby != null )
				Destroy( m_lobby.gameObject );
			m_lobby = null;

			m_selectGamePage.gameObject.SetActive( true );
			m_createGamePage.gameObject.SetActive( false );
		}
		
		//---------------------------------------------------------
		
		public void OnPressCreateGame()
		{
			// With fewer than 10 Money nothing happens. Otherwise 10 is deducted locally before
			// the request is sent, and the dialog is locked.
			if ( 10 > RcClient.Instance.Rc.Money )
				return;

			RcClient.Instance.Rc.Money -= 10;
			m_dlgLocker.gameObject.SetActive( true );

			int maxPlayers = 10;
			int.TryParse( m_cgMaxPlayers.options[m_cgMaxPlayers.value].text, out maxPlayers );

			// Sends the mech selected in local storage, the parsed player count, the region, the
			// map, and the password only when the private toggle is on (an empty string
			// otherwise).
			MMO.Client.Unity.Operations.Cl2Rc_CreateCustomGame.SendRequest(
				RcClient.Instance.Rc, 
				Core.LocalStorage.Instance.m_selectedMech,
				maxPlayers,
				m_cgRegion.options[m_cgRegion.value].text, 
				m_cgIsPrivateGame.isOn ? m_cgPassword.text : string.Empty,
				m_cgMap.options[m_cgMap.value].text,
				Responce_Cl2Rc_CreateCustomGame );
		}
		
		private void Responce_Cl2Rc_CreateCustomGame( IOperationHandler handler, EOpRet opRet )
		{
			// The locker is lowered only on a failed result; on success the dialog stays locked
			// here.
			if ( opRet != EOpRet.Ok )
				m_dlgLocker.gameObject.SetActive( false );
			
		}
		
		//---------------------------------------------------------
		
		public void OnPressTogglePrivateGame()
		{
			// The password field is editable only while the game is marked private.
			m_cgPassword.interactable = m_cgIsPrivateGame.isOn;
		}
	}
	
	
}
