using System.Collections.Generic;
using DailyDeals;
using golf;
using UnityEngine;
using Xunit;

public partial class EconomyTests
{
    sealed class DealsListener : IDealsListener
    {
        public readonly List<string> Updated = new List<string>();
        public int Changed;
        public void OnDealsChanged() { Changed++; }
        public void OnDealsAreEnding() { }
        public void OnDealCardUpdated(string id, DailyOffer card) { Updated.Add(id); }
    }

    static DailyDealsManager Deals(params DailyOfferData[] offers)
    {
        DailyDealsManager manager = new GameObject("Deals").AddComponent<DailyDealsManager>();
        manager.SetupDeals(new DailyOffers { offers = new List<DailyOfferData>(offers), seconds_remaining = 3600f, generation_timestamp = 42 });
        return manager;
    }

    static DailyOfferData Offer(string id, int maxBuyable, params int[] prices)
    {
        return new DailyOfferData { offerID = id, max_buyable = maxBuyable, remaining = maxBuyable, prizes = new List<int>(prices), currencies = new List<string> { "coin" } };
    }

    [Fact]
    public void ABoughtDealUnitMovesToTheNextPriceUntilTheDealIsSoldOut()
    {
        DailyDealsManager deals = Deals(Offer("daily_deal", 2, 100, 250));
        DealsListener listener = new DealsListener();
        deals.Subscribe(listener);

        Assert.True(deals.TryBuyDeal("daily_deal"));
        Assert.Equal(100, deals.GetCurrentOfferById("daily_deal").GetPrice());
        deals.BoughtResult("daily_deal");
        Assert.Equal(250, deals.GetCurrentOfferById("daily_deal").GetPrice());
        deals.BoughtResult("daily_deal");

        Assert.False(deals.GetCurrentOfferById("daily_deal").GetCanBeBought());
        Assert.False(deals.TryBuyDeal("daily_deal"));
        Assert.False(deals.BuyDealCardRequest("daily_deal"));
        Assert.Equal(new[] { "daily_deal", "daily_deal" }, listener.Updated);
        Object.Destroy(deals.gameObject);
    }

    [Fact]
    public void DealsSeenOnceAreNoLongerNewForThatPlayer()
    {
        DailyDealsManager deals = Deals(Offer("daily_deal", 1, 10));
        PlayerPrefs.DeleteKey("econ_test_deals_generation");
        Assert.True(deals.isDealNew("econ_test"));
        deals.SaveCurrentDealsGenerationTimestamp("econ_test");
        Assert.False(deals.isDealNew("econ_test"));
        Assert.Equal(42, deals.GetSavedDealsGenerationTimestamp("econ_test"));
        Object.Destroy(deals.gameObject);
    }

    [Fact]
    public void OldClubCardDealPriceFollowsTheUnitsBought()
    {
        ShopCard card = new ShopCard { serverData = new shop_card { product_id = 1001, max_buyable = 3, remaining = 2, costs = { 100, 200, 400 }, currencies = { "coin", "coin", "cash" } } };
        Assert.Equal(200, card.GetPrice());
        card.boughtInThisSession = 1;
        Assert.Equal(400, card.GetPrice());
        Assert.Equal("cash", card.GetCurrency());
        card.boughtInThisSession = 2;
        Assert.False(card.GetCanBeBought());
    }

    static ClubConfig ClubCfg()
    {
        return new ClubConfig
        {
            Id = 1001,
            QuantityId = 11001,
            Tag = "rookie_putter",
            AccuracyLevels = new[] { 1, 2, 3 },
            PowerLevels = new[] { 2, 3, 4 },
            GuidelineLevels = new[] { 1, 1, 2 },
            LevelValues = new[] { 2, 4 },
            UpgradeCosts = new[] { 50, 100 },
            ProductData = new PurchaseUpgradesDataConfig { PriceList = new[] { 50, 100 }, CurrencyList = new[] { "coin", "cash" } }
        };
    }

    [Fact]
    public void AClubLevelsUpWithEnoughCardsAtThePriceOfItsLevelUpToItsLastLevel()
    {
        Club club = new Club(ClubCfg(), 1, 1);
        Assert.False(club.CanLevelUp());
        club.Quantity = 2;
        Assert.True(club.CanLevelUp());
        Assert.Equal(50, club.UpgradeCost);
        Assert.Equal(CostData.CurrencyTypes.SoftCurrency, club.CostType);

        club.Level++;
        club.updateSkillValues();
        Assert.Equal(2, club.GetAccuracyLevel());
        Assert.Equal(3, club.GetPowerLevel());
        Assert.Equal(100, club.UpgradeCost);
        Assert.Equal(CostData.CurrencyTypes.HardCurrency, club.CostType);
        Assert.False(club.CanLevelUp());

        club.Quantity = 4;
        club.Level++;
        Assert.Equal(club.Config.MaxLevel, club.getCurrentLevel());
        Assert.False(club.CanLevelUp());
        Assert.False(new Club(ClubCfg(), 0, 10).CanLevelUp());
    }

    [Fact]
    public void FreeBonusReadinessComesFromTheStatusTimesAndListenersHearWhenOneIsReady()
    {
        FreeCoinsDataHandler handler = new GameObject("FreeCoins").AddComponent<FreeCoinsDataHandler>();
        int ready = 0;
        handler.OnRewardReadyListeners += () => ready++;

        handler.UpdateData(new free_bonus { coins_seconds_remaining = 0, chest_seconds_remaining = 100, coins_amount = 75 });
        Assert.True(handler.IsFreeCoinsBonusReady(false));
        Assert.False(handler.IsFreeChestBonusReady(false));
        Assert.InRange(handler.TimeToNextFreeChestBonus(), 90f, 100f);
        Assert.Equal(75, handler.FreeCoinsAmount);
        Assert.Equal(1, ready);

        handler.UpdateData(new free_bonus { coins_seconds_remaining = 2, chest_seconds_remaining = 100 });
        Assert.False(handler.IsFreeCoinsBonusReady(false));
        Assert.True(ServerStandIn.RunFramesUntil(() => ready == 3, 5f));
        Assert.True(handler.IsFreeCoinsBonusReady(false));
        Object.Destroy(handler.gameObject);
    }

    [Fact]
    public void ProgressiveVideoCooldownCountsDownFromTheServersValue()
    {
        ProgressivePlacementConfiguration progressive = new ProgressivePlacementConfiguration();
        video_progressive data = new video_progressive { cooldown = -1, prize_index = 1, prize_list = { new item_won { items_id = 1, quantity = 50 } } };
        progressive.OnDataFromSessionStateReceived(data);
        Assert.True(progressive.IsEnabled);
        Assert.Equal(-1, progressive.GetResetTime());

        progressive.ResetCooldownFromServer(60);
        Assert.InRange(progressive.GetResetTime(), 59, 60);
    }
}
