using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CyveNix;
using CyveNix.Components;
using CyveNix.Components.HaxeImplementation;
using CyveNix.FoundationData;
using Dalvitix_ServicesUtils;
using golf;
using GolfAnalyticsUtils;
using TorroLor.MUGOlf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CyveNixTests
{
    const string Config = @"<promotions>
  <offer id='starter' start='SESSION_STARTED' duration='3600' popup='true'>
    <badge priority='1' cooldown='5' timer='true'/>
    <action type='in_app_purchase' parameter='pack1' success='STARTER_BOUGHT'/>
    <kill products='pack1'/>
  </offer>
  <offer id='weekend' startTime='{0}' endTime='{1}'/>
</promotions>";

    class Actions : PromoActionDelegate
    {
        protected override ActionResult ExecuteAction(PromoDefinition.PopupAction action)
        {
            return action.Type == ActionTypes.InApp ? ActionResult.Delayed : ActionResult.Success;
        }
    }

    class Data : PromoDataAccess
    {
        public List<string> Owned = new List<string>();
        public void SetAbTestData(PromoAbTestData abTestData) { }
        public string GetClientLanguage() { return "English"; }
        public string GetCurrentPlatform() { return "Android"; }
        public string GetStringProperty(string propertyType) { return string.Empty; }
        public string GetStringProperty(string propertyType, Dictionary<string, object> propertyInfo) { return string.Empty; }
        public double GetNumberProperty(string propertyType) { return 0; }
        public string GetGroupForAbTest(string testId) { return string.Empty; }
        public Dictionary<string, string> GetPromoAbTestEventsFromConfiguration() { return new Dictionary<string, string>(); }
        public bool PlayerOwnsProduct(string product) { return Owned.Contains(product); }
    }

    class Lifecycle : PromoLifecycleListener
    {
        public List<string> Log = new List<string>();
        public void NotifyActivation(string promoId, object bundleData) { Log.Add("+" + promoId); }
        public void NotifyDeactivation(string promoId) { Log.Add("-" + promoId); }
    }

    readonly double now = Math.Floor(UnixTimeStampUtil.Convert(DateTime.Now));
    readonly Data data = new Data();
    readonly Actions actions = new Actions();
    readonly Lifecycle listener = new Lifecycle();
    readonly PromoSystemLifecycle lifecycle = new PromoSystemLifecycle(new GolfPromoBundlesDownloader());

    HaxePromoSystem StartPromoSystem(PromoPersistenceDelegate persistence)
    {
        HaxePromoSystem system = new HaxePromoSystem("main", string.Format(Config, now + 100, now + 200), actions, persistence, data);
        lifecycle.SetPromoSystem(system);
        lifecycle.AddActivationListener(listener);
        lifecycle.Initialize(now);
        return system;
    }

    static GolfPromoPersistenceDelegate FreshPersistence()
    {
        return new GolfPromoPersistenceDelegate("test_" + Guid.NewGuid().ToString("N"));
    }

    [Fact]
    public void TheSessionStartsTheStarterPromoItsPanelShowsOnTheMainPageAndBuyingAsksTheStore()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIMain>() && GolfNewsfeed.Instance.IsShowingNewsfeed, 30f));
            Assert.Equal(new[] { "starter_pack" }, GolfPromotions.Instance.GetAllCommonPromos());
            Assert.False(UIManager.Instance.IsActiveInScene<UIPromoPanel>());

            Tap("GolfNewsfeed.DismissBoard");
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIPromoPanel>()));
            Assert.InRange(GolfPromotions.Instance.GetBadgeRemainingTimeForPromo("starter_pack"), 86000f, 86400f);
            Program.Command("wait 1".Split(' '));
            Tap("UIPromoPanel.Signal_OnBtBuyRelease");
            Assert.True(ServerStandIn.RunFramesUntil(() => !UIManager.Instance.IsActiveInScene<UIPromoPanel>()));
            Assert.Equal(new[] { "starter_pack" }, GolfPromotions.Instance.GetAllCommonPromos());
        }
    }

    [Fact]
    public void APromoWithATimeWindowLivesInsideItOnly()
    {
        StartPromoSystem(FreshPersistence());
        lifecycle.Update(now + 150);
        Assert.True(lifecycle.IsPromoActive("weekend"));
        lifecycle.Update(now + 200);
        Assert.Equal(new[] { "+weekend", "-weekend" }, listener.Log);
    }

    [Fact]
    public void AnOwnedProductKeepsItsPromoFromStarting()
    {
        data.Owned.Add("pack1");
        HaxePromoSystem system = StartPromoSystem(FreshPersistence());
        system.TriggerEvent("starter_START_EVENT");
        lifecycle.Update(now + 1);
        Assert.Empty(listener.Log);
    }

    [Fact]
    public void APromoKeepsItsStateAndTimeAfterARestart()
    {
        GolfPromoPersistenceDelegate persistence = FreshPersistence();
        HaxePromoSystem system = StartPromoSystem(persistence);
        system.TriggerEvent("SESSION_STARTED");
        system.SaveState();

        HaxePromoSystem restarted = new HaxePromoSystem("main", string.Format(Config, now + 100, now + 200), actions, persistence, data);
        PromoSystemLifecycle next = new PromoSystemLifecycle(new GolfPromoBundlesDownloader());
        next.SetPromoSystem(restarted);
        next.Initialize(now + 600);
        Assert.True(next.IsPromoActive("starter"));
        Assert.InRange(restarted.GetBadgeRemainingTime("starter"), 2998000, 3000000);

        persistence.Reset();
        Assert.False(new HaxePromoSystem("main", string.Format(Config, 0, 0), actions, persistence, data).GetAlivePromos().Any());
    }

    [Fact]
    public void TheSessionFetchesTheUsersConsentsAndAnAnswerIsKeptAfterARestart()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            File.Delete("mcservices_gdpr.txt");
            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => GolfGDPR.Instance.HasConsentData(GDPR.ConsentType.TargetedAds), 30f));
            Assert.Equal(GDPR.FetchConsentResult.Success, GolfGDPR.Instance.LastFetchResult);
            Assert.True(GolfGDPR.Instance.ShouldAskConsent(GDPR.ConsentType.TargetedAds));
            Assert.True(GolfGDPR.Instance.SetUserAnswer(GDPR.ConsentType.TargetedAds, true));

            Program.LoadBootScene(server.Port);
            Assert.True(ServerStandIn.RunFramesUntil(() => GolfGDPR.Instance != null && GolfGDPR.Instance.HasConsentData(GDPR.ConsentType.TargetedAds), 30f));
            Assert.False(GolfGDPR.Instance.ShouldAskConsent(GDPR.ConsentType.TargetedAds));
            Assert.True(GolfGDPR.Instance.IsConsentGiven(GDPR.ConsentType.TargetedAds));
            Assert.True(GolfGDPR.Instance.ShouldAskConsent(GDPR.ConsentType.PrivacyPolicy));
        }
    }

    [Fact]
    public void AFetchWithoutAUserAnswersNoUserId()
    {
        GDPR.FetchConsentResult result = GDPR.FetchConsentResult.Success;
        GDPR.ConsentsResponseCallback callback = (r, consents) => result = r;
        GDPR.ConsentsResponseListeners += callback;
        GDPR.ForgetUser();
        GDPR.FetchCurrentConsents(true);
        GDPR.ConsentsResponseListeners -= callback;
        Assert.Equal(GDPR.FetchConsentResult.NoUserId, result);
    }

    [Fact]
    public void PrivacyPopupCountersArePerUser()
    {
        string user = "p" + Guid.NewGuid().ToString("N");
        GDPRPersistence.Initialize(user);
        GDPRPersistence.OnPrivacyPolicyPopupShown();
        GDPRPersistence.Initialize(user);
        Assert.Equal(1, GDPRPersistence.NumTimesPrivacyPopupWasSeen);
        Assert.Equal(1, GDPRPersistence.NumSessionsSinceLastSeenPrivacyPopup);
        GDPRPersistence.Initialize(user + "other");
        Assert.Equal(0, GDPRPersistence.NumTimesPrivacyPopupWasSeen);
    }

    static void Tap(string handler)
    {
        Program.Command(("tap " + handler).Split(' '));
    }

    [Fact]
    public void TheUrgentNewsShowOverTheMainPageUntilClosedAndTheHeaderButtonOpensTheBoard()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIMain>() && GolfNewsfeed.Instance.IsShowingNewsfeed, 30f));
            Assert.True(GolfNewsfeed.Instance.OneUrgentNewsfeedHasBeenShown);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIInputBlockingPopup>()));
            Text number = UIManager.Instance.Get<UIHeader>().transform.Find("NewsCurrencyButton/NewsNumber").GetComponent<Text>();
            Assert.Equal("2", number.text);

            Tap("GolfNewsfeed.DismissBoard");
            Assert.True(ServerStandIn.RunFramesUntil(() => !UIManager.Instance.IsActiveInScene<UIInputBlockingPopup>()));
            Assert.False(GolfNewsfeed.Instance.AreThereShowableUrgents());

            Tap("UINewsfeedButton.Signal_OnBtNewsRelease");
            Assert.True(ServerStandIn.RunFramesUntil(() => GolfNewsfeed.Instance.IsShowingNewsfeed && number.text == string.Empty));
            Assert.Equal(0, GolfNewsfeed.Instance.UnreadNews);
        }
    }

    [Fact]
    public void AfterTheConfiguredSessionsAndGamesTheMainPageAsksForARatingOnce()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            File.Delete("mcservices_rate.txt");
            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIMain>() && GolfNewsfeed.Instance.IsShowingNewsfeed, 30f));
            Tap("GolfNewsfeed.DismissBoard");

            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIPromoPanel>(), 30f));
            for (int game = 0; game < ConfigurationManager.Instance.GetRateMinGamesWonSinceLastPopup(); game++)
            {
                GolfRateIt.Instance.OnNewGameStarted();
            }
            Program.Command("wait 1".Split(' '));
            Tap("UIPromoPanel.Signal_OnBtCloseRelease");
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIUserRatePopup>(), 40f));
            Program.Command("wait 1".Split(' '));
            Tap("UIUserRatePopup.OnBtYesRelease");
            Assert.True(ServerStandIn.RunFramesUntil(() => !UIManager.Instance.IsActiveInScene<UIUserRatePopup>()));
            GolfRateIt.Instance.OnNewGameStarted();
            Assert.False(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIUserRatePopup>(), 3f));
        }
    }

    [Fact]
    public void TheOptionsPageAsksTheCompanyInfoServiceForEachPage()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            File.Delete("mcservices_pages.txt");
            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 30f));
            Tap("GolfNewsfeed.DismissBoard");
            Tap("UIHeader.Signal_OnBtOptionRelease");
            foreach (string page in new[] { "Support", "Privacy", "Terms", "MoreGames" })
            {
                Tap("UIOptionsPage.Signal_On" + page + "Release");
            }
            Assert.Equal(new[] { "customer_support", "privacy_policy", "terms_and_conditions", "more_games" }, File.ReadAllLines("mcservices_pages.txt"));
        }
    }

    static GolfAnalytics StartAnalytics(int eventsPerPackage)
    {
        GameObject host = new GameObject("analytics");
        host.SetActive(false);
        GolfAnalytics analytics = host.AddComponent<GolfAnalytics>();
        analytics.maxNumberOfEventsPerPackage = eventsPerPackage;
        analytics.maxTransmissionInterval = 60000;
        host.SetActive(true);
        File.Delete(analytics.GetPathForSavedFile());
        analytics.GoliathStart();
        return analytics;
    }

    [Fact]
    public void TheSessionAndAShopVisitFromTheFooterAreWrittenWithTheUserAndAdjustHasTheLevel()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            File.Delete("goliath_events.jsonl");
            File.Delete("adjust_events.log");
            session_state account = StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 30f));
            Tap("UIFooter.OnShopButtonClicked");
            GolfAnalytics.Instance.GoliathStop();

            string[] events = File.ReadAllLines(GolfAnalytics.Instance.GetPathForSavedFile());
            Assert.Contains(events, e => e.Contains("\"type\":\"session\"") && e.Contains("\"user_id\":\"" + account.user_id + "\""));
            Assert.Contains(events, e => e.Contains("\"type\":\"" + EventsIds.ShopVisit + "\"") && e.Contains("\"footer\""));
            Assert.Contains("level_up level=1", File.ReadAllText("adjust_events.log"));
        }
    }

    [Fact]
    public void AnalyticsEventsAreWrittenInPackagesOfTheConfiguredSize()
    {
        GolfAnalytics analytics = StartAnalytics(3);
        string file = analytics.GetPathForSavedFile();
        analytics.OnMatchMakingQuit();
        Assert.False(File.Exists(file));
        analytics.OnMatchMakingTimeOut();
        Assert.Equal(3, File.ReadAllLines(file).Length);
        analytics.GoliathStop();
    }
}
