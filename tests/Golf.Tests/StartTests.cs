using System.IO;
using golf;
using TorroLor.MUGOlf;
using Xunit;

public class StartTests
{
    [Fact]
    public void J1_AGuestConnectsGetsItsSessionAndTheMainPageShows()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            UnityEngine.Application.DataRoot = Path.Combine(Path.GetTempPath(), "golf-start-" + server.Port);
            UnityEngine.PlayerPrefs.Reload();
            Program.LoadBootScene(server.Port);

            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 30f));
            Assert.True(GameManager.Instance.SessionStateArrived && GameManager.Instance.UserInfoArrived);
            Assert.Equal(GameState.GameStateTypes.Menu, GameManager.Instance.CurrentGameState);
            Assert.Equal(LoginManager.State.SessionStarted, LoginManager.Instance.GetState());
            Assert.StartsWith(CoreUserDetails.GUEST_PREFIX, PlayerData.Instance.CoreDetails.DisplayName);
            Assert.Equal(LoginDataPersistence.GetSavedToken(create_session.realm_enum.Guest), LoginManager.Instance.PlayerLoginData.authentication_token);
            Assert.Equal(1000UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
            Assert.Equal(20UL, PlayerData.Instance.CurrenciesData.HardCurrency);
        }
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
