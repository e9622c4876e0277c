using System.Linq;
using Core;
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
}
