// Clans, custom games, friends and server questions through
// their screens against the server stand-in.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MMO.Client.Unity.Reseption;
using Reseption;
using Server;
using UI;
using UI.Clan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ReceptionTests
{
    static Rc Rc => RcClient.Instance.Rc;

    /// <summary>A fresh engine and server, and the account logged in.</summary>
    public static Reception Login(string strName)
    {
        Engine.Reset();
        Reception server = Reception.Start();
        new GameObject("RcClient").AddComponent<RcClient>().Connect(strName, null);
        // Two frames let the connect request and its reply complete before the state is checked.
        Engine.Frames(2);
        Assert.Equal(ERcConnectState.Connected, Rc.ConnectState);
        return server;
    }

    /// <summary>
    /// One entry for each direct child, in sibling order. A child without the component gives null.
    /// </summary>
    static List<T> Rows<T>(Transform list) where T : Component =>
        Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<T>()).ToList();

    [Fact]
    public void ClansTopMyClanKickLeaveAndCreate()
    {
        Reception server = Login("Nova");
        var dlg = SceneHelper.Create<ClanDlg>("Clan");
        // The dialog is held inactive while its pages are wired up, so on activation it starts
        // with both pages assigned.
        dlg.gameObject.SetActive(false);
        var row = SceneHelper.Create<TopClansViewItem>("TopRow");
        row.gameObject.AddComponent<Image>();
        var top = SceneHelper.Create<TopClansView>("Top", dlg.transform);
        top.m_listItem = row;
        var my = SceneHelper.Create<MyClanInfo>("My", dlg.transform);
        my.m_members.m_memListPref.gameObject.AddComponent<Image>();
        dlg.m_topClansPage = top.transform;
        dlg.m_myClanPage = my.transform;
        dlg.gameObject.SetActive(true);
        Engine.Frames(2);

        Assert.True(dlg.m_myClanBtn.interactable && !dlg.m_createClanBtn.interactable);
        // Each row is position, name, member count and respect.
        Assert.Equal(new[] { "1 Iron Wolves 2 8300", "2 Night Owls 1 2500" },
            Rows<TopClansViewItem>(top.transform).Select(r => r.m_position.text + " " + r.m_name.text + " " + r.m_mambers.text + " " + r.m_respect.text));

        dlg.OnPressMyClan();
        Engine.Frames(2);
        Assert.Equal("Iron Wolves    Level: 1\nRespect: 8300\nLeader: Nova", my.m_info.text);
        var members = Rows<MembersListItem>(my.m_members.transform);
        Assert.Equal(new[] { "Nova", "Rex" }, members.Select(m => m.m_name.text));
        // Nova leads the clan, so every member row, including Nova's own, shows a kick button.
        Assert.All(members, m => Assert.True(m.m_kick.gameObject.activeSelf));

        members[1].OnPressKick();
        Engine.Frames(3);
        // The server is expected to use -1 for a player with no clan.
        Assert.Equal(-1, server.Find("Rex").clan);
        Assert.Equal(new[] { "Nova" }, Rows<MembersListItem>(my.m_members.transform).Select(m => m.m_name.text));

        my.OnPressLeave();
        Engine.Frames(2);
        Assert.False(dlg.gameObject.activeSelf);
        Assert.Equal(-1, Rc.ClanId);
        // Nova was the last member, so leaving also removes the clan from the server and closes
        // the dialog.
        Assert.DoesNotContain(server.clans, c => c.name == "Iron Wolves");

        dlg.gameObject.SetActive(true);
        // Without a clan, Create is enabled and My Clan is disabled.
        Assert.True(dlg.m_createClanBtn.interactable && !dlg.m_myClanBtn.interactable);
    }

    static string CreateClan(string strName, string strShort)
    {
        var dlg = SceneHelper.Create<CreateClanDlg>("CreateClan");
        dlg.m_clanName.text = strName;
        dlg.m_clanShortName.text = strShort;
        dlg.OnPressCreateClan();
        // The form is locked while the request is in flight and unlocked once the reply arrives.
        Assert.False(dlg.m_group.interactable);
        Engine.Frames(2);
        Assert.True(dlg.m_group.interactable);
        // Returns the error text while the dialog stays open, or "closed" after a success has
        // closed it.
        return dlg.gameObject.activeSelf ? dlg.m_err.text : "closed";
    }

    [Fact]
    public void CreateClanAnswers()
    {
        Login("Player");
        // Player is refused for not being VIP. The later cases log in as Hunter, who passes that
        // check.
        Assert.Equal("You Not VIP!", CreateClan("Red Star", "RS"));
        Reception server = Login("Hunter");
        Assert.Equal("Invalid symbol in NAME!", CreateClan("Red*Star", "RS"));
        // The lower-case "iron wolves" is expected to clash with "Iron Wolves".
        Assert.Equal("A clan with that NAME already exists!", CreateClan("iron wolves", "RS"));
        Assert.Equal("Invalid symbol in SHORT NAME!", CreateClan("Red Star", "R-S"));
        Assert.Equal("A clan with that SHORT NAME already exists!", CreateClan("Red Star", "IW"));
        Assert.Equal("closed", CreateClan("Red Star", "RS"));
        Assert.Equal(server.clans.Single(c => c.name == "Red Star").id, Rc.ClanId);
        // Once Hunter has created Red Star, a second creation is expected to get the generic
        // error.
        Assert.Equal("Unknown error!:( Relogin or try later.", CreateClan("Blue Star", "BS"));
    }

    [Fact]
    public void CustomGamesListPingJoinAndCreate()
    {
        Reception server = Login("Player");
        var dlg = SceneHelper.Create<CustomGameDlg>("Custom");
        // A frame a step of real time, so the ping's 2 s limit holds on a busy machine.
        for (int i = 0; i < 300 && dlg.m_gameListLocker.gameObject.activeSelf; i++) { Engine.Frame(); Thread.Sleep(20); }

        Assert.Equal(new[] { "Europe", "America" }, dlg.m_cgRegion.options.Select(o => o.text));
        // Every measured ping must fall between 1 and 2000 ms.
        Assert.All(Rc.GameServers, s => Assert.InRange(s.ping, 1, 2000));
        var rows = Rows<GameListItem>(dlg.m_gameList);
        Assert.Equal(new[] { "Hunter Desert 3/10 False", "Nova Winter 1/4 True" },
            rows.Select(r => r.m_gameName.text + " " + r.m_mapName.text + " " + r.m_playersCount.text + " " + r.m_lockIcon.gameObject.activeSelf));
        Assert.Equal(Rc.GameServers[0].ping.ToString(), rows[0].m_ping.text);

        rows[1].OnPressJoin();
        Assert.True(dlg.m_enterPasswordDlg.gameObject.activeSelf);
        dlg.m_password.text = "wolf";
        dlg.OnPressOkPasswordDlg();
        Engine.Frames(4);
        // The locked room already had one player. After the right password it has two.
        Assert.Equal(2, server.rooms.Single(r => r.info.m_guid == "room-locked").info.m_player);

        dlg.OnPressCreateNewGame();
        Assert.True(dlg.m_createGamePage.gameObject.activeSelf);
        // AddOptions appends to the dropdowns. The test expects the created room to use 8 players
        // and the Desert map.
        dlg.m_cgMaxPlayers.AddOptions(new List<string> { "8" });
        dlg.m_cgMap.AddOptions(new List<string> { "Desert" });
        dlg.OnPressCreateGame();
        Engine.Frames(2);
        // The charge for creating the room is reflected the same way on the client and the server,
        // which both show 90.
        Assert.Equal(90, Rc.Money);
        Assert.Equal(90, server.Find("Player").money);
        var room = server.rooms.Last().info;
        Assert.Equal("Player Desert Europe 1/8", room.m_name + " " + room.m_map + " " + room.m_region + " " + room.m_player + "/" + room.m_maxPlayer);
    }

    [Fact]
    public void FriendsOnlineAndUnreadBadge()
    {
        Login("Player");
        var dlg = SceneHelper.Create<FriendsDlg>("Friends");
        Engine.Frame();
        Assert.Equal("Friends online: 2/3", dlg.m_onlineStatus.text);
        Assert.True(dlg.m_unreadableMessage.gameObject.activeSelf);
        dlg.OnPressOpenList();
        // Opening the list is expected to leave the list view inactive in this setup.
        Assert.False(dlg.m_listView.gameObject.activeSelf);
    }

    [Fact]
    public void ServerQuestionsAnsweredOneAfterAnother()
    {
        Reception server = Login("Player");
        var dlg = SceneHelper.Create<ServerQuestionMessage>("Question");
        // As the lobby screen does: the first queued question now, later ones as they are pushed.
        var task = Rc.Tasks.Single();
        // The queued question is removed before it is shown by hand, so only the pushed later
        // question uses the event handler.
        Rc.Tasks.Remove(task);
        dlg.Show(task.m_text, task.m_guid);
        Rc.OnServerQuestionTask += t => dlg.Show(t.m_text, t.m_guid);
        Assert.Equal("Do you like the new desert map?", dlg.m_message.text);

        dlg.OnPressOk();
        // Answering hides the dialog at once. The next question is pushed two frames later.
        Assert.False(dlg.gameObject.activeSelf);
        Engine.Frames(2);
        Assert.True(dlg.gameObject.activeSelf);
        Assert.Equal("Would you play a team mode?", dlg.m_message.text);

        dlg.OnPressCancel();
        Engine.Frames(2);
        Assert.False(dlg.gameObject.activeSelf);
        // OK is recorded as true and Cancel as false, each under its question's id.
        Assert.Equal(new Dictionary<string, bool> { { "q-map", true }, { "q-mode", false } }, server.Find("Player").answers);
    }
}
