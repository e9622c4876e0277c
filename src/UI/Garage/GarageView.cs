/*
 * Drives a garage screen with three pages: SKINS, which pages through vehicles, HATS and
 * PATACHUTES. All pages share one preview, one Select button and one Buy button. Page buttons call
 * OpenPage, which toggles panels and preview objects, reselects the stored hat or parachute and
 * restarts the camera glide. Choosing an item sets fields and buttons, and Update adjusts the
 * Select button each frame; on SKINS it rebuilds Select, Buy and the price when the vehicle
 * changes. Buying checks the player's currency locally, hides Buy and sends a request. On success
 * the handler stores the new choice in LocalStorage or in m_root and reports analytics.
 */
using System.Collections;
using System.Collections.Generic;
using MMO.Client.Unity;
using UnityEngine;
using UnityEngine.UI;
using MMO.Common;
using MMO.Client.Unity.Operations;
using UnityEngine.Analytics;
using Utils.Analytics;
using Core;

namespace UI.Garage
{
    public class GarageView : MonoBehaviour
    {
        /// <summary>
        /// The open page decides what Select, Buy and Update act on.
        /// </summary>
        public enum EPage
        {
            SKINS = 0,
            HATS = 1,
            PATACHUTES = 2,
        }

        /// <summary>
        /// Owning screen: holds the selected vehicle, the vehicle preview and the buy-golds dialog
        /// used here.
        /// </summary>
        public SelectCharacterScreen m_root;
        public Transform m_tankViewPivot;
        public RectTransform m_content;

        public Transform m_selectButton;
        public Transform m_buyButton;
        public Text m_buyPrice;
        public Transform m_buyPriceSoftIcon;
        public Transform m_buyPriceHardIcon;

        public Button       m_btnSkins;
        public Button       m_btnHats;
        public Button       m_btnParachutes;

        public Transform    m_charPlace;
        public Transform    m_parachute;
        public Material     m_parachuteMaterial;

        public RectTransform m_skinPage;
        public RectTransform m_patachutPage;
        public RectTransform m_hatPage;

        public Camera        m_camera;

        /// <summary>
        /// Vehicle viewed on the SKINS page, used as a StaticDb.Instance.vehicle key. The next/back
        /// buttons and ShowVehicle change it, and Update applies it to the preview.
        /// </summary>
        private int m_selectVehicleId;
        /// <summary>
        /// Vehicle id that Update last refreshed buttons for; setting it to -1 makes Update treat
        /// the current vehicle as new.
        /// </summary>
        private int m_oldSelectId = -1;
        private EPage       m_page = EPage.SKINS;

        /// <summary>
        /// Hat or parachute id being viewed, shared by both pages, so each OpenPage call resets it;
        /// a negative value means no hat.
        /// </summary>
        private int m_selectCustomItemId = 0;

        /// <summary>
        /// Camera local position captured in Start. It is the glide target for every page but HATS
        /// and is restored on disable.
        /// </summary>
        private Vector3     m_startCameraPos;


        /// <summary>
        /// Commits the viewed item for the open page: a vehicle goes to m_root, while a hat or
        /// parachute goes to LocalStorage and is saved at once. Update then hides Select, since the
        /// viewed id equals the stored one.
        /// </summary>
        public void OnPressSelectCurrVehicle()
        {
            if (m_page == EPage.SKINS)
            {
                m_root.SelectedVehicle = m_selectVehicleId;
            }
            else if (m_page == EPage.PATACHUTES)
            {
                LocalStorage.Instance.m_parachuteId = m_selectCustomItemId;
                LocalStorage.Instance.Save();
            }
            else
            {
                LocalStorage.Instance.m_hatId = m_selectCustomItemId;
                LocalStorage.Instance.Save();
            }
        }

        public void OnPressBuyVehicle()
        {
            TryBuySelected();
        }

        public void OnPressOpenSkins()
        {
            OpenPage(EPage.SKINS);
        }

        public void OnPressOpenHats()
        {
            OpenPage(EPage.HATS);
        }

        public void OnPressOpenParachutes()
        {
            OpenPage(EPage.PATACHUTES);
        }

        /// <summary>
        /// Each page disables its own tab button, enables the other two, shows its panel and shows
        /// either the character place or the parachute model. Every page restarts the camera glide
        /// and shows m_root's selected vehicle in the preview again.
        /// </summary>
        public void OpenPage (EPage page)
        {
            m_page = page;

            switch (page)
            {
                case EPage.SKINS:
                {
                    m_skinPage.gameObject.SetActive(true);
                    m_hatPage.gameObject.SetActive(false);
                    m_patachutPage.gameObject.SetActive(false);

                    m_btnSkins.interactable = false;
                    m_btnHats.interactable = true;
                    m_btnParachutes.interactable = true;

                    m_charPlace.gameObject.SetActive(true);
                    m_parachute.gameObject.SetActive(false);

                    // Reselects the saved hat to reset the selected item id, and forgets the last
                    // refreshed vehicle so the next Update shows the vehicle's buttons again.
                    OnPressSelectHat(LocalStorage.Instance.m_hatId);
                    m_oldSelectId = -1;
                    StartAnimCamera();
                    m_root.ChangePreviewTank(m_root.SelectedVehicle);
                    break;
                }
                case EPage.HATS:
                {
                    m_skinPage.gameObject.SetActive(false);
                    m_hatPage.gameObject.SetActive(true);
                    m_patachutPage.gameObject.SetActive(false);

                    m_btnSkins.interactable = true;
                    m_btnHats.interactable = false;
                    m_btnParachutes.interactable = true;

                    m_charPlace.gameObject.SetActive(true);
                    m_parachute.gameObject.SetActive(false);

                    // Opens on the stored hat, so Select stays hidden until a different owned hat
                    // is picked.
                    OnPressSelectHat(LocalStorage.Instance.m_hatId);

                    StartAnimCamera();
                    m_root.ChangePreviewTank(m_root.SelectedVehicle);
                    break;
                }
                case EPage.PATACHUTES:
                {
                    m_skinPage.gameObject.SetActive(false);
                    m_hatPage.gameObject.SetActive(false);
                    m_patachutPage.gameObject.SetActive(true);

                    m_btnSkins.interactable = true;
                    m_btnHats.interactable = true;
                    m_btnParachutes.interactable = false;

                    m_charPlace.gameObject.SetActive(false);
                    m_parachute.gameObject.SetActive(true);
                    // Opens on the stored parachute, which also applies its texture to the
                    // preview.
                    OnPressSelectParachute(LocalStorage.Instance.m_parachuteId);

                    StartAnimCamera();
                    m_root.ChangePreviewTank(m_root.SelectedVehicle);
                    break;
                }
            }
        }

        /// <summary>
        /// Only one glide runs at a time, because any running coroutine on this component is
        /// stopped first. StartCoroutine cannot run on an inactive object, so no glide starts while
        /// the garage is hidden.
        /// </summary>
        public void StartAnimCamera ()
        {
            StopAllCoroutines();

            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(AnimCameraTarget());
            }
        }

        /// <summary>
        /// Never ends on its own. Each frame it moves the camera by deltaTime*10 of the remaining
        /// distance, about 1/6 per frame at 60 fps, so it eases toward the target and holds there
        /// until stopped.
        /// </summary>
        IEnumerator AnimCameraTarget ()
        {
            Vector3 targetPos = m_startCameraPos;

            if (m_page == EPage.HATS)
            {
                // HATS uses a fixed local position; every other page returns to the start
                // position.
                targetPos = new Vector3(0.0f, 0.0f, -10.0f);
            }

            while (true)
            {
                m_camera.transform.localPosition = Vector3.Lerp(m_camera.transform.localPosition, targetPos, Time.deltaTime * 10.0f);
                yield return null;
            }
        }

        /// <summary>
        /// Price check: is_hard_price 0 is compared with Golds and 1 with Money. Either shortfall
        /// opens the buy-golds dialog instead of sending the request.
        /// </summary>
        public void TryBuySelectedHat ()
        {
            // m_selectCustomItemId must be a custom_item key here; OnPressSelectHat hides Buy for
            // ids that aren't.
            StaticData.custom_item Record = StaticDb.Instance.custom_item[this.m_selectCustomItemId];
            if (Record.is_hard_price.Value == 0 && Record.price.Value > Reseption.RcClient.Instance.Rc.Golds)
            {
                m_root.OnPressShowBuyGoldsDlg();
                return;
            }

            if (Record.is_hard_price.Value == 1 && Record.price.Value > Reseption.RcClient.Instance.Rc.Money)
            {
                m_root.OnPressShowBuyGoldsDlg();
                return;
            }

            // Hidden before the reply so it can't be pressed twice. On this page Update never
            // shows it again; only a later OnPressSelectHat does.
            m_buyButton.gameObject.SetActive(false);

            Cl2Rc_TryBuyCustomItem.SendRequest(Reseption.RcClient.Instance.Rc,
                Record.id.Value,
                (IOperationHandler handler, EOpRet retCode) =>
                {
                    // Success is read from the response's m_success flag. The hat becomes the
                    // stored choice at once, so Update then hides Select.
                    Cl2Rc_TryBuyCustomItem.Handler data = handler as Cl2Rc_TryBuyCustomItem.Handler;
                    if (data.Response.m_success)
                    {
                            LocalStorage.Instance.m_hatId = Record.id.Value;
                            LocalStorage.Instance.Save();
                            AnalyticsManager.Instance.OnBuyHat(Record.name.Value, Record.price.Value,
                                                            Record.is_hard_price.Value != 0,
                                                            Utils.IAP.IsVipUser()
                                                        );
                    }
                });
        }

        /// <summary>
        /// Follows the same flow as the hat purchase, but stores the result in m_parachuteId and
        /// reports OnBuyParachute.
        /// </summary>
        public void TryBuySelectedParachute()
        {
            StaticData.custom_item Record = StaticDb.Instance.custom_item[this.m_selectCustomItemId];
            if (Record.is_hard_price.Value == 0 && Record.price.Value > Reseption.RcClient.Instance.Rc.Golds)
            {
                m_root.OnPressShowBuyGoldsDlg();
                return;
            }

            if (Record.is_hard_price.Value == 1 && Record.price.Value > Reseption.RcClient.Instance.Rc.Money)
            {
                m_root.OnPressShowBuyGoldsDlg();
                return;
            }

            m_buyButton.gameObject.SetActive(false);

            Cl2Rc_TryBuyCustomItem.SendRequest(Reseption.RcClient.Instance.Rc,
                Record.id.Value,
                (IOperationHandler handler, EOpRet retCode) =>
                {
                    Cl2Rc_TryBuyCustomItem.Handler data = handler as Cl2Rc_TryBuyCustomItem.Handler;
                    if (data.Response.m_success)
                    {
                        LocalStorage.Instance.m_parachuteId = Record.id.Value;
                        LocalStorage.Instance.Save();
                        AnalyticsManager.Instance.OnBuyParachute(Record.name.Value, Record.price.Value,
                                                                Record.is_hard_price.Value != 0,
                                                                Utils.IAP.IsVipUser()
                                                                );
                    }
                });
        }

        /// <summary>
        /// Routes by page. On SKINS it buys m_selectVehicleId after the same Golds/Money check as
        /// custom items.
        /// </summary>
        public void TryBuySelected ()
        {
            if (m_page == EPage.PATACHUTES)
            {
                TryBuySelectedParachute();
                return;
            }

            if (m_page == EPage.HATS)
            {
                TryBuySelectedHat();
                return;
            }
            var vehicle = StaticDb.Instance.vehicle[m_selectVehicleId];
            if (vehicle.is_hard_price.Value == 0 && vehicle.price.Value > Reseption.RcClient.Instance.Rc.Golds)
            {
                m_root.OnPressShowBuyGoldsDlg();
                return;
            }

            if (vehicle.is_hard_price.Value == 1 && vehicle.price.Value > Reseption.RcClient.Instance.Rc.Money)
            {
                m_root.OnPressShowBuyGoldsDlg();
                return;
            }

            // Stays hidden until Update refreshes the buttons for a different vehicle; on success
            // the bought vehicle becomes m_root's choice, which keeps both buttons hidden.
            m_buyButton.gameObject.SetActive(false);

            Reseption.RcClient.Instance.Rc.TryBuyVehicle(vehicle.id.Value, string.Empty, string.Empty, string.Empty,
                (IOperationHandler handler, EOpRet retCode) =>
                {
                    TryBuyVehicle.Handler data = handler as TryBuyVehicle.Handler;
                    // A successful buy also selects the vehicle. The BuyTank event gets the name
                    // from the response's vehicle id, plus the player's current level, Money and
                    // Golds.
                    if (data.Response.m_bSuccess)
                    {
                        OnPressSelectCurrVehicle();
                        Analytics.CustomEvent("BuyTank", new Dictionary<string, object>
                        {
                            { "name", StaticDb.Instance.vehicle[data.Response.m_iVehicleId].name.Value},
                            { "user_level", Game.Xp2LevelId(Reseption.RcClient.Instance.Rc.Xp).ToString()},
                            { "money", Reseption.RcClient.Instance.Rc.Money},
                            { "golds", Reseption.RcClient.Instance.Rc.Golds}
                        });
                    }
                });
        }

        /// <summary>
        /// The camera position must be captured before OpenPage starts the glide that reads it, and
        /// the viewed vehicle starts as m_root's selection.
        /// </summary>
        void Start()
        {
            m_startCameraPos = m_camera.transform.localPosition;
            m_selectVehicleId = m_root.SelectedVehicle;
            // Copies the assigned material, so setting the preview's parachute texture changes
            // only this renderer and not every user of the asset.
            m_parachuteMaterial = new Material(m_parachuteMaterial);
            m_parachute.GetComponent<Renderer>().material = m_parachuteMaterial;
            OpenPage(EPage.SKINS);
        }

        /// <summary>
        /// Resets to SKINS for the next opening and puts the camera back directly rather than by
        /// the glide.
        /// </summary>
        void OnDisable ()
        {
            OpenPage(EPage.SKINS);
            m_camera.transform.localPosition = m_startCameraPos;
        }

        /// <summary>
        /// Runs on m_root, so the delayed selection is not tied to this object's coroutines and
        /// StartAnimCamera's StopAllCoroutines does not cancel it.
        /// </summary>
        public void ShowVehicle(int vehicleId)
        {
            m_root.StartCoroutine(SelectVehicle(vehicleId));
        }

        IEnumerator SelectVehicle(int vehicleId)
        {
            // A frame later, since Start, on the garage's first opening, selects m_root's vehicle.
            yield return null;
            m_selectVehicleId = vehicleId;
        }

        /// <summary>
        /// True when any entry of Rc.Items has this vehicle_id; Update uses it to choose Select
        /// over Buy.
        /// </summary>
        public bool IsActive (int iDbVhicleId)
        {
            foreach (var item in Reseption.RcClient.Instance.Rc.Items)
            {
                if (item.vehicle_id.Value == iDbVhicleId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Steps to the next id, wrapping from Count back to 0, and recurses past entries whose
        /// enable is 0. Ids are treated as running from 0 to Count-1. Example with ids 0..3 and 1
        /// disabled: from 0 it tries 1, skips it and settles on 2. An id not in the table first
        /// becomes 0, so the step lands on 1.
        /// </summary>
        public void OnPressNext ()
        {
            if (!StaticDb.Instance.vehicle.ContainsKey(m_selectVehicleId))
            {
                m_selectVehicleId = 0;
            }

            ++m_selectVehicleId;
            if (m_selectVehicleId >= StaticDb.Instance.vehicle.Count)
            {
                m_selectVehicleId = 0;
            }

            if (StaticDb.Instance.vehicle[m_selectVehicleId].enable.Value == 0)
            {
                OnPressNext();
            }
        }

        /// <summary>
        /// Mirrors OnPressNext: steps down, wraps below 0 to Count-1 and skips disabled entries. An
        /// unknown id becomes 0 and so wraps straight to Count-1.
        /// </summary>
        public void OnPressBack ()
        {
			if (!StaticDb.Instance.vehicle.ContainsKey(m_selectVehicleId))
            {
                m_selectVehicleId = 0;
            }

            --m_selectVehicleId;
			if (m_selectVehicleId < 0)
            {
				m_selectVehicleId = StaticDb.Instance.vehicle.Count - 1;
            }

            if (StaticDb.Instance.vehicle[m_selectVehicleId].enable.Value == 0)
            {
                OnPressBack();
            }
        }

        /// <summary>
        /// Sets the viewed hat and the buttons. An owned hat shows Select; otherwise Buy appears
        /// only if can_buy is 1, along with the price and the matching currency icon.
        /// </summary>
        public void OnPressSelectHat(int id)
        {
            m_selectCustomItemId = id;

            // A negative id removes the hat from the preview and hides both buttons.
            if (id < 0)
            {
                m_root.CurrVehicleView.SetHat(-1);
                m_buyButton.gameObject.SetActive(false);
                m_selectButton.gameObject.SetActive(false);
                return;
            }

			// An id missing from custom_item hides both buttons and leaves the preview's hat as it
			// was.
			if (!StaticDb.Instance.custom_item.ContainsKey(id))
            {
                m_buyButton.gameObject.SetActive(false);
                m_selectButton.gameObject.SetActive(false);
                return;
            }

            var record = StaticDb.Instance.custom_item[id];
            if (Reseption.RcClient.Instance.Rc.IsHaveCustomItem(id))
            {
                this.m_buyButton.gameObject.SetActive(false);
                this.m_selectButton.gameObject.SetActive(true);
            }
            else
            {
                m_buyButton.gameObject.SetActive(record.can_buy.Value == 1);
                m_selectButton.gameObject.SetActive(false);

                m_buyPrice.text = record.price.Value.ToString();
                var hard = record.is_hard_price.Value;
                m_buyPriceHardIcon.gameObject.SetActive(hard == 1);
                m_buyPriceSoftIcon.gameObject.SetActive(hard == 0);
            }            
            // The preview shows the hat whether or not it is owned.
            m_root.CurrVehicleView.SetHat(id);           
        }

        /// <summary>
        /// Works like OnPressSelectHat, but the texture is applied first, indexed by id in the
        /// factory's m_parachuteTextures. So id must be a valid index there, even when it is not a
        /// custom_item key.
        /// </summary>
        public void OnPressSelectParachute(int id)
        {            
            m_selectCustomItemId = id;
            
            m_parachuteMaterial.SetTexture("_MainTex", LevelObjects.Factory.Instance.m_parachuteTextures[id]);

            // An id outside custom_item can't be bought; Select shows unless it is already the
            // stored parachute.
            if (!StaticDb.Instance.custom_item.ContainsKey(id))
            {
                m_buyButton.gameObject.SetActive(false);
                if (LocalStorage.Instance.m_parachuteId == id)
                {
                    m_selectButton.gameObject.SetActive(false);
                }
                else
                {
                    m_selectButton.gameObject.SetActive(true);
                }
                return;
            }

            var record = StaticDb.Instance.custom_item[id];
            if (Reseption.RcClient.Instance.Rc.IsHaveCustomItem(id))
            {
                this.m_buyButton.gameObject.SetActive(false);
                this.m_selectButton.gameObject.SetActive(true);
            }
            else
            {
                m_buyButton.gameObject.SetActive(record.can_buy.Value == 1);
                m_selectButton.gameObject.SetActive(false);

                m_buyPrice.text = record.price.Value.ToString();
                var hard = record.is_hard_price.Value;
                m_buyPriceHardIcon.gameObject.SetActive(hard == 1);
                m_buyPriceSoftIcon.gameObject.SetActive(hard == 0);
            }
        }

        /// <summary>
        /// On the hat and parachute pages only Select is adjusted each frame: it is hidden when the
        /// viewed item is already stored and shown when it is owned. Otherwise it keeps whatever
        /// the select handler set.
        /// </summary>
        void Update()
        {
            if (m_page == EPage.PATACHUTES)
            {
                if (LocalStorage.Instance.m_parachuteId == m_selectCustomItemId)
                {
                    m_selectButton.gameObject.SetActive(false);
                }
                else if (Reseption.RcClient.Instance.Rc.IsHaveCustomItem(m_selectCustomItemId))
                {
                    m_selectButton.gameObject.SetActive(true);
                }
                return;
            }
            
            if (m_page == EPage.HATS)
            {
                if (LocalStorage.Instance.m_hatId == m_selectCustomItemId)
                {
                    m_selectButton.gameObject.SetActive(false);
                }
                else if (Reseption.RcClient.Instance.Rc.IsHaveCustomItem(m_selectCustomItemId))
                {
                    m_selectButton.gameObject.SetActive(true);
                }
                return;
            }

            // Vehicle buttons and price are rebuilt only when the viewed id changed since the last
            // refresh; the check at the end still runs every frame.
            if (m_selectVehicleId != m_oldSelectId)
            {
                // An unknown id is replaced by the table's first key, and the preview is not
                // changed on that pass.
                if (!StaticDb.Instance.vehicle.ContainsKey(m_selectVehicleId))
                {
                    var first = StaticDb.Instance.vehicle.GetEnumerator();
                    first.MoveNext();
                    m_selectVehicleId = (int)first.Current.Key;
                }
                else
                {
                    m_root.ChangePreviewTank(m_selectVehicleId);
                }
                m_oldSelectId = m_selectVehicleId;

                if (IsActive(m_selectVehicleId))
                {
                    m_selectButton.gameObject.SetActive(true);
                    m_buyButton.gameObject.SetActive(false);
                }
                else
                {
                    m_selectButton.gameObject.SetActive(false);
                    m_buyButton.gameObject.SetActive(StaticDb.Instance.vehicle[m_selectVehicleId].can_buy.Value == 1);
                    m_buyPrice.text = StaticDb.Instance.vehicle[m_selectVehicleId].price.Value.ToString();
                    var hard = StaticDb.Instance.vehicle[m_selectVehicleId].is_hard_price.Value;
                    m_buyPriceHardIcon.gameObject.SetActive(hard == 1);
                    m_buyPriceSoftIcon.gameObject.SetActive(hard == 0);
                }
            }

            // Runs every frame: the vehicle already chosen in m_root needs neither Select nor Buy.
            if (m_root.SelectedVehicle == m_selectVehicleId)
            {
                m_buyButton.gameObject.SetActive(false);
                m_selectButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Same success handling as the callback in TryBuySelected: selects the vehicle and logs
        /// BuyTank.
        /// </summary>
        void Responce_TryBuyVehicle(IOperationHandler handler, EOpRet retCode)
        {
            TryBuyVehicle.Handler data = handler as TryBuyVehicle.Handler;
            if (data.Response.m_bSuccess)
            {
                OnPressSelectCurrVehicle();
                Analytics.CustomEvent("BuyTank", new Dictionary<string, object>
                        {
                            { "name", StaticDb.Instance.vehicle[data.Response.m_iVehicleId].name.Value},
                            { "user_level", Game.Xp2LevelId(Reseption.RcClient.Instance.Rc.Xp).ToString()},
                            { "money", Reseption.RcClient.Instance.Rc.Money},
                            { "golds", Reseption.RcClient.Instance.Rc.Golds}
                        });
            }
        }
    }
}
