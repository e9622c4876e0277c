// The battle through the HUD and level objects against the server's match, and
// the rules they rest on (slot states, which team a bar follows, the result message by place).
using System.Linq;
using Core;
using Core.Weapon;
using LevelObjects;
using MMO.Client.Unity.World.Rules;
using MMO.Common.World.Rules;
using Server;
using StaticData;
using UI;
using UI.Battle;
using UnityEngine;
using UnityEngine.Analytics;
using Utils.UiAnim;
using Xunit;

public class BattleTests
{
    /// <summary>The map's rules and final dialog, as the Map scene holds them.</summary>
    static GameRules MapRules()
    {
        // The dialog starts hidden; MatchResultSharedAndLeft expects the match end to show it.
        var dlg = SceneHelper.Create<GameFinalDlg>("FinalDlg");
        dlg.gameObject.SetActive(false);
        var rules = new GameObject("Rules").AddComponent<GameRules>();
        rules.m_finalDlg = dlg;
        // The next line needs m_playerPref and its Camera3d to be set once Fill has run.
        SceneHelper.Fill(rules);
        rules.m_playerPref.Camera3d.transform.localPosition = new Vector3(0, 10, -10);
        return rules;
    }

    /// <summary>Logged in with these weapons owned, the match connected, the map loaded: the
    /// listener enters the world.</summary>
    static Reception Enter(string strName, params int[] weapons)
    {
        Reception server = ReceptionTests.Login(strName);
        foreach (int id in weapons)
            server.Find(strName).items.Add(new item { weapon_id = id, count = 2 });
        Game.Instance.Init(new GameSettings());
        MapRules();
        // The listener comes last, after login, game settings and map rules are in place;
        // WorldEnteredAndListenerGone expects it to enter the world and be gone within 3 frames.
        SceneHelper.Create<EnterToWorldListener>("EnterToWorld");
        return server;
    }

    /// <summary>
    /// Read through Game.Instance each time, so it follows whatever rules object is current and is
    /// null before one exists.
    /// </summary>
    static Player Me => Game.Instance.Rules.LocalPlayer;

    static GameObject Env(float x, float z)
    {
        var env = SceneHelper.Create<DestructibleEnv>("Env");
        env.transform.position = new Vector3(x, 0, z);
        return env.gameObject;
    }

    [Fact]
    public void PoolShowsCellsAroundThePlayer()
    {
        // No login here: the pool needs only the map rules and a local player.
        Engine.Reset();
        MapRules().LocalPlayer = SceneHelper.Create<Player>("Player");
        SceneHelper.Create<DestructibleEnvPoolObj>("Pool");
        GameObject near = Env(15, 25), far = Env(200, 300);
        Engine.Seconds(0.25f);
        Assert.True(near.activeSelf && !far.activeSelf);
        Me.transform.position = new Vector3(205, 0, 290);
        Engine.Seconds(0.15f);
        Assert.True(!near.activeSelf && far.activeSelf);
    }

    [Fact]
    public void WorldEnteredAndListenerGone()
    {
        Reception server = Enter("Tester");
        Engine.Frames(3);
        Assert.Null(Engine.Find("EnterToWorld"));
        Assert.Equal(new Vector3(15, 0, 10), Me.transform.position);
        Assert.Equal(1, Game.Instance.NetGame.Avatar.Team);
        // With no weapons owned, the fighter carries only weapon 14; that weapon's icon is the
        // first one the active-slot view shows in SlotsUseDropAndShowTheWeapons.
        Assert.Equal(new[] { 14 }, server.fighters.Single().weapons.Select(w => w.m_iWeaponId));
    }

    static LocalPlayerWeaponSlot Slot(ESlotType type)
    {
        var slot = SceneHelper.Create<LocalPlayerWeaponSlot>(type.ToString());
        slot.m_type = type;
        // The cooldown image is made a filled image, the kind whose fillAmount the tests read as
        // cooldown progress.
        slot.m_cooldown.type = UnityEngine.UI.Image.Type.Filled;
        return slot;
    }

    [Fact]
    public void SlotsUseDropAndShowTheWeapons()
    {
        // Weapon 32 fills the item slot (count "2") and weapon 3 the primary slot ("5/15"); the
        // active view starts on weapon 14.
        Reception server = Enter("Tester", 32, 3);
        LocalPlayerWeaponSlot item = Slot(ESlotType.ITEM), primary = Slot(ESlotType.PRIMARY);
        var active = SceneHelper.Create<LocalPLayerActiveSlotView>("Active");
        var sniper = SceneHelper.Create<SniperAutoAttackIndicator>("Sniper");
        Engine.Frames(4);
        Assert.Equal("2", item.m_bulletsCount.text);
        Assert.Equal("5/15", primary.m_bulletsCount.text);
        Assert.Equal(Factory.Instance.m_weapons[14].m_icon, active.m_icon.sprite);

        item.OnActivate();
        Engine.Frames(2);
        Assert.Equal("1", item.m_bulletsCount.text);
        // Just after use the cooldown is close to full, above 0.9.
        Assert.True(item.m_cooldown.fillAmount > 0.9f);

        primary.OnActivate();
        Engine.Seconds(0.5f);
        Assert.Equal(Factory.Instance.m_weapons[3].m_icon, active.m_icon.sprite);
        // At 0.5 s the sniper indicator is about half full. By 1.1 s the magazine has gone from 5
        // to 4, and the primary cooldown has just restarted.
        Assert.InRange(sniper.m_progress.fillAmount, 0.45f, 0.55f);
        Engine.Seconds(0.6f);
        Assert.Equal("4/15", primary.m_bulletsCount.text);
        Assert.InRange(primary.m_cooldown.fillAmount, 0.8f, 1f);

        item.DropWeapon();
        Engine.Frames(3);
        // Dropping removes weapon 32 from the server's fighter; the slot dims to half alpha, stops
        // taking input, clears its count and hides the drop button.
        Assert.DoesNotContain(server.fighters[0].weapons, w => w.m_iWeaponId == 32);
        Assert.True(item.m_canvasGroup.alpha == 0.5f && !item.m_canvasGroup.interactable && item.m_bulletsCount.text == "");
        Assert.False(item.m_dropWeapon.gameObject.activeSelf);
    }

    [Fact]
    public void SlotStates()
    {
        Reception server = Enter("Tester", 4, 20);
        LocalPlayerWeaponSlot rocket = Slot(ESlotType.PRIMARY), grenade = Slot(ESlotType.GRENADE), empty = Slot(ESlotType.ITEM);
        Engine.Frames(4);
        Slot(ESlotType.PISTOL).DropWeapon();
        Engine.Frames(3);
        Assert.Equal(3, server.fighters[0].weapons.Count);
        // A slot with no weapon is dimmed, not interactable and shows a black icon; the rocket
        // slot stays at full alpha but also does not take input.
        Assert.True(empty.m_canvasGroup.alpha == 0.5f && !empty.m_canvasGroup.interactable && empty.m_icon.color == Color.black);
        Assert.True(!rocket.m_canvasGroup.interactable && rocket.m_canvasGroup.alpha == 1f);

        // Full alpha between shots; a use while reloading is refused.
        grenade.OnActivate();
        Engine.Frames(2);
        Assert.True(grenade.m_canvasGroup.alpha == 1f && grenade.m_bulletsCount.text == "1" && grenade.m_cooldown.fillAmount > 0.9f);
        grenade.OnActivate();
        Engine.Seconds(2.1f);
        // The second use came during reload: after 2.1 s the count is still "1" and the cooldown
        // is back to 0.
        Assert.True(grenade.m_bulletsCount.text == "1" && grenade.m_cooldown.fillAmount == 0);

        // Used up, then the same weapon gets ammo again: the slot shows it again.
        grenade.OnActivate();
        Engine.Frames(2);
        Assert.True(grenade.m_icon.color == Color.black && !grenade.m_dropWeapon.gameObject.activeSelf);
        // Ammo is set on the local weapon directly, not through the server, and the slot is
        // expected to notice within 2 frames.
        Me.Weapons.First(w => w != null && w.Slot.Type == ESlotType.GRENADE).BaseWeapon.StorageBulletsCount = 1;
        Engine.Frames(2);
        Assert.True(grenade.m_icon.color == Color.white && grenade.m_dropWeapon.gameObject.activeSelf && grenade.m_bulletsCount.text == "1");
    }

    [Fact]
    public void RadarPlacesPlayerAndZones()
    {
        Enter("Tester");
        var zone = SceneHelper.Create<GameZone>("Zone");
        Radar mini = SceneHelper.Create<Radar>("Radar"), big = SceneHelper.Create<Radar>("BigMap");
        big.m_bigMapMode = true;
        Engine.Seconds(0.8f);
        // The mini radar puts the view at (81.4, -12.4). The big map gives the negated offset with
        // the view turned 180 degrees about z.
        Near(new Vector3(81.4f, -12.4f, 0), mini.m_view.transform.localPosition);
        Near(new Vector3(-81.4f, 12.4f, 0), big.m_view.transform.localPosition);
        Assert.Equal(180f, big.m_view.transform.rotation.eulerAngles.z, 2);
        Near(new Vector3(-50.4f, 74.4f, 0), mini.m_safeZone.localPosition);
        // 198.4 is 80 times 2.48, the same scale the later check applies to zone.radius. After a
        // further 1 s the radius is below 80 and the mini radar's zone size follows it.
        Near(new Vector3(198.4f, 198.4f, 0), big.m_deathZone.sizeDelta);
        Engine.Seconds(1f);
        Assert.Equal(zone.radius * 2.48f, mini.m_deathZone.sizeDelta.x, 2);
        Assert.True(zone.radius < 80 && zone.centerX < 50);
    }

    /// <summary>
    /// Matches within 0.01 in length; on failure the message shows the actual vector.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, actual.ToString());

    static TeamScoreProgressView Bar(bool bFriend)
    {
        var bar = SceneHelper.Create<TeamScoreProgressView>(bFriend ? "Friend" : "Other");
        bar.m_isFriend = bFriend;
        return bar;
    }

    [Fact]
    public void TeamBarsFollowTheScores()
    {
        Enter("Tester");
        TeamScoreProgressView friend = Bar(true), other = Bar(false);
        Engine.Frames(3);
        // Both bars start at "0" with an empty fill. At 1.2 s the friendly team shows "2" and a
        // fill of 0.02, so a full bar is 100 points, and the other team shows "1".
        Assert.True(friend.m_cout.text == "0" && friend.m_progress.fillAmount == 0);
        Engine.Seconds(1.2f);
        Assert.Equal("2", friend.m_cout.text);
        Assert.Equal(0.02f, friend.m_progress.fillAmount, 3);
        Assert.Equal("1", other.m_cout.text);
    }

    [Fact]
    public void TeamRow()
    {
        // No login is needed here: the row fills its texts straight from the PlayerInfo, and the
        // true flag shows the selection mark.
        Engine.Reset();
        var row = SceneHelper.Create<TeamListElement>("Row");
        row.Init(new PlayerInfo { Name = "Ann", Kills = 3, Deads = 1, Golds = 5, Xp = 120 }, true);
        Assert.Equal("Ann 3 1 5 120", string.Join(" ", new[] { row.m_name, row.m_kills, row.m_death, row.m_golds, row.m_xp }.Select(t => t.text)));
        Assert.True(row.m_selected.gameObject.activeSelf);
    }

    [Fact]
    public void HitTextFollowsTheWorldPoint()
    {
        Enter("Tester");
        Engine.Frames(3);
        var hit = SceneHelper.Create<HitText>("Hit");
        // Without text effects or random shift, the hit text sits exactly on the projected point.
        hit.m_damage.m_effects = new TextChangeEffect[0];
        hit.m_randomShiftPos = 0;
        var point = new Vector3(15, 0, 30);
        hit.SetText(point, "25");
        Camera camera = Me.Camera3d.Camera;
        Assert.Equal("25", hit.m_damage.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(camera.WorldToScreenPoint(point), hit.transform.position);
        Vector3 before = hit.transform.position;
        // The camera belongs to the player, so moving the player 5 to the right makes the fixed
        // world point slide left on screen; one frame later the text is expected to have followed
        // it.
        Me.transform.position += new Vector3(5, 0, 0);
        Engine.Frame();
        Assert.Equal(camera.WorldToScreenPoint(point), hit.transform.position);
        Assert.True(hit.transform.position.x < before.x);
    }

    [Fact]
    public void MatchResultSharedAndLeft()
    {
        Reception server = Enter("Tester");
        // The ads manager is set up before the match ends; the exit at the end is expected to log
        // RequestShowAds.
        Utils.AdsManager.Instance.Init();
        // By 51 s the server's match has ended and the final dialog is showing the result.
        Engine.Seconds(51f);
        var dlg = Game.Instance.Rules.m_finalDlg;
        Assert.True(dlg.gameObject.activeSelf);
        // The texts read in order: name, rank, kills, gold, money, xp, message. The 200 xp shown
        // also lands on the server account.
        Assert.Equal("Tester #1 10 3 500 200 Victory Royale!", string.Join(" ", new[] { dlg.m_playerName, dlg.m_rank, dlg.m_kills,
            dlg.m_addGolds, dlg.m_addMoney, dlg.m_addXp, dlg.m_message }.Select(t => t.text)));
        Assert.Equal(200, server.Find("Tester").xp);
        // The general battle-end event comes first, then the win event.
        Assert.Equal(new[] { "on_battle_end", "on_battle_end_win" }, Analytics.Events.Select(e => e.Name).Where(n => n.StartsWith("on_battle")));

        dlg.OnPressShare();
        Engine.Seconds(1.1f);
        // About 1.1 s after Share, exactly one capture has been taken and one .png file passed to
        // sharing.
        Assert.EndsWith(".png", NativeShare.Shares.Single());
        Assert.Single(ScreenCapture.Captures);

        // The hangar scene is registered before the exit, which is expected to load it by the name
        // MechAngar.
        Engine.RegisterScene("MechAngar", () => new GameObject("Hangar"));
        dlg.OnPressExit();
        Engine.Frame();
        Assert.NotNull(Engine.Find("Hangar"));
        // Leaving clears the network game and the rules and removes the fighter from the server.
        Assert.True(Game.Instance.NetGame == null && Game.Instance.Rules == null);
        Assert.Empty(server.fighters);
        Assert.Contains(Analytics.Events, e => e.Name == "RequestShowAds");
    }

    [Fact]
    public void ResultMessageByPlace()
    {
        ReceptionTests.Login("Tester");
        var dlg = SceneHelper.Create<GameFinalDlg>("Final");
        // Place 5 gets the consolation message.
        dlg.Init(new MMO.Common.NetData.PlayerGameResult { m_place = 5 });
        Assert.Equal("BETTER LUCK NEXT TIME!", dlg.m_message.text);
        dlg.Init(new MMO.Common.NetData.PlayerGameResult { m_place = 6 });
        // Over the two results, places 5 and 6, exactly one win event is expected.
        Assert.Equal(1, Analytics.Events.Count(e => e.Name == "on_battle_end_win"));
    }
}
