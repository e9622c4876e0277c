/*
 * Drives the menu screen where the player picks a vehicle and starts a match. Start wires up the
 * server events, builds the preview of the stored vehicle, counts visits for the rate-us prompt,
 * shows any queued server question, and starts the IAP and ad coroutines. OnDestroy removes the
 * two event handlers again. Each frame, Update returns to the Start scene on disconnect, sets the
 * start and ready buttons from the group's ready flags, and cycles the preview's idle pose. Button
 * handlers switch pages and dialogs on and off. The start and ready handlers send group actions to
 * the server or load the Lobby or Map scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MMO.Client.Unity;
using MMO.Common;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Reseption;
using Core;
using Utils;
using Utils.Analytics;
using LevelObjects;
using UI.Arsenal;
using UI.Garage;
using UI.Social;
using UnityEngine.UI;
using Core.Weapon;
using StaticData;

namespace UI
{
    using Reseption;

    public class SelectCharacterScreen : MonoBehaviour
    {
        public Text m_playerName;
        public Text m_levelName;

        public Transform m_optionsDlgPref;
        public Transform m_changeNameDlg;

        public BuyCoinsDlg m_buyGoldsDlgPref;

        public SocialDlg m_social;
        public Transform m_header;
        public ArsenalView m_arsenal;
        public GarageView m_garage;
        public Transform m_mainPage;
        public Transform m_garagePage;

        public Transform m_tankPivot;

        public Transform m_socialDlg;
        public Transform m_rateUsDlg;
        public Transform m_customGameDlg;
        public Transform m_clansDlg;
        public Button m_startBtn;
        public Button m_readyBtn;
        public Button m_notReadyBtn;
        public GameObject x2bonus;

        public ServerQuestionMessage m_serverQuestionDlg;
        public BundleDlg dlgBundle;
        public Bundles pnlBundles;
        /// <summary>
        /// Set while an options dialog instance exists; Update clears it once that instance has
        /// been destroyed.
        /// </summary>
        private bool m_bShowOptions;
        private Transform m_optionsDlg;
        private IAP m_inapp;
        private EGarageScreenState m_eState;
        private TankView m_currSelectedTankView;
        /// <summary>
        /// Seconds since the last idle pose change; Update lets it climb to 5 and then sets it to
        /// -1, as traced there.
        /// </summary>
        private float m_idleAnimation = 0.0f;
        private BuyCoinsDlg m_buydlg;

        /// <summary>
        /// Last state passed to SetButtonsState. Because it starts at START, a first request for
        /// START changes nothing, so the buttons keep their scene setup.
        /// </summary>
        private StartButtonsState m_buttonsState = StartButtonsState.START;

        public TankView CurrVehicleView
        {
            get
            {
                return m_currSelectedTankView;
            }
        }

        /// <summary>
        /// Index of the chosen vehicle, kept in LocalStorage; the setter calls Save at once rather
        /// than leaving the write for later.
        /// </summary>
        public int SelectedVehicle
        {
            get
            {
                return LocalStorage.Instance.m_selectedMech;
            }

            set
            {
                LocalStorage.Instance.m_selectedMech = value;
                LocalStorage.Instance.Save();
            }
        }

        /// <summary>
        /// Replaces the 3D preview. The old view object is destroyed before the new one is built
        /// under m_tankPivot, with unit scale, weapon type 0, animator layer 1 weighted to zero,
        /// and the hat stored in LocalStorage.
        /// </summary>
        public void ChangePreviewTank(int iId)
        {
            if (m_currSelectedTankView != null)
            {
                Destroy(m_currSelectedTankView.gameObject);
            }

            m_currSelectedTankView = Factory.Instance.InstanceTankView(iId, m_tankPivot);
            m_currSelectedTankView.transform.localScale = Vector3.one;

            m_currSelectedTankView.m_animator.SetInteger("WeaponType_int", 0);
            m_currSelectedTankView.m_animator.SetLayerWeight(1, 0);

            m_currSelectedTankView.SetHat(LocalStorage.Instance.m_hatId);
        }

        /// <summary>
        /// True only for a non-negative id that is a key of the static weapon table; e.g. -1 fails
        /// before any lookup.
        /// </summary>
        private bool IsValid(int id)
        {
            if (id < 0 || !StaticDb.Instance.weapon.ContainsKey(id))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first index whose Factory weapon prefab exists and whose static config slot
        /// type matches the slot type for the given type; returns kwPistol when no index matches.
        /// </summary>
        private int GetDefault(ESlotType type)
        {
            const int kwPistol = 14;
            var weapons = Factory.Instance.m_weapons;

            for (int index = 0; index < weapons.Length; ++index)
            {
                WeaponController weapon = weapons[index];
                if (weapon == null)
                {
                    continue;
                }

                // The static table is read by the same index as the prefab array, so the two must
                // line up entry for entry.
                StaticData.weapon config = StaticDb.Instance.weapon[index];
                
                int slotTypeId = config.weapon_slot_type_id;

                if (slotTypeId == (int)WeaponSlot.GetWeaponSlotType(type))
                {
                    return index;
                }
            }

            return kwPistol;
        }

        //////////////////////////////////////////////
        public void OnPressBack()
        {
            // Returns to the main page with the dialogs and garage closed. The preview is rebuilt
            // from the stored selection, so any vehicle shown in the garage is replaced.
            m_mainPage.gameObject.SetActive(true);
            m_rateUsDlg.gameObject.SetActive(false);
            m_socialDlg.gameObject.SetActive(false);
            
			m_garagePage.gameObject.SetActive(false);
            m_garage.gameObject.SetActive(false);
			m_eState = EGarageScreenState.eMAIN;

            ChangePreviewTank(LocalStorage.Instance.m_selectedMech);
        }

        public void OnOpenGarageAndSelectVehicle(int id)
        {
            // The garage page is activated first so that its GarageView is live when it is asked
            // to show the vehicle.
            OnOpenGarage();

            var garageView = m_garagePage.GetComponent<GarageView>();
            garageView.ShowVehicle(id);
        }

        //////////////////////////////////////////////
        public void OnOpenGarage()
        {
            m_rateUsDlg.gameObject.SetActive(false);
            m_socialDlg.gameObject.SetActive(false);
            
			m_mainPage.gameObject.SetActive(false);
            m_garagePage.gameObject.SetActive(true);
			m_eState = EGarageScreenState.eGARAGE;
        }

        //////////////////////////////////////////////
        public void OnOpenCastomize()
        {
            m_mainPage.gameObject.SetActive(false);
			m_garagePage.gameObject.SetActive(false);
 
			m_eState = EGarageScreenState.eCASTOMIZE;
        }

        //////////////////////////////////////////////
        public void OnPressOpenBuyWeapons()
        {
            m_mainPage.gameObject.SetActive(false);
        }

        //////////////////////////////////////////////
        public void OnPressOpenFb()
        {
            m_socialDlg.gameObject.SetActive(true);
        }

        public void OnOpenChangeNameDlg()
        {
            m_changeNameDlg.gameObject.SetActive(true);
        }

        public void OnCloseChangeNameDlg()
        {
            m_changeNameDlg.gameObject.SetActive(false);
        }

        public void OnShowOptionsDlg()
        {
            // Each call makes a new instance. Passing false to SetParent keeps the prefab's layout
            // relative to this screen instead of its world position.
            m_optionsDlg = Instantiate<Transform>(m_optionsDlgPref);
            m_optionsDlg.SetParent(this.transform, false);
 
            m_bShowOptions = true;
        }

        public void OnPressShowSocialBtn()
        {
            // Flips the social panel based on whether it is currently visible in the hierarchy.
            m_social.gameObject.SetActive(!m_social.gameObject.activeInHierarchy);
        }

        public void OnPressBackSocialBtn()
        {
            m_header.gameObject.SetActive(true);
            m_social.gameObject.SetActive(false);
        }

        /// <summary>
        /// Toggles this player's ready flag. It finds the group entry with the local account id and
        /// sends NOT_READY if that entry is ready, READY otherwise. Nothing is sent outside a
        /// group.
        /// </summary>
        public void OnPressStartReady()
        {
            if(RcClient.Instance.Rc.Group != null)
            {
                foreach (MMO.Client.Unity.Reseption.Group.MemberInfo info in RcClient.Instance.Rc.Group.Members)
                {
                    if(info == null)
                    { continue; }

                    if (info.accountId != RcClient.Instance.Rc.AccountId)
                    { continue; }

                    if(info.ready)
                    {
                        MMO.Client.Unity.Operations.Cl2Rc_GroupAction.SendRequest(RcClient.Instance.Rc, MMO.Common.Operations.EGroupAction.eGA_NOT_READY, null);
                    }
                    else
                    {
                        MMO.Client.Unity.Operations.Cl2Rc_GroupAction.SendRequest(RcClient.Instance.Rc, MMO.Common.Operations.EGroupAction.eGA_READY, null);
                    }
                }
            }

        }

        public void OnChangeGroupState(MMO.Common.NetData.Rc2Cl_ChangeGroupState data)
        {
            // State value 6 from the server sends this client to the Lobby scene.
            if (data.m_state == 6)
            {
                Application.LoadLevel("Lobby");
            }
        }

        public void OnPressStartBtn()      
        {
            OnPressStartDeathmatch();
        }

        private void LoadMapDelayed()
        {
            Application.LoadLevel("Map");
        }

        public void OnPressStartDeathmatch()
        {
            NetSettings.IsLocalGame = false;
            // In the review case the game runs locally against localhost. Settings are
            // initialised, the Map scene loads after a one-second Invoke, and the start button is
            // disabled in the meantime.
            if (Game.Instance.IsAppleReviw())
            {
                GameSettings gameSetting = new GameSettings();
                NetSettings.IsLocalGame = true;

                gameSetting.ServerAddress = "localhost";
                gameSetting.ApplicationName = "MMO";

                Game.Instance.Init(gameSetting);

                Invoke("LoadMapDelayed", 1.0f);
                m_startBtn.interactable = false;
                return;
            }

            // Outside a group the Lobby scene loads directly. Inside a group only the account in
            // slot 0 may start, and it sends START when at least one non-null member, itself
            // included, is ready.
            if (RcClient.Instance.Rc.Group == null)
            {
                Application.LoadLevel("Lobby");
            }
            else
            {
                bool bIsHost = false;
                MMO.Client.Unity.Reseption.Group.MemberInfo[] members = RcClient.Instance.Rc.Group.Members;
                if (members[0].accountId == RcClient.Instance.Rc.AccountId)
                {
                    bIsHost = true;
                }

                if (!bIsHost)
                {
                    return;
                }

                int iMembersArrayCounter = 0;
                bool bIsMemberReady = false;
                foreach (MMO.Client.Unity.Reseption.Group.MemberInfo info in members)
                {
                    if (info == null)
                    {
                        continue;
                    }
                    if (info.ready)
                    {
                        bIsMemberReady = true;
                    }
                    iMembersArrayCounter++;
                }

                // Example: a ready host with a second member not ready still sends START, since
                // one ready member is enough here.
                if (bIsMemberReady)
                {
                    MMO.Client.Unity.Operations.Cl2Rc_GroupAction.SendRequest(RcClient.Instance.Rc, MMO.Common.Operations.EGroupAction.eGA_START, null);
                }
            }
        }

        public void OnChangePlayerName()
        {
            m_playerName.text = Core.Game.Instance.LocalizeString(Rc.Instance.UserName);
        }
        public void OnPressShowBuyGoldsDlg()
        {
            // The buy dialog is built once and then reused; later presses only reactivate it.
            if (m_buydlg == null)
            {
                m_buydlg = Instantiate(m_buyGoldsDlgPref);
                m_buydlg.transform.SetParent(this.transform, false);
            }
            m_buydlg.gameObject.SetActive(true);
        }

        public void OnPressOpenCustomGameDlg()
        {
            m_customGameDlg.gameObject.SetActive(true);
        }

        public void OnPressOpenClansDlg()
        {
            m_clansDlg.gameObject.SetActive(true);
        }

        //////////////////////////////////////////////
        public void OnPressArsenal()
        {
            m_mainPage.gameObject.SetActive(false);
            m_arsenal.gameObject.SetActive(true);
        }

        //////////////////////////////////////////////
        public void OnPressGarage()
        {
            m_mainPage.gameObject.SetActive(false);
            m_garage.gameObject.SetActive(true);
            
        }

        /// <summary>
        /// Starts IAP init, then polls every 0.1 s until IAP reports it is initialized, finishes
        /// all pending purchases, and ends; the loop has no other exit.
        /// </summary>
        private IEnumerator InitIAP()
        {
            Debug.Log("Start - InitIAP");
            IAP.Instance.Init();
            m_inapp = IAP.Instance;

            while (true)
            {
                if(m_inapp.IsInitialized() == false)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    m_inapp.CompliteAllPurchase();
                    break;
                }
            }
        }

        /// <summary>
        /// Waits one frame first. Then, if the remote setting AdsShowOnStart (default true) allows
        /// it and the user is not VIP, it retries every 0.1 s until the ad manager is ready and its
        /// start ad is shown.
        /// </summary>
        private IEnumerator ShowADS()
        {
            Debug.Log("Start - ShowADS");
            yield return null;
            bool show = UnityEngine.RemoteSettings.GetBool("AdsShowOnStart", true);

            if (show && IAP.IsVipUser() == false)
            {
                float startTime = Time.time;

                while (true)
                {
                    if (AdsManager.Instance.IsReady() &&
                        AdsManager.Instance.ShowInStart())
                    {
                        break;
                    }

                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        public void ShowADSInternal()
        {
            AdsManager.Instance.Show();
        }

        private void Start()
        {
            // Analytics is initialised with the account id before SetCurrentScreen reports to it
            // further down.
            AnalyticsManager.Instance.Init(RcClient.Instance.Rc.AccountId.ToString());

            RcClient.Instance.Rc.OnChangeGroupState += OnChangeGroupState;

            // Coming back to this screen while in a group resets this player to not ready.
            if (RcClient.Instance.Rc.Group != null)
            {
                MMO.Client.Unity.Operations.Cl2Rc_GroupAction.SendRequest(RcClient.Instance.Rc, MMO.Common.Operations.EGroupAction.eGA_NOT_READY, null);
            }
            // Garbage is collected once before the preview is built and again after the factory
            // cleanup.
            System.GC.Collect();

            ChangePreviewTank(LocalStorage.Instance.m_selectedMech);

            m_playerName.text = Core.Game.Instance.LocalizeString(Rc.Instance.UserName);

            LevelObjects.Factory.Instance.Cleanup();

            System.GC.Collect();

            AnalyticsManager.Instance.SetCurrentScreen("SelectCharacterScreen", "SelectCharacterScreen:MAIN");

            //Rate us
            int iShowRateUsDLGCounter = PlayerPrefs.GetInt("rateus", 0);

            // Visit counter: from the default 0, the dialog first shows on the 8th Start, which
            // reads 7. Showing it sets -100, and the increment below stores -99, so the next
            // showing comes 107 Starts later.
            if (iShowRateUsDLGCounter > 6)
            {
                m_rateUsDlg.gameObject.SetActive(true);

                iShowRateUsDLGCounter = -100;
            }

            ++iShowRateUsDLGCounter;
            PlayerPrefs.SetInt("rateus", iShowRateUsDLGCounter);
            PlayerPrefs.Save();

            // One pending server question is taken off the shared queue and shown now;
            // ServerQuestionMessage shows the rest one by one as each is answered.
            if (RcClient.Instance.Rc.Tasks != null && RcClient.Instance.Rc.Tasks.Count > 0)
            {
                var task = RcClient.Instance.Rc.Tasks[0];
                RcClient.Instance.Rc.Tasks.Remove(task);

                OnServerQuestionTask(task);
            }

            // Questions that arrive later go straight to the dialog.
            RcClient.Instance.Rc.OnServerQuestionTask += OnServerQuestionTask;

            if(dlgBundle.gameObject.activeSelf)
            {
                dlgBundle.gameObject.SetActive(false);
            }
            // The bundle panel is first set up with -1 ids and DateTime.MinValue times. It is set
            // up again with the starter and rotating bundle ids and end times once GetBundles
            // calls back.
            pnlBundles.Init(-1, DateTime.MinValue, -1, DateTime.MinValue);

            StartCoroutine(InitIAP());
            StartCoroutine(ShowADS());

            // The x2 bonus marker shows unless all five sale flags are set; a single false flag
            // keeps it visible.
            x2bonus.SetActive(!(RcClient.Instance.Rc.Sales.small_x20 && RcClient.Instance.Rc.Sales.medium_x20 && RcClient.Instance.Rc.Sales.big_x20 && RcClient.Instance.Rc.Sales.big2_x20 && RcClient.Instance.Rc.Sales.ultra_x20));


            Rc.Instance.GetBundles((handler, retCode) =>
            {
                Cl2Rc_GetBundles.Handler cmd = handler as Cl2Rc_GetBundles.Handler;

                pnlBundles.Init(RcClient.Instance.Rc.StarterBundle.id, RcClient.Instance.Rc.StarterBundle.endtime, RcClient.Instance.Rc.RotateBundle.id , RcClient.Instance.Rc.RotateBundle.endtime);
            });
        }

        private void OnServerQuestionTask(MMO.Common.NetData.Rc2Cl_QuestionTask obj)
        {
            this.m_serverQuestionDlg.Show(obj.m_text, obj.m_guid); 
        }

        private void OnDestroy()
        {
            // Removes the two handlers added in Start, so the client no longer calls into this
            // destroyed screen.
            RcClient.Instance.Rc.OnChangeGroupState -= OnChangeGroupState;
            RcClient.Instance.Rc.OnServerQuestionTask -= OnServerQuestionTask; 
        }

        /// <summary>
        /// Does nothing when the state is unchanged. Otherwise it hides all three buttons and shows
        /// the one for the new state; MEMBERS_NOT_READY leaves all three hidden.
        /// </summary>
        private void SetButtonsState(StartButtonsState state)
        {
            if(state != m_buttonsState)
            {
                m_buttonsState = state;

                m_startBtn.gameObject.SetActive(false);
                m_readyBtn.gameObject.SetActive(false);
                m_notReadyBtn.gameObject.SetActive(false);

                switch (m_buttonsState)
                {
                    case StartButtonsState.START:
                        m_startBtn.gameObject.SetActive(true);
                        break;
                    case StartButtonsState.READY:
                        m_readyBtn.gameObject.SetActive(true);
                        break;
                    case StartButtonsState.NOT_READY:
                        m_notReadyBtn.gameObject.SetActive(true);
                        break;
                    case StartButtonsState.MEMBERS_NOT_READY:
                        break;

                }
            }
        }

        private void Update()
        {
            // A lost connection sends the player back to the Start scene.
            if(RcClient.Instance.Rc.ConnectState == ERcConnectState.eRCC_DISCONNECTED)
            {
                Application.LoadLevel("Start");
            }

            if (RcClient.Instance.Rc.Group != null)
            {
                // Host in slot 0: if not ready, the READY button shows. If ready and every
                // non-null member is ready, START shows; otherwise no button shows. Any other
                // member sees READY or NOT_READY by its own flag, and outside a group START shows.
                if(RcClient.Instance.Rc.Group.Members[0].accountId == RcClient.Instance.Rc.AccountId)
                {
                    if(!RcClient.Instance.Rc.Group.Members[0].ready)
                    {
                        SetButtonsState(StartButtonsState.READY);
                    }
                    else
                    {
                        int iMembersArrayCounter = 0;
                        bool bIsAllReady = true;
                        foreach (MMO.Client.Unity.Reseption.Group.MemberInfo info in RcClient.Instance.Rc.Group.Members)
                        {
                            if (info == null)
                            {
                                continue;
                            }
                            iMembersArrayCounter++;
                            
                            if (!info.ready)
                            {
                                bIsAllReady = false;
                            }
                        }

                        if(bIsAllReady)
                        {
                            SetButtonsState(StartButtonsState.START);
                        }
                        else
                        {
                            SetButtonsState(StartButtonsState.MEMBERS_NOT_READY);
                        }
                    }
                }
                else
                {
                    foreach (MMO.Client.Unity.Reseption.Group.MemberInfo info in RcClient.Instance.Rc.Group.Members)
                    {
                        if (info == null)
                        {
                            continue;
                        }

                        if (info.accountId == RcClient.Instance.Rc.AccountId)
                        {
                            if (!info.ready)
                            {
                                SetButtonsState(StartButtonsState.READY);
                            }
                            else
                            {
                                SetButtonsState(StartButtonsState.NOT_READY);
                            }
                        }
                    }
                }
            }
            else
            {
                SetButtonsState(StartButtonsState.START);
            }



            // A destroyed Unity object compares equal to null, so the flag clears once the dialog
            // has been closed.
            if (m_bShowOptions && m_optionsDlg == null)
            {
                m_bShowOptions = false;
            }

 
            // Idle cycle: after 5 s a random pose from 0 to 4 is set and the timer jumps to -1. It
            // climbs past -0.5 over half a second, and while it is between -0.5 and 0 the pose is
            // set back to 0. Each pose therefore lasts about 0.5 s of a cycle of roughly 6 s.
            m_idleAnimation += Time.deltaTime;
            if (m_idleAnimation > 5.0f )
            {
                m_idleAnimation = -1.0f;
                m_currSelectedTankView.m_animator.SetInteger("Idle_Anim", UnityEngine.Random.Range(0, 5));
            }
            else if (m_idleAnimation < 0.0f && m_idleAnimation > -0.5f)
            {
                m_currSelectedTankView.m_animator.SetInteger("Idle_Anim", 0);
            }
        }
    }
}
