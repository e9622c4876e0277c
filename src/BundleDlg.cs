/*
 * Shows one purchasable bundle. Init looks the bundle up in StaticDb, fills its name and
 * countdown, and clones the hidden row template once per reward: diamonds, gold, then up to three
 * custom items, weapons and vehicles. It keeps the clones so the next Init can destroy them. The
 * price label is filled from IAP on enable, or when IAP reports that its init succeeded, and
 * SecUpdate refreshes the countdown each second. A successful bundle purchase writes the bundle's
 * first hat, parachute and vehicle into LocalStorage, saves it and refreshes the select screen's
 * preview, and then the dialog closes.
 */
using MMO.Client.Unity.Operations;
using System;
using System.Collections.Generic;
using UI;
using UI.Buttons;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Core;

public class BundleDlg : MonoBehaviour
{
    /// <summary>
    /// Source for every reward row, which is cloned under content; Start hides the template so it
    /// never shows as a row itself.
    /// </summary>
    public bundledlg_item itempattern;
    public Transform content;
    public Sprite hardMoney;
    public Sprite softMoney;
    public Text name;
    public Text timer;
    public Text price;

    int m_bundleID;
    /// <summary>
    /// End of the offer, kept so SecUpdate can recompute the remaining time on each tick.
    /// </summary>
    DateTime m_end;
    /// <summary>
    /// Static record of the shown bundle; its store_id picks the IAP product for both the price
    /// label and the purchase.
    /// </summary>
    StaticData.bundles m_bundleData;
    /// <summary>
    /// Found on the first enable and reused afterwards; after a purchase it is asked to refresh its
    /// vehicle preview.
    /// </summary>
    SelectCharacterScreen m_root;
    /// <summary>
    /// Set by a buy click and cleared when IAP reports a completed operation, so further clicks in
    /// between send no second purchase.
    /// </summary>
    bool m_lockBuyBtn = false;

    /// <summary>
    /// Rows made by the last Init, destroyed at the start of the next one so rows from earlier
    /// bundles don't pile up.
    /// </summary>
    List<GameObject> m_gos = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        itempattern.gameObject.SetActive(false);
    }

    /// <summary>
    /// The price needs the store to be initialised, so if it is not ready yet the label is filled
    /// once init reports success; the handler is taken off first, so repeated enables keep a
    /// single one.
    /// </summary>
    private void OnEnable()
    {
        if (m_root == null)
        {
            m_root = FindObjectOfType<SelectCharacterScreen>();
        }

        if (IAP.Instance.Inited)
        {
            price.text = IAP.Instance.GetPrice(m_bundleData.store_id.Value);            
        }
        else
        {
            IAP.Instance.onInitComplite -= OnInitComplite;
            IAP.Instance.onInitComplite += OnInitComplite;
        }
    }

    /// <summary>
    /// On a failed init the label keeps whatever text it had.
    /// </summary>
    void OnInitComplite(bool s)
    {
        if (s)
        {
            price.text = IAP.Instance.GetPrice(m_bundleData.store_id.Value);
        }
    }

    void OnDestroy()
    {
        // IAP's event holds a reference to this handler, so it is removed to stop init reports
        // from reaching a destroyed dialog.
        IAP.Instance.onInitComplite -= OnInitComplite;
    }

    /// <summary>
    /// An ID missing from StaticDb still destroys the old rows, but it leaves the labels and the
    /// active state as they were. A known ID fills the dialog, activates it and starts the
    /// per-second countdown.
    /// </summary>
    public void Init(int bundleID, DateTime endtime)
    {
        m_bundleID = bundleID;

        if (m_gos.Count > 0)
        {
            foreach (GameObject go in m_gos)
            {
                Destroy(go);
            }

            m_gos.Clear();
        }

        if (StaticDb.Instance.bundles.ContainsKey(bundleID))
        {
            m_bundleData = StaticDb.Instance.bundles[bundleID];
            name.text = m_bundleData.name.Value;
            m_end = endtime;
            // Days count into the hours: 1 day 2 h 5 m left shows as "26h 05m 00s". A past end
            // time shows zero.
            TimeSpan timeout = m_end > DateTime.Now ? m_end.Subtract(DateTime.Now) : TimeSpan.Zero;
            timer.text = ((int)timeout.TotalHours).ToString("D2") + "h " + timeout.Minutes.ToString("D2") + "m " + timeout.Seconds.ToString("D2") + "s";

            bundledlg_item copy;
            // Currency rows hide the small price icon, the strike mark and the raw image; the
            // amount goes into the price text, and the icon comes from the dialog's own sprites.
            if (m_bundleData.hard_money.Value > 0)
            {
                copy = GameObject.Instantiate<bundledlg_item>(itempattern, content);
                copy.name.text = "Diamonds";
                copy.IconPrice.SetActive(false);
                copy.textPrice.text = m_bundleData.hard_money.Value.ToString();
                copy.image.sprite = hardMoney;
                copy.rawimage.gameObject.SetActive(false);
                copy.strikePrice.SetActive(false);
                copy.gameObject.SetActive(true);
                m_gos.Add(copy.gameObject);
            }

            if (m_bundleData.soft_money.Value > 0)
            {
                copy = GameObject.Instantiate<bundledlg_item>(itempattern, content);
                copy.name.text = "Gold";
                copy.IconPrice.SetActive(false);
                copy.textPrice.text = m_bundleData.soft_money.Value.ToString();
                copy.image.sprite = softMoney;
                copy.rawimage.gameObject.SetActive(false);
                copy.strikePrice.SetActive(false);
                copy.gameObject.SetActive(true);
                m_gos.Add(copy.gameObject);
            }



            // Each helper ignores IDs of zero or below, so empty bundle slots add no rows.
            InstantiateCustomItem(m_bundleData.customitem_id1.Value);
            InstantiateCustomItem(m_bundleData.customitem_id2.Value);
            InstantiateCustomItem(m_bundleData.customitem_id3.Value);
            InstantiateWeaponItem(m_bundleData.weapon_id1.Value);
            InstantiateWeaponItem(m_bundleData.weapon_id2.Value);
            InstantiateWeaponItem(m_bundleData.weapon_id3.Value);
            InstantiateVehicleItem(m_bundleData.vehicle_id1.Value);
            InstantiateVehicleItem(m_bundleData.vehicle_id2.Value);
            InstantiateVehicleItem(m_bundleData.vehicle_id3.Value);

            gameObject.SetActive(true);
            InvokeRepeating("SecUpdate", 0.1f, 1);
        }
    }

    /// <summary>
    /// Builds one custom item row; a positive ID missing from StaticDb is only logged.
    /// is_hard_price above zero shows the hard-currency icon, otherwise the soft one. The image is
    /// hidden when the factory has no sprite. Items whose type is zero or below also show a raw
    /// texture.
    /// </summary>
    private void InstantiateCustomItem(int customItemID)
    {
        if (customItemID > 0)
        {
            if (StaticDb.Instance.custom_item.ContainsKey(customItemID))
            {
                bundledlg_item copy = GameObject.Instantiate<bundledlg_item>(itempattern, content);
                copy.name.text = StaticDb.Instance.custom_item[customItemID].name.Value;
                copy.imgHardPrice.SetActive(StaticDb.Instance.custom_item[customItemID].is_hard_price.Value>0);
                copy.imgSoftPrice.SetActive(!(StaticDb.Instance.custom_item[customItemID].is_hard_price.Value > 0));
                copy.textPrice.text = StaticDb.Instance.custom_item[customItemID].price.Value.ToString();
                copy.image.sprite = LevelObjects.Factory.Instance.GetCustomItemSprite(customItemID);
                if (copy.image.sprite == null)
                {
                    copy.image.gameObject.SetActive(false);
                }

                if (StaticDb.Instance.custom_item[customItemID].type.Value <= 0)
                {
                    copy.rawimage.texture = LevelObjects.Factory.Instance.GetParashuteSprite(customItemID);
                    copy.rawimage.gameObject.SetActive(true);
                }
                else
                {
                    copy.rawimage.gameObject.SetActive(false);
                }
                copy.gameObject.SetActive(true);
                m_gos.Add(copy.gameObject);
            }
            else
            {
                Debug.Log("Custom Item ["+ customItemID + "] not found!");
            }
        }
    }

    /// <summary>
    /// Same row layout as a custom item, but with an empty name and the raw image always hidden.
    /// </summary>
    private void InstantiateWeaponItem(int weaponItemID)
    {
        if (weaponItemID > 0)
        {
            if (StaticDb.Instance.weapon.ContainsKey(weaponItemID))
            {
                bundledlg_item copy = GameObject.Instantiate<bundledlg_item>(itempattern, content);
                copy.name.text = string.Empty;
                copy.imgHardPrice.SetActive(StaticDb.Instance.weapon[weaponItemID].is_hard_price.Value > 0);
                copy.imgSoftPrice.SetActive(!(StaticDb.Instance.weapon[weaponItemID].is_hard_price.Value > 0));
                copy.textPrice.text = StaticDb.Instance.weapon[weaponItemID].price.Value.ToString();
                copy.image.sprite = LevelObjects.Factory.Instance.GetWeaponSprite(weaponItemID);
                copy.rawimage.gameObject.SetActive(false);
                copy.gameObject.SetActive(true);
                m_gos.Add(copy.gameObject);
            }
            else
            {
                Debug.Log("Weapon Item [" + weaponItemID + "] not found!");
            }
        }
    }

    /// <summary>
    /// Counterpart of InstantiateWeaponItem that reads StaticDb.vehicle and the vehicle sprite.
    /// </summary>
    private void InstantiateVehicleItem(int vehicleItemID)
    {
        if (vehicleItemID > 0)
        {
            if (StaticDb.Instance.vehicle.ContainsKey(vehicleItemID))
            {
                bundledlg_item copy = GameObject.Instantiate<bundledlg_item>(itempattern, content);
                copy.name.text = string.Empty;
                copy.imgHardPrice.SetActive(StaticDb.Instance.vehicle[vehicleItemID].is_hard_price.Value > 0);
                copy.imgSoftPrice.SetActive(!(StaticDb.Instance.vehicle[vehicleItemID].is_hard_price.Value > 0));
                copy.textPrice.text = StaticDb.Instance.vehicle[vehicleItemID].price.Value.ToString();
                copy.image.sprite = LevelObjects.Factory.Instance.GetVehicleSprite(vehicleItemID);
                copy.rawimage.gameObject.SetActive(false);
                copy.gameObject.SetActive(true);
                m_gos.Add(copy.gameObject);
            }
            else
            {
                Debug.Log("Vehicle Item [" + vehicleItemID + "] not found!");
            }
        }
    }

    /// <summary>
    /// Only hides the dialog; the rows stay until the next Init.
    /// </summary>
    public void BtnClose_Click()
    {
        gameObject.SetActive(false);        
    }

    /// <summary>
    /// Recomputed from the clock on every tick rather than counted down, so a late tick doesn't
    /// drift the shown time.
    /// </summary>
    void SecUpdate()
    {
        TimeSpan timeout = m_end > System.DateTime.Now ? m_end.Subtract(System.DateTime.Now) : TimeSpan.Zero;
        timer.text = ((int)timeout.TotalHours).ToString("D2") + "h " + timeout.Minutes.ToString("D2") + "m " + timeout.Seconds.ToString("D2") + "s";
    }

    /// <summary>
    /// The lock clears only in OnCompeteBuy, so until IAP reports a completion, clicks do nothing.
    /// </summary>
    public void OnBuy_Click()
    {
        if (m_lockBuyBtn)
        {
            return;
        }

        m_lockBuyBtn = true;
        // The handler is registered only while a purchase is pending and is removed on its
        // completion.
        IAP.Instance.onOperationComplete += OnCompeteBuy;
        IAP.Instance.TryBuy(m_bundleData.store_id.Value);
    }

    /// <summary>
    /// Any completion reported through onOperationComplete releases the lock and closes the dialog,
    /// whether or not the purchase succeeded. Rewards are applied only for a bundle purchase with
    /// m_bSuccess set, and the bundle is taken from the response's ID.
    /// </summary>
    void OnCompeteBuy(MMO.Common.IOperationHandler handler)
    {
        m_lockBuyBtn = false;
        IAP.Instance.onOperationComplete -= OnCompeteBuy;

        var op = handler as Cl2Rc_TryBuyBundle.Handler;
        if (op != null && op.Response.m_bSuccess)
        {
            StaticData.bundles bundle = StaticDb.Instance.bundles[op.Response.m_bundleID];

            // Slots are read 1 to 3. A custom item with type above zero sets the hat, and any
            // other sets the parachute; the flags keep the first of each kind. Example: slot 1
            // parachute, slot 2 hat, slot 3 hat gives the parachute from slot 1 and the hat from
            // slot 2.
            bool bHat = false, bParashut = false;
            if (bundle.customitem_id1.Value > 0)
            {
                if (StaticDb.Instance.custom_item[bundle.customitem_id1.Value].type.Value > 0)
                {
                    LocalStorage.Instance.m_hatId = bundle.customitem_id1.Value;
                    bHat = true;
                }
                else
                {
                    LocalStorage.Instance.m_parachuteId = bundle.customitem_id1.Value;
                    bParashut = true;
                }
            }
            if (bundle.customitem_id2.Value > 0)
            {
                if (StaticDb.Instance.custom_item[bundle.customitem_id2.Value].type.Value > 0)
                {
                    if (!bHat)
                    {
                        LocalStorage.Instance.m_hatId = bundle.customitem_id2.Value;
                        bHat = true;
                    }
                }
                else
                {
                    if (!bParashut)
                    {
                        LocalStorage.Instance.m_parachuteId = bundle.customitem_id2.Value;
                        bParashut = true;
                    }
                }
            }
            if (bundle.customitem_id3.Value > 0)
            {
                if (StaticDb.Instance.custom_item[bundle.customitem_id3.Value].type.Value > 0)
                {
                    if (!bHat)
                    {
                        LocalStorage.Instance.m_hatId = bundle.customitem_id3.Value;
                        bHat = true;
                    }
                }
                else
                {
                    if (!bParashut)
                    {
                        LocalStorage.Instance.m_parachuteId = bundle.customitem_id3.Value;
                        bParashut = true;
                    }
                }
            }

            // The first vehicle slot with a positive ID becomes the selected mech; with none, the
            // selection is unchanged.
            if (bundle.vehicle_id1.Value > 0)
            {
                LocalStorage.Instance.m_selectedMech = bundle.vehicle_id1.Value;
            }
            else if (bundle.vehicle_id2.Value > 0)
            {
                LocalStorage.Instance.m_selectedMech = bundle.vehicle_id2.Value;
            }
            else if (bundle.vehicle_id3.Value > 0)
            {
                LocalStorage.Instance.m_selectedMech = bundle.vehicle_id3.Value;
            }

            // Saved once, after every choice is set.
            LocalStorage.Instance.Save();

            m_root.ChangePreviewTank(m_root.SelectedVehicle);
        }

        gameObject.SetActive(false);
    }

    void OnStoreInited(bool sucess)
    {
        if (sucess)
        {
            price.text = IAP.Instance.GetPrice(m_bundleData.store_id.Value);
        }
    }
}
