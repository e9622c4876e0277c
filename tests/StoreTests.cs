using System.Collections.Generic;
using System.Linq;
using Fabric.Answers;
using GoogleMobileAds.Api;
using MMO.Common;
using Reseption;
using Server;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Utils;
using Utils.Analytics;
using Xunit;
using UA = UnityEngine.Analytics.Analytics;

public class StoreTests
{
    static IAP Store(List<IOperationHandler> done)
    {
        var iap = new IAP { onOperationComplete = done.Add };
        iap.Init();
        Engine.Frame();
        return iap;
    }

    [Fact]
    public void StorePricesRefusesUnpaidCreditsPaidPackAndBundleRefusesAlteredReceipt()
    {
        Reception server = ReceptionTests.Login("Player");
        var done = new List<IOperationHandler>();
        IAP iap = Store(done);
        Assert.True(iap.Inited);
        Assert.Equal(new[] { "$0.99", "$4.99" }, new[] { iap.GetPrice(iap.GOLDS_PACK_SMALL), iap.GetPrice("bundle_winter") });
        var account = server.Find("Player");

        iap.TryBuy(iap.GOLDS_PACK_SMALL);
        Engine.Frames(3);
        Assert.Equal(100, account.money);
        Assert.Empty(done);
        Assert.False(IAP.IsVipUser());

        StoreStandIn.PayNextPurchase();
        iap.TryBuy(iap.GOLDS_PACK_SMALL);
        Engine.Frame();
        Assert.Equal(new[] { iap.GOLDS_PACK_SMALL }, StoreStandIn.Pending);
        Engine.Frames(2);
        Assert.Equal((600, 600), (account.money, RcClient.Instance.Rc.Money));
        Assert.Empty(StoreStandIn.Pending);
        Assert.True(IAP.IsVipUser());
        Assert.Single(done);
        Assert.Equal(iap.GOLDS_PACK_SMALL, Answers.Events.Last().Data["itemId"]);
        Assert.Equal(iap.GOLDS_PACK_SMALL, UA.Events.Last(e => e.Name == "transaction").Data["productId"]);

        StoreStandIn.PayNextPurchase();
        iap.TryBuy("bundle_winter");
        Engine.Frames(3);
        Assert.Equal(700, account.money);
        Assert.Equal(new[] { 1 }, account.bought_bundles);
        Assert.Equal(2, done.Count);

        StoreStandIn.PayNextPurchase(receipt => receipt.Replace("smallbox", "ultrabox"));
        iap.TryBuy(iap.GOLDS_PACK_SMALL);
        Engine.Frames(3);
        Assert.Equal(700, account.money);
        Assert.Empty(StoreStandIn.Pending);
        Assert.Contains("Invalid receipt, not unlocking content", Debug.Records);
    }

    [Fact]
    public void PurchaseLeftPendingIsCompletedAfterInit()
    {
        Engine.Reset();
        var rc = new GameObject("RcClient").AddComponent<RcClient>();
        var done = new List<IOperationHandler>();
        IAP iap = Store(done);
        StoreStandIn.PayNextPurchase();
        iap.TryBuy(iap.GOLDS_PACK_MEDIUM);
        Engine.Frame();
        Assert.Equal(new[] { iap.GOLDS_PACK_MEDIUM }, StoreStandIn.Pending);

        Reception server = Reception.Start();
        rc.Connect("Player", null);
        Engine.Frames(2);
        Store(done);
        Engine.Frames(2);
        Assert.Equal(1300, server.Find("Player").money);
        Assert.Empty(StoreStandIn.Pending);
        Assert.Single(done);
    }

    static object Reported() { return UA.Events.Last(e => e.Name == "RequestShowAds").Data["networkId"]; }

    [Fact]
    public void AdsShowByPrioritySkipVipKeepStartDelayAndReport()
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
    public void AnalyticsEventsReachBothServices()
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
