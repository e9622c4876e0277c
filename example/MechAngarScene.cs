// The lobby scene "MechAngar", as the editor would have saved it: SelectCharacterScreen with its pages,
// the dialogs and views it and its children reference, and the lobby's panels. Dialogs start hidden.
using System.Collections.Generic;
using System.Linq;
using UI;
using UI.Clan;
using UI.Garage;
using UnityEngine;
using UnityEngine.UI;

public static class MechAngarScene
{
    public static void Build()
    {
        var root = Obj("MechAngar", null, false);
        var s = root.AddComponent<SelectCharacterScreen>();
        var t = root.transform;
        var main = s.m_mainPage = Obj("MainPage", t, true).transform;
        s.m_header = Obj("Header", t, true).transform;
        s.m_startBtn = Add<Button>("Start", main);
        s.m_readyBtn = Add<Button>("Ready", main, false);
        s.m_notReadyBtn = Add<Button>("NotReady", main, false);
        s.pnlBundles = Add<Bundles>("Bundles", main);
        Add<StarterPackBanner>("StarterPack", main);
        Add<EquipToBattle>("EquipToBattle", main);
        Add<TopPlayerView>("TopPlayers", main);
        var friends = Add<FriendsDlg>("Friends", main);

        // Language button in the header, one view per language.
        var lang = Obj("Language", s.m_header, false);
        lang.AddComponent<Button>();
        var bsl = lang.AddComponent<ButtonSelectLanguage>();
        bsl.m_arLanguages = new[] { ELanguage.Russian, ELanguage.English, ELanguage.Polish }
            .Select(e => new LanguageContentView { m_eName = e, m_view = Obj(e.ToString(), lang.transform, true).transform }).ToArray();
        SceneHelper.Fill(bsl);
        lang.SetActive(true);

        // Promo banners over a shared background, each with its own remote flag.
        var promo = Obj("Promo", t, false).AddComponent<PromoBannersManager>();
        promo.m_bg = Obj("Bg", promo.transform, false).transform;
        promo.m_banners = new[] { Banner(promo, "PromoTank", EBannerType.BUY_TANK, 2), Banner(promo, "PromoNews", EBannerType.NEWS, 0) };
        SceneHelper.Fill(promo).gameObject.SetActive(true);

        // Pages and dialogs: hidden until a button opens them.
        s.m_garage = Add<GarageView>("Garage", t, false, g => g.m_parachute = Obj("Parachute", g.transform, true, typeof(MeshRenderer)).transform);
        s.m_garagePage = s.m_garage.transform;
        foreach (var id in StaticDb.Instance.vehicle.Keys)
        {
            Add<VehileListItem>("Vehicle" + id, s.m_garage.m_skinPage).m_iDbVhicleId = (int)id;
        }
        s.m_changeNameDlg = Add<ChangeNameDlg>("ChangeNameDlg", t, false).transform;
        var custom = Add<CustomGameDlg>("CustomGameDlg", t, false);
        s.m_customGameDlg = custom.transform;
        custom.m_cgMaxPlayers.AddOptions(new List<string> { "4", "8", "10" });
        custom.m_cgMap.AddOptions(new List<string> { "Desert", "Winter" });
        s.m_clansDlg = Add<ClanDlg>("ClansDlg", t, false, c =>
        {
            // The row the top clans list copies waits, as a prefab would, under a hidden holder.
            var rows = Obj("Templates", c.transform, false).transform;
            var row = Add<TopClansViewItem>("TopClanRow", rows, true, r => r.gameObject.AddComponent<Image>());
            c.m_topClansPage = Add<TopClansView>("TopClans", c.transform, true, v => v.m_listItem = row).transform;
            var my = Add<MyClanInfo>("MyClan", c.transform, false);
            my.m_members.m_memListPref.gameObject.AddComponent<Image>();
            c.m_myClanPage = my.transform;
            c.m_createClanDlg = Add<CreateClanDlg>("CreateClanDlg", c.transform, false).transform;
        }).transform;
        // The effect the box copies waits, as a prefab would, under a hidden holder.
        var box = Add<BuyVehicleDlg>("BuyVehicleDlg", t, false,
            b => b.m_selectionEffect = Obj("SelectionEffect", Obj("Templates", b.transform, false).transform, true).transform);
        Add<Button>("OpenBox", main).onClick.AddListener(() => box.gameObject.SetActive(true));

        SceneHelper.Fill(s);
        foreach (var d in new Component[] { s.dlgBundle, s.m_serverQuestionDlg, s.m_rateUsDlg, s.m_socialDlg, s.m_social, s.m_arsenal,
            custom.m_createGamePage, custom.m_dlgLocker, custom.m_enterPasswordDlg, friends.m_listView })
        {
            d.gameObject.SetActive(false);
        }

        // The coins dialog opens on its money page; the options dialog holds the control schemes.
        var coins = s.m_buyGoldsDlgPref;
        coins.m_buyGoldsDlg.gameObject.SetActive(false);
        coins.m_buyMoneyBtn.gameObject.SetActive(false);
        Add<ControlSelector>("Controls", s.m_optionsDlgPref);
        Add<ControlsPanel>("Panel0", s.m_optionsDlgPref).m_iId = 0;
        Add<ControlsPanel>("Panel1", s.m_optionsDlgPref).m_iId = 1;
        root.SetActive(true);
    }

    static PromoBanner Banner(PromoBannersManager m, string key, EBannerType type, int tankId)
    {
        var b = Add<PromoBanner>(key, m.transform, false, x => Add<Button>("Close", x.transform));
        b.m_enableKey = key;
        b.m_type = type;
        b.m_tankId = tankId;
        b.m_maxShowCount = 2;
        b.m_maxShowDelay = 2;
        return b;
    }

    /// <summary>
    /// A child carrying T, filled by the scene helper after the fields set by init.
    /// </summary>
    public static T Add<T>(string name, Transform parent, bool active = true, System.Action<T> init = null) where T : Component
    {
        var go = Obj(name, parent, false);
        var c = go.AddComponent<T>();
        init?.Invoke(c);
        SceneHelper.Fill(c);
        go.SetActive(active);
        return c;
    }

    static GameObject Obj(string name, Transform parent, bool active, params System.Type[] comps)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        foreach (var c in comps)
        {
            go.AddComponent(c);
        }
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        return go;
    }
}
