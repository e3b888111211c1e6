using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorroLor.MUGOlf;
using UnityEngine;
using Xunit;

// The economy tests run from the start: the boot scene against the server stand-in, one game for
// all of them (the game's singletons live once per process).
public partial class EconomyTests
{
    static ServerStandIn server;

    static void Game()
    {
        if (server != null)
        {
            return;
        }
        server = new ServerStandIn();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Dispose();
        golf.session_state account = StartTests.CreateGuestWhoFinishedTheTutorial(server.Port);
        Application.DataRoot = Path.Combine(Path.GetTempPath(), "golf-econ-" + server.Port);
        PlayerPrefs.Reload();
        LoginDataPersistence.SaveToken(golf.create_session.realm_enum.Guest, account.authentication_token);
        Program.LoadBootScene(server.Port);
        Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 30f));
    }

    static bool Until(Func<bool> condition)
    {
        return ServerStandIn.RunFramesUntil(condition, 10f);
    }

    static CurrenciesData Wallet
    {
        get { return PlayerData.Instance.CurrenciesData; }
    }

    static void Tap(string handler)
    {
        Program.Command(new[] { "tap", handler });
    }

    [Fact]
    public void AChestInItsSlotStartsItsTimerOpensForGemsAndItsCardsAreRevealedAndCreditedOnce()
    {
        Game();
        BoxesManager boxes = Manager<BoxesManager>.Get();
        TimedBox box = boxes.TimedBoxesSlots[0];
        Assert.Equal(TimedBox.TimedBoxState.locked, box.state);

        Tap("UIBoxItem.OnBoxRelease");
        Tap("UIUnlockBoxPopup.Signal_OnStartUnlockRelease");
        Assert.True(Until(() => box.state == TimedBox.TimedBoxState.waiting));
        float left = boxes.CurrentOpeningTimedBoxTimer();
        Program.Command(new[] { "wait", "3" });
        Assert.InRange(boxes.CurrentOpeningTimedBoxTimer(), left - 3f, left - 1f);

        ulong gems = Wallet.HardCurrency;
        int price = boxes.CurrentOpeningPrice();
        Tap("UIBoxItem.OnBoxRelease");
        Tap("UIUnlockBoxPopup.Signal_OnOpenNowRelease");
        Assert.True(Until(() => UIManager.Instance.IsActiveInScene<UIOpenBoxPage>()));
        Assert.Equal(gems - (ulong)price, Wallet.HardCurrency);

        BallPowerManager powers = Manager<BallPowerManager>.Get();
        Func<int> powersOwned = () => new[] { 301, 302, 303 }.Sum(id => powers.GetBallPower(id).Quantity);
        Func<int> clubCards = () => Manager<ClubsManager>.Get().GetClubList().Sum(c => c.Quantity);
        int powersBefore = powersOwned(), cardsBefore = clubCards();
        ulong coins = Wallet.SoftCurrency;
        Program.Command(new[] { "wait", "1" });
        Tap("Box3d.OnTap");
        Func<UICard[]> cards = () => UnityEngine.Object.FindObjectsOfType<UICard>();
        Assert.True(Until(() => cards().Length == 3 && cards().All(c => c.DataReceived && c.IsInPosition)));
        for (int i = 0; i < 6 && !cards().All(c => c.IsShown); i++)
        {
            Tap("UIOpenBoxPage.TapCards");
            Program.Command(new[] { "wait", "2" });
        }
        Assert.All(cards(), c => Assert.True(c.IsShown));
        Assert.Equal(powersBefore + 1, powersOwned());
        Assert.InRange(clubCards() - cardsBefore, 1, 3);
        Assert.InRange(Wallet.SoftCurrency - coins, 50UL, 200UL);

        coins = Wallet.SoftCurrency;
        Tap("UIOpenBoxPage.OnBtBackRelease");
        Assert.True(Until(() => UIManager.Instance.IsActiveInScene<UIMain>()));
        Assert.Equal(coins, Wallet.SoftCurrency);
        Assert.Null(boxes.TimedBoxesSlots[0]);
    }

    [Fact]
    public void ADealBoughtWithCoinsGivesClubCardsAndTheClubUpgradesForItsPrice()
    {
        Game();
        GolfDailyDealsManager deals = GolfDailyDealsManager.GetInstance;
        Club club = Manager<ClubsManager>.Get().GetClubList().Find(c => c.IsOwned());
        int cards = club.Quantity;
        ulong coins = Wallet.SoftCurrency;
        int price = deals.GetCurrentOfferById("daily_deal").GetPrice();

        Assert.True(deals.TryBuyDeal("daily_deal"));
        Assert.Equal(coins - (ulong)price, Wallet.SoftCurrency);
        Assert.True(Until(() => club.Quantity == cards + 2));
        Assert.Equal(1, deals.GetCurrentOfferById("daily_deal").boughtInThisSession);

        int level = club.Level;
        int cost = club.UpgradeCost;
        coins = Wallet.SoftCurrency;
        Assert.True(club.CanLevelUp());
        Manager<ClubsManager>.Get().SendUpgradeItem(club);
        Assert.True(Until(() => club.Level == level + 1));
        Assert.Equal(coins - (ulong)cost, Wallet.SoftCurrency);
    }

    [Fact]
    public void ADealTheServerRefusesGivesTheGemsBack()
    {
        Game();
        GolfDailyDealsManager deals = GolfDailyDealsManager.GetInstance;
        ulong gems = Wallet.HardCurrency;
        Wallet.AddHardCurrency(100); // more than the server has for this player: it refuses
        Assert.True(deals.TryBuyDeal("deal_bag_premium"));
        Assert.True(Until(() => Wallet.HardCurrency == gems + 100));
        Assert.True(deals.GetCurrentOfferById("deal_bag_premium").GetCanBeBought());
        Wallet.SpendHardCurrency(100);
    }

    [Fact]
    public void AStoreThatAnswersUnpaidGrantsNothingAndAPaidLuckyShotIsValidatedAndOwned()
    {
        Game();
        string product = GolfInApps.Instance.GetGoldenShotProductId();
        Assert.True(GolfInApps.Instance.IsProductAvailable(product));
        int owned = PlayerData.Instance.UserProducts.GetLuckyShotsOwned();

        GolfInApps.Instance.PurchaseProduct(product);
        for (int i = 0; i < 30; i++) PlayerLoop.RunFrame();
        Assert.Equal(owned, PlayerData.Instance.UserProducts.GetLuckyShotsOwned());

        StoreStandInImplementation.Paid = true;
        try
        {
            GolfInApps.Instance.PurchaseProduct(product);
            Assert.True(Until(() => PlayerData.Instance.UserProducts.GetLuckyShotsOwned() > owned));
            Assert.Contains("com.golf." + product, StoreStandInImplementation.Consumed);
        }
        finally
        {
            StoreStandInImplementation.Paid = false;
        }
    }

    [Fact]
    public void FreeCoinsCollectStartTheNextCountdownAndAWatchedVideoStepsTheProgressiveReward()
    {
        Game();
        FreeCoinsDataHandler free = FreeCoinsDataHandler.Instance;
        Assert.True(free.IsFreeCoinsBonusReady(false));
        OnGetFreeCoins.Send(golf.collect_free_bonus_request.game_type_enum.Coins);
        Assert.True(Until(() => !free.IsFreeCoinsBonusReady(false)));
        Assert.True(free.TimeToNextFreeCoinsBonus() > 0);

        GolfVideoAds ads = GolfVideoAds.Instance;
        int step = ads.ProgressiveVideoAdsCurrent.prize_index;
        ulong coins = Wallet.SoftCurrency;
        ads.RequestRewardedVideo();
        Assert.True(Until(() => ads.ProgressiveVideoAdsCurrent.prize_index == step + 1));
        Assert.Equal(coins + (ulong)ads.ProgressiveVideoAdsPrevious.prize_list[step - 1].quantity, Wallet.SoftCurrency);

        VideoAdsStandInImplementation.Skip = true;
        try
        {
            ads.RequestRewardedVideo();
            for (int i = 0; i < 30; i++) PlayerLoop.RunFrame();
            Assert.Equal(step + 1, ads.ProgressiveVideoAdsCurrent.prize_index);
        }
        finally
        {
            VideoAdsStandInImplementation.Skip = false;
        }
    }

    [Fact]
    public void TheSessionsCollectionIsReadEachKindHoldsOneItemAndOwnedBallPowersEquip()
    {
        GameObject go = new GameObject("Customization");
        go.AddComponent<CharacterCustomizationManager>();
        ConfigurationTests.StartConfiguration(Path.Combine(Path.GetTempPath(), "golf-econ-config"));
        go.AddComponent<PlayerData>();
        ClubsManager clubs = go.AddComponent<ClubsManager>();
        BallPowerManager powers = go.AddComponent<BallPowerManager>();
        PlayerCustomizationDataManager customization = go.AddComponent<PlayerCustomizationDataManager>();
        clubs.initialize();
        powers.initialize();
        golf.session_state session = new golf.session_state { user_id = "econ-test", user_display_name = "Econ" };
        session.user_products.Add(new golf.product { id = 11001, quantity = 3 });
        session.user_products.Add(new golf.product { id = 301, quantity = 2 });
        PlayerData.Instance.Initialize(session);
        go.AddComponent<CustomizationDataHolder>().ReadPlayerDataFromServer(session);

        Assert.Equal(3, clubs.GetClub(1001).Quantity);
        Assert.True(customization.IsEquipped(1, 2001)); // the default skin, trail and hole effect
        Assert.True(customization.Equip(1, 2002));
        Assert.False(customization.IsEquipped(1, 2001));
        Assert.True(customization.Equip(1, 3001));
        Assert.False(customization.IsEquipped(1, 3002));
        Assert.Single(customization.GetCustomizationHandlerForSlot(1).GetEquippedItemsOfType(CustomizationItemType.trail));

        Assert.True(powers.Equip(301));
        Assert.False(powers.Equip(302));
        Assert.Equal(1, LuckyShotManager.GetArea(new Vector3(1f, 0f, 0f), Vector3.zero));
        UnityEngine.Object.Destroy(go);
    }

    [Fact]
    public void AWonLookIsListedNewAndATapOnItEquipsIt()
    {
        Game();
        PlayerData.Instance.UserProducts.UpdateProduct(3102, golf.user_info_update.type_enum.quantity_pickup, 1); // a hole effect, the tab's last group, as a chest credits it
        Tap("UIFooter.OnCustomizeButtonClicked");
        Program.Command(new[] { "wait", "2" });
        // The clubs tab opens first: each of its four terrain sections shows its club.
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<UIClubItem>().Where(i => i.ClubObj != null && i.gameObject.activeInHierarchy).Select(i => i.ClubObj.Terrain).Distinct().Count());
        Tap("UICustomizationTabsPage.Signal_EffectsRelease");
        MiniGolf.UI.UICustomizationItem effect = null;
        Assert.True(Until(() => (effect = UnityEngine.Object.FindObjectsOfType<MiniGolf.UI.UICustomizationItem>().FirstOrDefault(i => i.ItemData != null && i.ItemData.ID == 3102)) != null));
        Assert.True(effect.IsNewGO.activeSelf);
        Assert.False(effect.EquippedObj.activeSelf);

        effect.Signal_OnRelease();
        Assert.True(Manager<PlayerCustomizationDataManager>.Get().IsEquipped(1, 3102));
        Assert.True(effect.EquippedObj.activeSelf);
        Assert.False(effect.IsNewGO.activeSelf);
    }

    [Fact]
    public void AnOpenedChestCompletesTheFirstLevelWhoseRewardIsCollectedOnce()
    {
        Game();
        AchievementsManager achievements = AchievementsManager.Instance;
        Achievement chests = achievements.GetAchievementsGroup(typeof(open_chest))[0];
        achievements.AchievementEvent<open_chest>(new Dictionary<string, object> { { "chestOpen", 1 }, { "chestCategory", 1 } });
        Assert.True(Until(() => chests.GetIsCollectable(false)));
        Assert.Contains(chests, achievements.GetLatestAchievements());

        ulong coins = Wallet.SoftCurrency;
        chests.CollectReward();
        Assert.True(Until(() => !chests.GetIsCollectable(false)));
        Assert.Equal(coins + (ulong)chests.LevelRewards[0], Wallet.SoftCurrency);
        Assert.Equal(0, chests.LocalCollected);
    }
}
