using System.Linq;
using Core;
using Reseption;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void J40_Language()
    {
        Engine.Reset();
        Application.systemLanguage = SystemLanguage.Polish;
        var go = new GameObject("Lang");
        go.SetActive(false);
        go.AddComponent<Button>();
        var b = go.AddComponent<ButtonSelectLanguage>();
        b.m_arLanguages = new[] { ELanguage.Russian, ELanguage.English, ELanguage.Polish }
            .Select(e => new LanguageContentView { m_eName = e, m_view = new GameObject(e.ToString()).transform }).ToArray();
        SceneHelper.Fill(b);
        go.SetActive(true);
        Assert.Equal(ELanguage.Polish, LocalizedText.Language);
        Assert.Equal(new[] { false, false, true }, b.m_arLanguages.Select(l => l.m_view.gameObject.activeSelf));
        Assert.Equal("Gość", Game.Instance.LocalizeString("Guest"));

        go.GetComponent<Button>().onClick.Invoke();
        Assert.True(b.m_selectDlg.gameObject.activeSelf);
        b.OnSelectLanguage((int)ELanguage.Russian);
        Assert.False(b.m_selectDlg.gameObject.activeSelf);
        Assert.True(b.m_arLanguages[0].m_view.gameObject.activeSelf);
        Assert.Equal("Гость", Game.Instance.LocalizeString("Guest"));
        Assert.Equal("Ann", Game.Instance.LocalizeString("Ann"));

        // The saved choice wins over the system language.
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal(ELanguage.Russian, LocalizedText.Language);
    }

    static string Row(TopPlayerViewItem i) => i.m_position.text + " " + i.m_name.text + " " + i.m_xp.text;

    [Fact]
    public void J26_TopPlayers()
    {
        ReceptionTests.Login("Player");
        LocalizedText.SelectLanguage(ELanguage.Russian);
        var v = SceneHelper.Create<TopPlayerView>("Top");
        Engine.Frames(2);
        Assert.Equal(new[] { "1 Nova 8000", "2 Hunter 5400", "3 Ghost 2500", "4 Командир 2000", "5 Player 1500" }, v.m_itemsTop5.Select(Row));
        Assert.Equal(new[] { "4 Командир 2000", "5 Player 1500", "6 Rex 300", "- - -", "- - -" }, v.m_itemsMyPos.Select(Row));
        Assert.InRange(v.m_content.alpha, 0.01f, 0.5f);
        Engine.Seconds(1.1f);
        Assert.True(v.m_content.alpha > 1);

        // Data younger than 180 s is drawn again without a fetch; older data is fetched anew.
        var top = RcClient.Instance.Rc.Top5Info;
        float fTime = top.DataTime;
        v.gameObject.SetActive(false);
        v.gameObject.SetActive(true);
        Engine.Frames(2);
        Assert.Equal(fTime, top.DataTime);
        top.DataTime -= 200;
        v.gameObject.SetActive(false);
        v.gameObject.SetActive(true);
        Engine.Frames(2);
        Assert.True(top.DataTime > fTime);
    }

    [Fact]
    public void J41_Controls()
    {
        Engine.Reset();
        var sel = SceneHelper.Create<ControlSelector>("Controls");
        var p0 = SceneHelper.Create<ControlsPanel>("Panel0");
        var p1 = SceneHelper.Create<ControlsPanel>("Panel1");
        p1.m_iId = 1;
        sel.m_arButtons[1].transform.position = new Vector3(5, 0, 0);
        Engine.Frame();
        Assert.True(p0.gameObject.activeSelf && !p1.gameObject.activeSelf);

        sel.OnSelect(1);
        Assert.Equal(1, PlayerPrefs.GetInt(GameSettings.PlayerPrefs_ControlId));
        Assert.Equal(new Vector3(5, 0, 0), sel.m_selector.position);
        Assert.True(!p0.gameObject.activeSelf && p1.gameObject.activeSelf);
    }
}
