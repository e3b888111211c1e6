using System;
using System.IO;
using UnityEngine;
using TorroLor.MUGOlf;
using Xunit;

public class NavigationTests
{
    static UIManager StartUI()
    {
        if (UIManager.Instance == null)
        {
            new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
            new GameObject("ClubsManager").AddComponent<ClubsManager>();
            new GameObject("GameAudioManager").AddComponent<GameAudioManager>();
            new GameObject("UIParticlesManager").AddComponent<UIParticlesManager>();
            new GameObject("UIManager").AddComponent<UIManager>();
        }
        UIManager.Instance.HideAll<UIPopup>();
        UIManager.Instance.HideAll<UIPage>();
        Frames(2);
        return UIManager.Instance;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame();
        }
    }

    [Fact]
    public void OnePageIsCurrentAndBackReturnsToThePreviousOne()
    {
        UIManager ui = StartUI();
        UIPageSystem pages = (UIPageSystem)ui.GetSystem<UIPage>();

        ui.Show<UIOptionsPage>();
        Frames(2);
        ui.Show<UIConnectingPage>();
        Frames(3);
        Assert.Same(ui.Get<UIConnectingPage>(), pages.CurrentPage);
        Assert.Same(ui.Get<UIOptionsPage>(), pages.PreviousPage);
        Assert.False(ui.Get<UIOptionsPage>().gameObject.activeSelf);

        // The back key is ignored while the connecting page is up.
        ui.HandleBackButton();
        Frames(3);
        Assert.Same(ui.Get<UIConnectingPage>(), pages.CurrentPage);

        ui.Show<UIOptionsPage>();
        Frames(3);
        ui.HandleBackButton();
        Frames(3);
        Assert.Same(ui.Get<UIConnectingPage>(), pages.CurrentPage);
        Assert.Null(pages.PreviousPage);
        Assert.True(ui.IsActiveInScene<UIConnectingPage>());
        Assert.False(ui.IsActiveInScene<UIOptionsPage>());
    }

    [Fact]
    public void PopupsStackAndBackClosesOnlyTheTopOne()
    {
        UIManager ui = StartUI();
        UIPopupSystem popups = (UIPopupSystem)ui.GetSystem<UIPopup>();

        ui.Show<UIWaitingPopup>();
        ui.Show<UIGenericPrizePopup>();
        Frames(2);
        Assert.Equal(2, popups.ActivePopupsCount);
        Assert.Same(ui.Get<UIGenericPrizePopup>(), popups.CurrentPopup);
        Assert.True(ui.Get<UIGenericPrizePopup>().Offset > ui.Get<UIWaitingPopup>().Offset);

        ui.Show<UIInputBlockingPopup>();
        Frames(2);
        ui.HandleBackButton();
        Frames(3);
        Assert.Equal(3, popups.ActivePopupsCount);

        ui.Hide<UIInputBlockingPopup>();
        Frames(3);
        ui.HandleBackButton();
        Frames(3);
        Assert.Same(ui.Get<UIWaitingPopup>(), popups.CurrentPopup);
        Assert.False(ui.Get<UIGenericPrizePopup>().gameObject.activeSelf);
        Assert.True(ui.IsActiveInScene<UIWaitingPopup>());
    }

    [Fact]
    public void AfterASessionTheUpdateInviteShowsBeforeTheUpgradePrizeWhichCreditsTheBonus()
    {
        Environment.SetEnvironmentVariable("GOLF_PREVIOUS_CLIENT_VERSION", "1");
        Environment.SetEnvironmentVariable("GOLF_LATEST_CLIENT_VERSION", int.MaxValue.ToString());
        try
        {
            using (ServerStandIn server = new ServerStandIn())
            {
                golf.session_state account = StartTests.CreateGuestWhoFinishedTheTutorial(server.Port);
                Application.DataRoot = Path.Combine(Path.GetTempPath(), "golf-navigation-" + server.Port);
                PlayerPrefs.Reload();
                LoginDataPersistence.SaveToken(golf.create_session.realm_enum.Guest, account.authentication_token);
                Program.LoadBootScene(server.Port);
                UIManager ui = UIManager.Instance;

                Assert.True(ServerStandIn.RunFramesUntil(() => ui.IsActiveInScene<UIUpgradeGamePopup>() && !ui.Get<UIUpgradeGamePopup>().IsAnimating, 30f));
                Assert.False(ui.IsActiveInScene<UIGenericPrizePopup>());
                // The bonus the session brought is taken off until the prize popup gives it.
                Assert.Equal(1000UL, PlayerData.Instance.CurrenciesData.SoftCurrency);

                ui.Get<UIUpgradeGamePopup>().Signal_OnCloseRelease();
                Assert.True(ServerStandIn.RunFramesUntil(() => ui.IsActiveInScene<UIGenericPrizePopup>() && !ui.Get<UIGenericPrizePopup>().IsAnimating, 10f));
                ui.HandleBackButton();
                Assert.True(ServerStandIn.RunFramesUntil(() => !ui.IsActiveInScene<UIGenericPrizePopup>(), 10f));
                Assert.Equal(1500UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GOLF_PREVIOUS_CLIENT_VERSION", null);
            Environment.SetEnvironmentVariable("GOLF_LATEST_CLIENT_VERSION", null);
        }
    }
}
