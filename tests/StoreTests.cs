using System.Linq;
using Fabric.Answers;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Utils;
using Utils.Analytics;
using Xunit;
using UA = UnityEngine.Analytics.Analytics;

public class StoreTests
{
    static object Reported() { return UA.Events.Last(e => e.Name == "RequestShowAds").Data["networkId"]; }

    [Fact]
    public void J33_AdsShowByPrioritySkipVipKeepStartDelayAndReport()
    {
        Engine.Reset();
        SceneHelper.Create<Reseption.RcClient>("RcClient");
        RemoteSettings.Set("ADS_StartDelay", 5);
        var ads = new AdsManager();
        Assert.False(ads.Show());
        Assert.Equal("PELSARA Ad Network", Reported());

        ads.Init();
        Assert.True(ads.IsReady() && ads.ShowInStart());
        Assert.Equal(new[] { "YOUR_ADMOB_INTERSTITIAL_UNIT_ID" }, InterstitialAd.Shown);
        Assert.Equal("AdMob", Reported());
        Assert.False(ads.ShowInStart());

        RemoteSettings.Set("ADS_AdMob_Priority", 3);
        Engine.Seconds(5.1f);
        Assert.True(ads.ShowInStart());
        Assert.Equal(new[] { "video" }, Advertisement.Shown);
        Assert.Equal("UnityAds", Reported());

        PlayerPrefs.SetInt("impecxcc", 1);
        Assert.True(ads.Show());
        Assert.Equal(2, InterstitialAd.Shown.Count + Advertisement.Shown.Count);
    }

    [Fact]
    public void J34_AnalyticsEventsReachBothServices()
    {
        Engine.Reset();
        var am = new AnalyticsManager();
        am.Init("player7");
        am.OnBuyHat("cap", 50, true, false);
        am.OnBuyParachute("wing", 30, false, true);
        am.OnStartBattle();
        Assert.Equal("player7", UA.UserId);
        Assert.Equal(new[] { "BuyHat_Prem", "BuyParachute", "start_battle" }, UA.Events.Select(e => e.Name));
        Assert.Equal(UA.Events.Select(e => e.Name), Answers.Events.Select(e => e.Name));
        Assert.Equal((50, 0), ((int)UA.Events[0].Data["money"], (int)UA.Events[0].Data["golds"]));
        Assert.Equal((0, 30, true), ((int)Answers.Events[1].Data["money"], (int)Answers.Events[1].Data["golds"], (bool)Answers.Events[1].Data["vip"]));
    }
}
