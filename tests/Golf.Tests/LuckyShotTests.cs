using golf;
using TorroLor.MUGOlf;
using UnityEngine;
using Xunit;

public class LuckyShotTests
{
    static bool Until(System.Func<bool> condition)
    {
        return ServerStandIn.RunFramesUntil(condition, 30f);
    }

    static void Do(string command)
    {
        Program.Command(command.Split(' '));
    }

    // What the server keeps for the player, read by a second session with the player's token.
    static session_state OnTheServer(int port, string token)
    {
        NetworkManager network = new NetworkManager();
        session_state session = null;
        network.RegisterToEventByType(NetworkManager.EventType.MessageReceived, req.type_enum.SESSION_STATE, (sender, e) => session = e.response.session_state_data);
        network.InitializeConnection(NetworkManager.ConnectionType.Tcp, port, "127.0.0.1", true);
        Assert.True(Until(() => { network.Update(); return network.IsConnected(NetworkManager.ConnectionType.Tcp); }));
        network.SendRequest(NetworkManager.ConnectionType.Tcp, new req { type = req.type_enum.REQ_CREATE_SESSION, create_session_data = new create_session { authentication_token = token } });
        Assert.True(Until(() => { network.Update(); return session != null; }));
        network.CloseConnections();
        return session;
    }

    [Fact]
    public void FromTheMainPageAFreeShotThenAnUnpaidPurchaseThenAPaidOwnedShotWinTheirRingsPrizesAsTheServerKeepsThem()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            session_state account = StartTests.BootAsReturningGuest(server);
            Assert.True(Until(() => UIManager.Instance.IsActiveInScene<UIMain>()));
            Do("tap TorroLor.MUGOlf.UIMain.OnBtLuckyShotRelease");
            Assert.True(Until(() => UIManager.Instance.IsActiveInScene<UILuckyShotInGamePage>()));
            CurrenciesData wallet = PlayerData.Instance.CurrenciesData;
            ulong coins = wallet.SoftCurrency;

            GolfPlayer player = GameManager.Instance.ThePlayer;
            Do("tap UILuckyShotInGamePage.Signal_OnBtGoldenShotRelease");
            Assert.True(Until(() => player.CanShoot()));
            Do("drag 540 700 540 560");
            Assert.True(Until(() => UIManager.Instance.IsActiveInScene<UILuckyShotPrizePopup>()));
            int ring = LuckyShotManager.GetArea(player.BallRigidbody.position, player.CurrentHole.GetHolePos());
            Do("tap UILuckyShotPrizePopup.Signal_OnContinueRelease");
            int prize = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotPrizesConfig(account.lucky_shot_status.free_prize_set_id).PrizesList[ring].Value;
            Assert.Equal(coins + (ulong)prize, wallet.SoftCurrency);
            Assert.False(LuckyShotManager.Instance.IsFreeShotAvailable);

            Do("tap UILuckyShotInGamePage.Signal_OnBtGoldenShotRelease");
            ServerStandIn.RunFramesUntil(() => false, 1f);
            Assert.Equal(0, PlayerData.Instance.UserProducts.GetLuckyShotsOwned());
            Assert.False(player.CanShoot());

            StoreStandInImplementation.Paid = true;
            try
            {
                Do("tap UILuckyShotInGamePage.Signal_OnBtGoldenShotRelease");
                Assert.True(Until(() => player.CanShoot()));
            }
            finally
            {
                StoreStandInImplementation.Paid = false;
            }
            int owned = PlayerData.Instance.UserProducts.GetLuckyShotsOwned();
            coins = wallet.SoftCurrency;
            Do("drag 540 700 540 560");
            Assert.True(Until(() => UIManager.Instance.IsActiveInScene<UILuckyShotPrizePopup>()));
            Do("tap UILuckyShotPrizePopup.Signal_OnContinueRelease");
            Assert.Equal(coins + (ulong)ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotPrizesConfig(account.lucky_shot_status.prize_set_id).PrizesList[ring].Value, wallet.SoftCurrency);

            Do("tap UILuckyShotInGamePage.Signal_OnBtQuitRelease");
            Assert.True(Until(() => UIManager.Instance.IsActiveInScene<UIMain>()));
            session_state kept = OnTheServer(server.Port, account.authentication_token);
            Assert.Equal(wallet.SoftCurrency, kept.soft_currency);
            Assert.Equal(owned, kept.user_products.Find(p => ProductIdsMapper.ProductIsLuckyShot(p.id)).quantity);
            Assert.Equal(1, kept.lucky_shot_status.won_prizes[ring]);
        }
    }

    [Fact]
    public void TheBallsDiscIsTheRingAroundTheTargetItStopsInWithItsMarginAndOutsideAllItIsNone()
    {
        new GameObject("Customization").AddComponent<CharacterCustomizationManager>();
        ConfigurationTests.StartConfiguration(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "golf-lucky-config"));
        LuckyShotConfigHandler discs = ConfigurationManager.Instance.LuckyShotConfigs;
        Vector3 target = new Vector3(20f, 0f, 8f);
        for (int i = 0; i < discs.GetGoldenShotDiscCount(); i++)
        {
            LuckyShotConfigHandler.LuckyShotDiscConfig disc = discs.GetGoldenShotDiscConfig(i + 1);
            Assert.Equal(i, LuckyShotManager.GetArea(target + new Vector3((disc.DiscInnerRadius + disc.DiscOuterRadius) / 2f, 2f, 0f), target));
            Assert.Equal(i, LuckyShotManager.GetArea(target + Vector3.back * (disc.DiscOuterRadius + disc.AdditionalOuterRadius / 2f), target));
        }
        LuckyShotConfigHandler.LuckyShotDiscConfig outer = discs.GetGoldenShotDiscConfig(discs.GetGoldenShotDiscCount());
        Assert.Equal(-1, LuckyShotManager.GetArea(target + Vector3.forward * (outer.DiscOuterRadius + outer.AdditionalOuterRadius), target));
    }
}
