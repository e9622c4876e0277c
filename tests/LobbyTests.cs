// The lobby through the MechAngar scene against the server and
// store stand-ins, and the rule branches they rest on.
using System.Collections.Generic;
using System.Linq;
using Core;
using LevelObjects;
using MMO.Client.Unity.Reseption;
using Reseption;
using Server;
using UI;
using UI.Garage;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// Shorthand for the client-side state that the tests read and sometimes edit directly, such as
    /// Sales flags, Top5Info and AccountCreateSecondsTime.
    /// </summary>
    static Rc Rc => RcClient.Instance.Rc;
    static Reception Server => Reception.Instance;
    /// <summary>
    /// Looked up anew on each use, so a test that keeps a screen from before a Reload must take the
    /// new one that Reload returns.
    /// </summary>
    static SelectCharacterScreen Screen => Object.FindObjectOfType<SelectCharacterScreen>();

    /// <summary>A fresh server, the account logged in, and the lobby as the host builds it, started.</summary>
    static SelectCharacterScreen Lobby(string strName = "Player", System.Action setup = null)
    {
        // Login resets the engine and starts a new server, so no state from an earlier test
        // reaches this one.
        ReceptionTests.Login(strName);
        Engine.RegisterScene("MechAngar", MechAngarScene.Build);
        Engine.RegisterScene("Lobby", LobbyScene.Build);
        RemoteSettings.Set("EquipEnable", true);
        // The setup runs after the settings are registered but before the scene loads. Prefs and
        // settings it writes are therefore in place when the lobby starts.
        setup?.Invoke();
        return Reload();
    }

    /// <summary>Back to the lobby, as after a match: the prefs and the session stay.</summary>
    static SelectCharacterScreen Reload()
    {
        Application.LoadLevel("MechAngar");
        // Four frames are enough in these tests for the lobby's start-up requests to get their
        // replies.
        Engine.Frames(4);
        return Screen;
    }

    /// <summary>
    /// Paths are relative to the MechAngar root, so
    /// Find&lt;EquipToBattle&gt;("MainPage/EquipToBattle") looks up
    /// "MechAngar/MainPage/EquipToBattle".
    /// </summary>
    static T Find<T>(string path) => Engine.Find("MechAngar/" + path).GetComponent<T>();
    /// <summary>
    /// Uses activeInHierarchy, so a child whose own flag is set still counts as hidden while any
    /// parent is inactive.
    /// </summary>
    static bool On(Component c) => c.gameObject.activeInHierarchy;
    /// <summary>
    /// Sums the counts of every item the server holds whose weapon_id is set and equals iWeapon.
    /// Items with no weapon are skipped, and the result is 0 when nothing matches.
    /// </summary>
    static int Count(string strName, int iWeapon) => Server.Find(strName).items.Where(i => !i.weapon_id.IsNull && i.weapon_id.Value == iWeapon).Sum(i => i.count.Value);

    [Fact]
    public void LobbyStartAndPages()
    {
        var s = Lobby("Player", () =>
        {
            PlayerPrefs.SetInt("rateus", 7);
            LocalStorage.Instance.m_hatId = 3;
        });
        Assert.Equal("Player", s.m_playerName.text);
        Assert.Same(s.m_tankPivot, s.CurrVehicleView.transform.parent);
        Assert.NotNull(s.CurrVehicleView.GetComponentInChildren<HatView>());
        Assert.True(On(s.m_rateUsDlg));
        Assert.Equal(-99, PlayerPrefs.GetInt("rateus"));
        Assert.Equal("Do you like the new desert map?", s.m_serverQuestionDlg.m_message.text);
        // The starter and rotating bundle slots are expected to show the server's bundles in that
        // order.
        Assert.Equal(new[] { "Winter pack", "Soldier pack" }, new[] { s.pnlBundles.starterBundle, s.pnlBundles.rotateBundle }.Select(b => b.name.text));
        Assert.True(s.x2bonus.activeSelf && Utils.IAP.Instance.Inited);

        s.OnOpenGarage();
        Assert.True(!On(s.m_mainPage) && On(s.m_garage));
        // One back press is expected to leave the garage and also close the rate-us dialog, which
        // is still open from start-up.
        s.OnPressBack();
        Assert.True(On(s.m_mainPage) && !On(s.m_garage) && !On(s.m_rateUsDlg));
        s.OnOpenChangeNameDlg();
        s.OnPressOpenCustomGameDlg();
        s.OnPressOpenClansDlg();
        s.OnPressOpenFb();
        s.OnPressShowSocialBtn();
        // All five dialogs are opened before this check, so it also shows that opening one does
        // not close the others.
        Assert.True(On(s.m_changeNameDlg) && On(s.m_customGameDlg) && On(s.m_clansDlg) && On(s.m_socialDlg) && On(s.m_social));
        s.OnPressBackSocialBtn();
        s.OnCloseChangeNameDlg();
        Assert.True(!On(s.m_social) && !On(s.m_changeNameDlg));
        s.OnShowOptionsDlg();
        s.OnPressShowBuyGoldsDlg();
        // ControlSelector and BuyCoinsDlg are found as children of the screen.
        // GetComponentInChildren returns null for inactive objects by default, so this check fails
        // if either dialog did not open.
        Assert.True(On(s.GetComponentInChildren<ControlSelector>()) && On(s.GetComponentInChildren<BuyCoinsDlg>()));
        s.OnPressArsenal();
        Assert.True(!On(s.m_mainPage) && On(s.m_arsenal));
    }

    [Fact]
    public void ChangeName()
    {
        var s = Lobby();
        var dlg = s.m_changeNameDlg.GetComponent<ChangeNameDlg>();
        s.OnOpenChangeNameDlg();
        dlg.m_input.text = "Ace";
        dlg.OnPressOk();
        // While the request is in flight the dialog shows its waiting marker, hides OK and locks
        // the input. Two frames later the reply has arrived.
        Assert.True(On(dlg.m_waiting) && !On(dlg.m_buttonOk) && !dlg.m_input.interactable);
        Engine.Frames(2);
        Assert.Equal("Ace", s.m_playerName.text);
        Assert.False(On(dlg));
        // The rename is checked on the server as well as on the label.
        Assert.NotNull(Server.Find("Ace"));
    }

    [Fact]
    public void NameChecks()
    {
        var s = Lobby();
        var dlg = s.m_changeNameDlg.GetComponent<ChangeNameDlg>();
        s.OnOpenChangeNameDlg();
        // Each tuple holds a name, whether a request should go out (the waiting marker shows), and
        // whether the invalid-symbol error is expected rather than the invalid-name error. Empty,
        // 13-character and "a|b" names are stopped on the client. "Ace!" is sent and comes back
        // with the symbol error. "Hunter" is sent and comes back with the name error.
        foreach (var (strName, bSent, bSym) in new[] { ("", false, true), ("ThirteenChars", false, true), ("a|b", false, true), ("Ace!", true, true), ("Hunter", true, false) })
        {
            dlg.m_input.text = strName;
            dlg.OnPressOk();
            Assert.Equal(bSent, On(dlg.m_waiting));
            Engine.Frames(2);
            // After every attempt, sent or not, the dialog stays open and OK is back.
            Assert.True(On(dlg) && On(dlg.m_buttonOk));
            Assert.Equal((bSym, !bSym), (On(dlg.m_errorInvalidSym), On(dlg.m_errorInvalidName)));
        }
        // None of the rejected names reached the account, so server account 1 keeps "Player".
        Assert.Equal("Player", Server.Find(1).name);
    }

    [Fact]
    public void TopPlayers()
    {
        ReceptionTests.Login("Player");
        // Russian is selected so the name "Командир" is shown as sent, while the numbers in the
        // rows stay the same.
        LocalizedText.SelectLanguage(ELanguage.Russian);
        var v = SceneHelper.Create<TopPlayerView>("Top");
        Engine.Frames(2);
        Assert.Equal(new[] { "1 Nova 8000", "2 Hunter 5400", "3 Ghost 2500", "4 Командир 2000", "5 Player 1500" }, v.m_itemsTop5.Select(Row));
        // The my-position list is expected to hold the two rows above the player, the player, and
        // "- - -" for the slots past the last ranked account.
        Assert.Equal(new[] { "4 Командир 2000", "5 Player 1500", "6 Rex 300", "- - -", "- - -" }, v.m_itemsMyPos.Select(Row));
        // The content is expected to be fading in: alpha is partly up after two frames and reaches
        // 1 within about a second.
        Assert.InRange(v.m_content.alpha, 0.01f, 0.5f);
        Engine.Seconds(1.1f);
        Assert.Equal(1f, v.m_content.alpha);

        // Data younger than 180 s is drawn again without a fetch; older data is fetched anew.
        float fTime = Rc.Top5Info.DataTime;
        v.gameObject.SetActive(false);
        v.gameObject.SetActive(true);
        Engine.Frames(2);
        Assert.Equal(fTime, Rc.Top5Info.DataTime);
        // Moving DataTime back by 200 makes the data older than the 180 s limit, so re-enabling
        // the view must fetch again and give a later DataTime.
        Rc.Top5Info.DataTime -= 200;
        v.gameObject.SetActive(false);
        v.gameObject.SetActive(true);
        Engine.Frames(2);
        Assert.True(Rc.Top5Info.DataTime > fTime);
    }

    /// <summary>
    /// Joins position, name and XP with single spaces, which is the format of the expected rows
    /// above.
    /// </summary>
    static string Row(TopPlayerViewItem i) => i.m_position.text + " " + i.m_name.text + " " + i.m_xp.text;

    static string Buttons(SelectCharacterScreen s) =>
        string.Concat(new[] { s.m_startBtn, s.m_readyBtn, s.m_notReadyBtn }.Select(b => b.gameObject.activeSelf ? b.name + " " : ""));

    [Fact]
    public void GroupStart()
    {
        var s = Lobby("Commander");
        // Commander leads the group. Before being marked ready the host sees only Ready, and after
        // the press Start replaces it.
        Assert.Equal("Ready ", Buttons(s));
        s.OnPressStartReady();
        Engine.Frames(3);
        Assert.Equal("Start ", Buttons(s));
        s.OnPressStartBtn();
        Engine.Frames(3);
        Assert.Equal("Lobby", Application.loadedLevelName);
        // Starting the group match is expected to clear both members' ready flags on the server.
        Assert.Equal(new[] { false, false }, Server.group.ready);

        // A lone player goes to the lobby at once; in review mode a local match starts instead.
        s = Lobby();
        s.OnPressStartDeathmatch();
        Engine.Frame();
        Assert.Equal("Lobby", Application.loadedLevelName);
        s = Reload();
        // The key includes the running app version, so the flag only takes effect for that build.
        RemoteSettings.Set("AppleReviewMode_v" + Application.version, true);
        s.OnPressStartBtn();
        // The Start button is disabled at once. This stops a second press during the roughly
        // one-second delay before MechAngar hands over to "Map".
        Assert.False(s.m_startBtn.interactable);
        Assert.True(MMO.Client.Unity.NetSettings.IsLocalGame);
        Assert.NotNull(Game.Instance.NetGame);
        Engine.Seconds(0.9f);
        Assert.Equal("MechAngar", Application.loadedLevelName);
        Engine.Seconds(0.2f);
        Assert.Equal("Map", Application.loadedLevelName);
    }

    [Fact]
    public void GroupButtonStates()
    {
        // A member is reset to not ready on entry, then toggles.
        var s = Lobby("Nova");
        // On entry Nova's flag is reset, even if it was set before, so both group flags read
        // false.
        Assert.Equal(new[] { false, false }, Server.group.ready);
        Assert.Equal("Ready ", Buttons(s));
        s.OnPressStartReady();
        Engine.Frames(3);
        Assert.Equal("NotReady ", Buttons(s));
        s.OnPressStartReady();
        Engine.Frames(3);
        Assert.Equal("Ready ", Buttons(s));

        // A ready host sees nothing while a member is not ready.
        s = Lobby("Commander");
        // The member at index 1 is set not ready directly on the server. The host's own Ready
        // press then hides all three buttons.
        Server.group.ready[1] = false;
        s.OnPressStartReady();
        Engine.Frames(3);
        Assert.Equal("", Buttons(s));
    }

    static BuyCoinsDlg OpenCoins(SelectCharacterScreen s)
    {
        s.OnPressShowBuyGoldsDlg();
        // Works only after OnPressShowBuyGoldsDlg has activated the dialog, because
        // GetComponentInChildren skips inactive objects by default.
        return s.GetComponentInChildren<BuyCoinsDlg>();
    }

    [Fact]
    public void Coins()
    {
        var s = Lobby("Hunter");
        var dlg = OpenCoins(s);
        Assert.Equal(new[] { "$0.99", "$1.99", "$3.99", "$7.99", "$14.99" }, new[] { dlg.m_smallPrice, dlg.m_mediumPrice, dlg.m_bigPrice, dlg.m_big2xPrice, dlg.m_ultimatePrice }.Select(t => t.text));
        // Hunter has not used the medium pack's x20 bonus, so only the x20 panel shows on it.
        Assert.True(dlg.pnlMedium_x20.activeSelf && !dlg.pnlMedium_x15.activeSelf && !dlg.pnlMedium_x10.activeSelf);

        // The call with no argument opens the gold panel. The call with an amount then asks the
        // server to convert 2500.
        dlg.OnPressBuyGold();
        dlg.OnPressBuyGold(2500);
        Engine.Frames(2);
        Assert.Equal((250, 22500), (Server.Find("Hunter").money, Server.Find("Hunter").golds));
        Assert.False(On(dlg));
        // The analytics event is expected to carry the account level as the string "8".
        Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Name == "BuyGold" && (string)e.Data["user_level"] == "8");

        // A paid pack is credited through the server and uses up its x20 bonus.
        StoreStandIn.PayNextPurchase();
        OpenCoins(s).OnPressBuyMoney(1200);
        Engine.Frames(6);
        // Money goes from 250 to 1450, which is the 1200 just bought.
        Assert.Equal(1450, Server.Find("Hunter").money);
        Assert.True(Rc.Sales.medium_x20 && s.x2bonus.activeSelf);
        s = Reload();
        // The money is unchanged after a reload, so the credit was applied once on the server and
        // is not applied again.
        Assert.Equal(1450, Server.Find("Hunter").money);
        dlg = OpenCoins(s);
        // With medium's x20 now used and its x15 not, the medium pack moves on to the x15 panel.
        Assert.True(!dlg.pnlMedium_x20.activeSelf && dlg.pnlMedium_x15.activeSelf && !dlg.pnlMedium_x10.activeSelf);
    }

    [Fact]
    public void BonusPanels()
    {
        var s = Lobby();
        var dlg = OpenCoins(s);
        // These flags are set on the client only. Turning the dialog off and on makes it redraw
        // from them.
        Rc.Sales.small_x20 = Rc.Sales.big_x20 = Rc.Sales.ultra_x20 = Rc.Sales.ultra_x15 = true;
        dlg.gameObject.SetActive(false);
        dlg.gameObject.SetActive(true);
        // x15 goes to the largest pack with x20 used and x15 unused; the others with x20 used show x10.
        string Panels(GameObject x10, GameObject x15, GameObject x20) => (x10.activeSelf ? "10" : "") + (x15.activeSelf ? "15" : "") + (x20.activeSelf ? "20" : "");
        // Each string lists the active panels of one pack, in the order small, medium, big, big2,
        // ultra.
        Assert.Equal(new[] { "10", "20", "10", "20", "10" }, new[] {
            Panels(dlg.pnlSmall_x10, dlg.pnlSmall_x15, dlg.pnlSmall_x20), Panels(dlg.pnlMedium_x10, dlg.pnlMedium_x15, dlg.pnlMedium_x20),
            Panels(dlg.pnlBig_x10, dlg.pnlBig_x15, dlg.pnlBig_x20), Panels(dlg.pnlBig2_x10, dlg.pnlBig2_x15, dlg.pnlBig2_x20),
            Panels(dlg.pnlUltra_x10, dlg.pnlUltra_x15, dlg.pnlUltra_x20) });
        Rc.Sales.ultra_x15 = false;
        dlg.gameObject.SetActive(false);
        dlg.gameObject.SetActive(true);
        // Clearing ultra's x15 flag gives ultra the x15 panel, and big keeps x10.
        Assert.True(dlg.pnlUltra_x15.activeSelf && !dlg.pnlUltra_x10.activeSelf && !dlg.pnlBig_x15.activeSelf && dlg.pnlBig_x10.activeSelf);
        Rc.Sales.ultra_x15 = true;
        Rc.Sales.big_x20 = Rc.Sales.ultra_x20 = false;
        Rc.Sales.medium_x20 = true;
        dlg.gameObject.SetActive(false);
        dlg.gameObject.SetActive(true);
        // Medium is expected to show x10 and not x15 while ultra's x15 is still marked used.
        Assert.True(!dlg.pnlMedium_x15.activeSelf && dlg.pnlMedium_x10.activeSelf);
        Rc.Sales.big2_x20 = true;
        Rc.Sales.big_x20 = Rc.Sales.ultra_x20 = true;
        // When small, medium, big, big2 and ultra all have x20 marked used, the reloaded lobby
        // hides the x2bonus badge.
        Assert.False(Reload().x2bonus.activeSelf);
    }

    [Fact]
    public void Shortfalls()
    {
        // Rex has 5 money and 100 golds.
        var s = Lobby("Rex");
        var dlg = OpenCoins(s);
        dlg.OnPressBuyGold();
        // Asking to convert 7500 with 100 golds fails. The dialog then switches to the buy-money
        // panel, and the money stays at 5.
        dlg.OnPressBuyGold(7500);
        Engine.Frames(2);
        Assert.True(On(dlg) && On(dlg.m_buyMoneyDlg) && !On(dlg.m_buyGoldsDlg) && On(dlg.m_buyGoldsBtn));
        Assert.Equal(5, Server.Find("Rex").money);

        // The garage opens the coins dialog instead of sending; the battle panel opens it and sends.
        dlg.OnPressExit();
        s.OnOpenGarage();
        Engine.Frame();
        // One step past the current vehicle selects a vehicle Rex cannot afford, so the buy press
        // opens the coins dialog.
        s.m_garage.OnPressNext();
        Engine.Frame();
        s.m_garage.OnPressBuyVehicle();
        Assert.True(On(dlg) && On(s.m_garage.m_buyButton));
        dlg.OnPressExit();
        s.OnPressBack();
        Find<EquipToBattle>("MainPage/EquipToBattle").OnBuyMine();
        Engine.Frames(2);
        Assert.True(On(dlg));
        // The mine purchase went out but was refused, so Rex still has no item with weapon 52.
        Assert.Equal(0, Count("Rex", 52));
    }

    [Fact]
    public void BundleDialog()
    {
        var s = Lobby();
        s.pnlBundles.starterBundle.OnClick();
        var dlg = s.dlgBundle;
        Assert.True(On(dlg));
        Assert.Equal(("Winter pack", "$4.99"), (dlg.name.text, dlg.price.text));
        // The countdown is expected as two-digit hours, minutes and seconds, for example "05h 12m
        // 09s".
        Assert.Matches(@"^\d\dh \d\dm \d\ds$", dlg.timer.text);
        var rows = dlg.content.GetComponentsInChildren<bundledlg_item>();
        // Rows are name, then a space, then price text. The last two rows have empty names, so
        // they begin with the space.
        Assert.Equal(new[] { "Diamonds 100", "Winter hat 500", "Gold parachute 20", " 5", " 120" }, rows.Select(r => r.name.text + " " + r.textPrice.text));
        // Only the third row, the parachute, is expected to show its raw image.
        Assert.True(rows[2].rawimage.gameObject.activeSelf && !rows[1].rawimage.gameObject.activeSelf);

        StoreStandIn.PayNextPurchase();
        dlg.OnBuy_Click();
        Engine.Frames(4);
        Assert.False(On(dlg) || On(s.pnlBundles.starterBundle));
        // The bundle is expected to equip hat 5 and parachute 2 and to select vehicle 4, which the
        // body material on the next line confirms.
        Assert.Equal((5, 2, 4), (LocalStorage.Instance.m_hatId, LocalStorage.Instance.m_parachuteId, s.SelectedVehicle));
        Assert.Equal("tank_body_4", s.CurrVehicleView.m_bodyRenderer.materials[0].name);
        Assert.Equal((200, 1), (Server.Find("Player").money, Count("Player", 34)));
    }

    [Fact]
    public void StarterPack()
    {
        var s = Lobby();
        var banner = Find<StarterPackBanner>("MainPage/StarterPack");
        Assert.Equal((1f, "$0.99"), (banner.m_canvasGroup.alpha, banner.m_price.text));
        // The remaining time is expected to start with 21 or 22 hours.
        Assert.Matches(@"^2[12]:\d\d:\d\d$", banner.m_time.text);

        StoreStandIn.PayNextPurchase();
        banner.OnPressBuy();
        Engine.Frames(4);
        Assert.Equal(0f, banner.m_canvasGroup.alpha);
        // Buying the starter pack is expected to equip the winter hat at once and add a HatView
        // under the current vehicle.
        Assert.Equal((int)LocalStorage.ECustomItemId.WINTER_HAT, LocalStorage.Instance.m_hatId);
        Assert.NotNull(s.CurrVehicleView.GetComponentInChildren<HatView>());

        // Owning the hat keeps it hidden; another pack shows from the second day to the third.
        banner.gameObject.SetActive(false);
        banner.gameObject.SetActive(true);
        Assert.Equal(0f, banner.m_canvasGroup.alpha);
        banner.m_packType = ESalePackType.SALE_PACK;
        // 3 * 86400 - 2 = 259198, which is two seconds short of three days. The banner shows until
        // the account passes that mark, so after 3 simulated seconds it has hidden again.
        Rc.AccountCreateSecondsTime = 3 * 86400 - 2;
        banner.gameObject.SetActive(false);
        banner.gameObject.SetActive(true);
        Assert.Equal(1f, banner.m_canvasGroup.alpha);
        Engine.Seconds(3);
        Assert.Equal(0f, banner.m_canvasGroup.alpha);
    }

    [Fact]
    public void GarageBrowseBuyAndSelect()
    {
        var s = Lobby();
        var g = s.m_garage;
        s.OnOpenGarage();
        Engine.Frame();
        // The vehicle already in use shows neither Select nor Buy.
        Assert.False(On(g.m_selectButton) || On(g.m_buyButton));
        g.OnPressNext();
        Engine.Frame();
        Assert.True(On(g.m_selectButton) && !On(g.m_buyButton));
        g.OnPressNext();
        Engine.Frame();
        // The second vehicle along is not owned, so Buy shows with the hard-currency icon and the
        // price "50".
        Assert.True(!On(g.m_selectButton) && On(g.m_buyButton) && On(g.m_buyPriceHardIcon));
        Assert.Equal("50", g.m_buyPrice.text);
        Assert.Equal("tank_body_2", s.CurrVehicleView.m_bodyRenderer.materials[0].name);
        g.OnPressOpenHats();
        // Switching to hats hides Buy. Returning to skins shows it again for the same vehicle.
        Assert.False(On(g.m_buyButton));
        g.OnPressOpenSkins();
        Engine.Frame();
        Assert.True(On(g.m_buyButton));
        g.OnPressNext();
        Engine.Frame();
        Assert.False(On(g.m_buyButton));
        // Steps back from the third to the second vehicle, so the vehicle bought is 2 and the
        // money left is 50.
        g.OnPressBack();
        Engine.Frame();
        g.OnPressBuyVehicle();
        Engine.Frames(2);
        Assert.Equal((2, 50), (s.SelectedVehicle, Server.Find("Player").money));
        var items = g.m_skinPage.GetComponentsInChildren<VehileListItem>();
        // After the purchase the first three vehicles in the skin list count as active and the
        // last two do not.
        Assert.Equal("True True True False False", string.Join(" ", items.Select(v => v.IsActive)));

        g.OnPressOpenHats();
        g.OnPressSelectHat(3);
        // Picking an unowned hat shows Buy and disables the hats tab button while the hats page is
        // open.
        Assert.True(On(g.m_buyButton) && !g.m_btnHats.interactable);
        g.OnPressBuyVehicle();
        Engine.Frames(2);
        Assert.Equal(3, LocalStorage.Instance.m_hatId);
        Assert.False(On(g.m_selectButton));

        g.OnPressOpenParachutes();
        g.OnPressSelectCurrVehicle();
        // Selecting the current vehicle on the parachutes page is expected to leave parachute 0 in
        // place.
        Assert.Equal(0, LocalStorage.Instance.m_parachuteId);
        g.OnPressSelectParachute(2);
        // The preview material switches to the chosen parachute before it is bought.
        Assert.Equal("parachute_2", g.m_parachuteMaterial.mainTexture.name);
        g.OnPressBuyVehicle();
        Engine.Frames(2);
        Assert.Equal((2, 30), (LocalStorage.Instance.m_parachuteId, Server.Find("Player").money));
        g.OnPressSelectParachute(1);
        Engine.Frame();
        // Parachute 1 is not owned, so choosing it shows Buy in place of Select.
        Assert.True(On(g.m_buyButton) && !On(g.m_selectButton));
        s.OnPressBack();
        // Leaving the garage enables the hats tab again, while the skins tab stays disabled.
        Assert.True(g.m_btnHats.interactable && !g.m_btnSkins.interactable);
    }

    [Fact]
    public void VehicleBox()
    {
        var s = Lobby("Hunter");
        var box = Find<BuyVehicleDlg>("BuyVehicleDlg");
        // The box is opened through its lobby button's onClick, as a tap would open it.
        Find<Button>("MainPage/OpenBox").onClick.Invoke();
        box.OnStartBuy();
        Assert.False(On(box.m_buyBtn));
        box.OnSelect(1);
        // Waiting 2.1 s between the two picks lets the first stage finish before the second pick
        // is made.
        Engine.Seconds(2.1f);
        box.OnSelect(2);
        Engine.Seconds(0.2f);
        var view = box.m_pivots[1].GetComponentInChildren<TankView>();
        // The box result is random, so the test reads the last item the server added and accepts
        // vehicles 1, 2 or 4.
        int iBought = Server.Find("Hunter").items.Last().vehicle_id.Value;
        Assert.Contains(iBought, new[] { 1, 2, 4 });
        Assert.Equal("tank_body_" + iBought, view.m_bodyRenderer.materials[0].name);
        // The view appears under pivot 1, and pivot 0 stays empty.
        Assert.Null(box.m_pivots[0].GetComponentInChildren<TankView>());
        Assert.True(On(box.transform.Find("SelectionEffect(Clone)")));
        Assert.False(On(box.m_playBtn));
        Engine.Seconds(1);
        // The play button appears one second after the reveal. By then the vehicle has turned to
        // between 40 and 60 degrees around y.
        Assert.True(On(box.m_playBtn));
        Assert.InRange(view.transform.localRotation.eulerAngles.y, 40, 60);
    }

    [Fact]
    public void EquipToBattleBuys()
    {
        var s = Lobby();
        var e = Find<EquipToBattle>("MainPage/EquipToBattle");
        // Heal is owned (count "2"), so its price is hidden, while the helmet still shows its
        // price.
        Assert.True(On(e) && On(e.m_countHeal) && !On(e.m_priceHeal) && On(e.m_priceHelmet));
        Assert.Equal(("2", "Better than nothing"), (e.m_countHeal.text, e.m_message.text));
        e.OnBuyHelmet();
        e.OnBuyHelmet();
        Engine.Frames(2);
        Assert.Equal(("1", "One piece to go!"), (e.m_countHelmet.text, e.m_message.text));
        // Two presses before any reply are expected to buy a single helmet: the count is "1" and
        // one item with weapon 34 exists.
        Assert.Equal((95, 1), (Server.Find("Player").money, Count("Player", 34)));
        e.OnBuyHelmet();
        e.OnBuyArmor();
        Engine.Frames(2);
        // A third helmet press does not raise the count, and buying armor completes the set, which
        // changes the message.
        Assert.Equal(("1", "<color=#60F81C>You’re all set!</color>"), (e.m_countHelmet.text, e.m_message.text));

        // A used-up heal shows its price again and can be bought.
        Server.Find("Player").items.First(i => !i.weapon_id.IsNull && i.weapon_id.Value == 32).count = 0;
        e.OnBuyMine();
        Engine.Frames(2);
        Assert.True(On(e.m_priceHeal) && !On(e.m_countHeal));
        e.OnBuyHeal();
        Engine.Frames(2);
        Assert.Equal(1, Count("Player", 32));

        RemoteSettings.Set("EquipEnable", false);
        Reload();
        // With EquipEnable off, the panel is hidden after the reload.
        Assert.False(On(Find<EquipToBattle>("MainPage/EquipToBattle")));
    }

    /// <summary>
    /// The banners come from the manager under "MechAngar/Promo", in the order they are declared.
    /// </summary>
    static PromoBanner[] Banners => Find<PromoBannersManager>("Promo").m_banners;

    [Fact]
    public void PromoBanners()
    {
        var s = Lobby("Player", () => RemoteSettings.Set("PromoTank", true));
        Assert.True(On(Banners[0]) && !On(Banners[1]) && On(Find<Transform>("Promo/Bg")));
        Banners[0].GetComponent<Button>().onClick.Invoke();
        // Clicking the banner hides it and the shared backdrop at once, before the garage opens a
        // few frames later.
        Assert.False(On(Banners[0]) || On(Find<Transform>("Promo/Bg")));
        Engine.Frames(3);
        Assert.True(On(s.m_garage) && On(s.m_garage.m_buyButton));
        // The garage opens on the promoted tank, body 2, with Buy shown, since Player does not own
        // it.
        Assert.Equal("tank_body_2", s.CurrVehicleView.m_bodyRenderer.materials[0].name);
    }

    /// <summary>
    /// Names of the banners that are active in the hierarchy, joined with nothing between them. The
    /// result is empty when none show.
    /// </summary>
    static string Shown() => string.Concat(Banners.Where(On).Select(b => b.name));

    [Fact]
    public void BannerCountAndDelay()
    {
        Lobby("Player", () =>
        {
            RemoteSettings.Set("PromoTank", true);
            RemoteSettings.Set("PromoNews", true);
        });
        // Shown, then skipped for the delay while the next banner shows, then shown again.
        var shown = new List<string> { Shown() };
        for (int i = 0; i < 3; i++)
        {
            Reload();
            shown.Add(Shown());
        }
        // PromoTank and PromoNews take turns across the four visits: each banner is skipped for
        // its delay while the other shows.
        Assert.Equal(new[] { "PromoTank", "PromoNews", "PromoTank", "PromoNews" }, shown);
        // PromoTank was shown twice, so its stored show count is 2.
        Assert.Equal(2, PlayerPrefs.GetInt("PromoTank.showCount"));

        // Past its count it stays hidden until a new token.
        PlayerPrefs.SetInt("PromoTank.showCount", 3);
        // The count is pushed past its limit and the delay cleared, so only the count can hide the
        // banner.
        PlayerPrefs.SetInt("PromoTank.showDelay", 0);
        RemoteSettings.Set("PromoNews", false);
        Reload();
        Assert.Equal("", Shown());
        // A new token value is expected to reset the count, so the banner shows again.
        RemoteSettings.Set("PromoTank.token", "t2");
        Reload();
        Assert.Equal("PromoTank", Shown());

        // A tank the account owns is not offered.
        Lobby("Nova", () => RemoteSettings.Set("PromoTank", true));
        Assert.Equal("", Shown());
    }

    [Fact]
    public void Language()
    {
        Engine.Reset();
        Application.systemLanguage = SystemLanguage.Polish;
        var go = new GameObject("Lang");
        // The object stays inactive until its fields are filled, so its start-up logic runs with
        // the language views in place.
        go.SetActive(false);
        go.AddComponent<Button>();
        var b = go.AddComponent<ButtonSelectLanguage>();
        b.m_arLanguages = new[] { ELanguage.Russian, ELanguage.English, ELanguage.Polish }
            .Select(e => new LanguageContentView { m_eName = e, m_view = new GameObject(e.ToString()).transform }).ToArray();
        SceneHelper.Fill(b);
        go.SetActive(true);
        // With no saved choice the system language, Polish, is used, and only the Polish view is
        // active.
        Assert.Equal(ELanguage.Polish, LocalizedText.Language);
        Assert.Equal(new[] { false, false, true }, b.m_arLanguages.Select(l => l.m_view.gameObject.activeSelf));
        Assert.Equal("Gość", Game.Instance.LocalizeString("Guest"));

        go.GetComponent<Button>().onClick.Invoke();
        Assert.True(b.m_selectDlg.gameObject.activeSelf);
        b.OnSelectLanguage((int)ELanguage.Russian);
        Assert.False(b.m_selectDlg.gameObject.activeSelf);
        Assert.True(b.m_arLanguages[0].m_view.gameObject.activeSelf);
        Assert.Equal("Гость", Game.Instance.LocalizeString("Guest"));
        // A key with no translation, here "Ann", comes back unchanged.
        Assert.Equal("Ann", Game.Instance.LocalizeString("Ann"));

        // The saved choice wins over the system language.
        go.SetActive(false);
        // Turning the object off and on re-runs its start-up with Polish still the system
        // language, but the stored Russian choice is kept.
        go.SetActive(true);
        Assert.Equal(ELanguage.Russian, LocalizedText.Language);
    }

    [Fact]
    public void Controls()
    {
        Engine.Reset();
        var sel = SceneHelper.Create<ControlSelector>("Controls");
        var p0 = SceneHelper.Create<ControlsPanel>("Panel0");
        var p1 = SceneHelper.Create<ControlsPanel>("Panel1");
        // Panel 1 takes id 1 and panel 0 keeps id 0, so each selection shows exactly one panel.
        p1.m_iId = 1;
        // Button 1 is moved to a known spot, so the test can check that the selector marker jumps
        // to the chosen button.
        sel.m_arButtons[1].transform.position = new Vector3(5, 0, 0);
        Engine.Frame();
        Assert.True(p0.gameObject.activeSelf && !p1.gameObject.activeSelf);

        sel.OnSelect(1);
        Assert.Equal(1, PlayerPrefs.GetInt(GameSettings.PlayerPrefs_ControlId));
        // Selecting 1 stores the id in PlayerPrefs, moves the marker onto button 1 and swaps which
        // panel is active.
        Assert.Equal(new Vector3(5, 0, 0), sel.m_selector.position);
        Assert.True(!p0.gameObject.activeSelf && p1.gameObject.activeSelf);
    }
}
