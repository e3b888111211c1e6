using System;
using System.Collections.Generic;
using UnityEngine;
using golf;
using GolfAnalyticsUtils;
using Mit_Goliath_Native;

/// <summary>
/// The game's analytics: every tracked moment of the game becomes a Goliath event with its parameters.
/// Matches are followed here (match id, hole, shots) so their events carry where they happened.
/// </summary>
public partial class GolfAnalytics : GoliathManager
{
    public static GolfAnalytics Instance
    {
        get { return (GolfAnalytics)instance; }
    }

    [SerializeField] public bool isProduction = false;

    private string matchId = string.Empty;
    private int holeIndex;
    private int holeShots;
    private int matchShots;
    private float matchStartTime;
    private int tutorialStep;

    protected override Environment GetEnvironment()
    {
        return isProduction ? Environment.Production : Environment.Development;
    }

    private void Post(string eventId, params object[] keysAndValues)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
        {
            parameters[(string)keysAndValues[i]] = keysAndValues[i + 1];
        }
        PostEvent(eventId, parameters);
    }

    private void PostMatch(string action, params object[] keysAndValues)
    {
        List<object> values = new List<object> { ParamsIds.Action, action, ParamsIds.Match_Id, matchId, ParamsIds.HoleId, holeIndex };
        values.AddRange(keysAndValues);
        Post(EventsIds.Match, values.ToArray());
    }

    //
    // Match
    //
    public void OnNextHoleAssigned()
    {
        if (string.IsNullOrEmpty(matchId))
        {
            matchId = Guid.NewGuid().ToString("N");
            holeIndex = 0;
            matchShots = 0;
            matchStartTime = Time.realtimeSinceStartup;
        }
        holeIndex++;
        holeShots = 0;
        PostMatch("hole_start");
    }

    public void OnMatchShot()
    {
        holeShots++;
        matchShots++;
        PostMatch("shot", ParamsIds.TotalShots, holeShots);
    }

    public void OnHoleReached()
    {
        PostMatch("hole_completed", ParamsIds.TotalShots, holeShots, ParamsIds.Scored, true);
    }

    public void OnDisconnetingFromServer()
    {
        if (!string.IsNullOrEmpty(matchId))
        {
            PostMatch("disconnected", ParamsIds.TotalShots, matchShots,
                ParamsIds.Duration, (int)(Time.realtimeSinceStartup - matchStartTime));
            matchId = string.Empty;
        }
    }

    public void OnMatchMakingQuit()
    {
        matchId = string.Empty;
        Post(EventsIds.MatchMaking, ParamsIds.Result, "quit");
    }

    public void OnMatchMakingTimeOut()
    {
        matchId = string.Empty;
        Post(EventsIds.MatchMaking, ParamsIds.Result, "timeout");
    }

    //
    // Purchases and shop
    //
    public void OnVirtualPurchase(purchase_product_result data)
    {
        int coins = 0, gold = 0;
        List<int> items = new List<int>();
        foreach (user_info_update update in data.product_updates)
        {
            if (update.type == user_info_update.type_enum.SOFT_CURRENCY) coins += update.delta_amount;
            else if (update.type == user_info_update.type_enum.HARD_CURRENCY) gold += update.delta_amount;
            else items.Add(update.product_id);
        }
        Post("virtual_currency_purchase", ParamsIds.PurchaseEventId, data.purchase_id, ParamsIds.Coins, coins,
            ParamsIds.WalletGold, gold, ParamsIds.ItemId, string.Join(",", items));
    }

    public void OnInAppPurchaseFinished(string productId, string transactionId, bool purchased)
    {
        Post("in_app_purchase", ParamsIds.ItemId, productId, ParamsIds.PurchaseEventId, transactionId ?? string.Empty,
            ParamsIds.Purchased, purchased);
    }

    public void OnFooterButtonSendingToShop()
    {
        Post(EventsIds.ShopVisit, ParamsIds.ShopButtonPlacement, "footer");
    }

    public void OnFreeCoinsButtonSendingToShop()
    {
        Post(EventsIds.ShopVisit, ParamsIds.ShopButtonPlacement, "free_coins");
    }

    public void OnCurrencyButtonSendingToShop()
    {
        Post(EventsIds.ShopVisit, ParamsIds.ShopButtonPlacement, "header_currency");
    }

    public void OnShopDealsChanged()
    {
        Post(EventsIds.Offer, ParamsIds.DealStatus, "changed");
    }

    //
    // Video ads
    //
    public void OnVideoAdsWatched(string placement, string result)
    {
        Post(EventsIds.VideoAds, ParamsIds.Placement, placement, ParamsIds.Result, result);
    }

    public void OnVideoAdsProgressiveAction()
    {
        Post(EventsIds.VideoAds, ParamsIds.Action, "progressive_reward");
    }

    //
    // Tutorial
    //
    public void OnTutorialStateDone()
    {
        tutorialStep++;
        Post(EventsIds.Tutorial, ParamsIds.TutorialStep, tutorialStep);
    }

    public void OnTutorialTimedBagPayToOpen()
    {
        Post(EventsIds.Tutorial, ParamsIds.TutorialStep, tutorialStep, ParamsIds.Action, "timed_bag_pay_to_open");
    }

    public void OnTutorialFirstGamePlayShot(bool hasScored)
    {
        Post(EventsIds.Tutorial, ParamsIds.TutorialStep, tutorialStep, ParamsIds.Action, "first_gameplay_shot", ParamsIds.Scored, hasScored);
    }

    //
    // Social
    //
    public void OnLoginIncentivizationShown()
    {
        Post(EventsIds.Incentivization, ParamsIds.Context, "facebook_login", ParamsIds.PopupAction, "shown");
    }

    public void OnLoginIncentivizationClick()
    {
        Post(EventsIds.Incentivization, ParamsIds.Context, "facebook_login", ParamsIds.PopupAction, "click");
    }

    public void OnLoginIncentivizationDismiss()
    {
        Post(EventsIds.Incentivization, ParamsIds.Context, "facebook_login", ParamsIds.PopupAction, "dismiss");
    }

    public void OnLoginPopupClosed()
    {
        Post(EventsIds.FacebookLogin, ParamsIds.PopupAction, "closed");
    }

    public void OnInviteSentFromFriendsScroller(bool createsRoom)
    {
        Post(EventsIds.RoomInvite, ParamsIds.Context, "friends_scroller", ParamsIds.Action, createsRoom ? "room_created" : "room_joined");
    }
}
