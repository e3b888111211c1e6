using System.IO;
using golf;
using TorroLor.MUGOlf;
using Xunit;

public class StartTests
{
    [Fact]
    public void AReturningGuestLogsInWithItsSavedTokenAndTheMainPageShowsItsBalances()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            session_state account = BootAsReturningGuest(server);

            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 30f));
            Assert.Equal(GameState.GameStateTypes.Menu, GameManager.Instance.CurrentGameState);
            Assert.True(GameManager.Instance.SessionStateArrived && GameManager.Instance.UserInfoArrived);
            Assert.Equal(LoginManager.State.SessionStarted, LoginManager.Instance.GetState());
            Assert.Equal(account.user_id, PlayerData.Instance.Id);
            Assert.Equal(account.user_display_name, PlayerData.Instance.CoreDetails.DisplayName);
            Assert.Equal(account.soft_currency, PlayerData.Instance.CurrenciesData.SoftCurrency);
            Assert.Equal(account.hard_currency, PlayerData.Instance.CurrenciesData.HardCurrency);
        }
    }

    // The game started on a machine whose guest has been through the tutorial on an earlier start.
    internal static session_state BootAsReturningGuest(ServerStandIn server)
    {
        session_state account = CreateGuestWhoFinishedTheTutorial(server.Port);
        UnityEngine.Application.DataRoot = Path.Combine(Path.GetTempPath(), "golf-start-" + server.Port);
        UnityEngine.PlayerPrefs.Reload();
        UnityEngine.PlayerPrefs.DeleteAll();
        LoginDataPersistence.SaveToken(create_session.realm_enum.Guest, account.authentication_token);
        Program.LoadBootScene(server.Port);
        return account;
    }

    // A guest account on the server stand-in that has been through the tutorial, as an earlier start left it.
    internal static session_state CreateGuestWhoFinishedTheTutorial(int port)
    {
        NetworkManager network = new NetworkManager();
        session_state session = null;
        network.RegisterToEventByType(NetworkManager.EventType.MessageReceived, req.type_enum.SESSION_STATE, (sender, e) => session = e.response.session_state_data);
        network.InitializeConnection(NetworkManager.ConnectionType.Tcp, port, "127.0.0.1", true);
        Assert.True(ServerStandIn.RunFramesUntil(() => { network.Update(); return network.IsConnected(NetworkManager.ConnectionType.Tcp); }));
        network.SendRequest(NetworkManager.ConnectionType.Tcp, new req { type = req.type_enum.REQ_CREATE_SESSION, create_session_data = new create_session { realm = create_session.realm_enum.Guest } });
        Assert.True(ServerStandIn.RunFramesUntil(() => { network.Update(); return session != null; }));
        tutorial_shown done = new tutorial_shown { index = 2 };
        done.completed_states.AddRange(new[] { 0, 1, 2 });
        network.SendRequest(NetworkManager.ConnectionType.Tcp, new req { type = req.type_enum.tutorial_shown_data, tutorial_shown_data = done });
        ServerStandIn.RunFramesUntil(() => { network.Update(); return false; }, 0.5f);
        network.CloseConnections();
        return session;
    }

    [Fact]
    public void ASpendIsRolledBackFromThePreviousValueAndBalancesStayAboveZero()
    {
        CurrenciesData currencies = new CurrenciesData(100, 10);
        currencies.SpendHardCurrency(4);
        Assert.Equal(10UL, currencies.PrevHardCurrency);
        currencies.SpendHardCurrency(-(int)(currencies.PrevHardCurrency - currencies.HardCurrency));
        Assert.Equal(10UL, currencies.HardCurrency);
        Assert.False(currencies.CanAfford(CostData.CurrencyTypes.SoftCurrency, 101));
        currencies.SpendSoftCurrency(150);
        Assert.Equal(0UL, currencies.SoftCurrency);
    }

    [Fact]
    public void ANewItemKeepsItsMarkUntilThePageThatShowedItClosesAndCurrencyUpdatesGoToTheBalances()
    {
        CurrenciesData currencies = new CurrenciesData(0, 0);
        UserProducts products = new UserProducts("start-test", new System.Collections.Generic.List<product>(), currencies);
        products.UpdateProduct(1, user_info_update.type_enum.ITEM_ADD, 500, false);
        Assert.Equal(500UL, currencies.SoftCurrency);
        products.FreeNewItems();
        products.UpdateProduct(2001, user_info_update.type_enum.quantity_pickup, 1);
        products.UpdateProduct(2001, user_info_update.type_enum.quantity_pickup, 2);
        Assert.True(products.IsProductOwned(2001) && products.IsNewItem(2001));
        products.UpdateNewItems(2001);
        Assert.True(products.IsNewItem(2001));
        products.FreeNewItems();
        Assert.False(products.IsNewItem(2001));
    }
}
