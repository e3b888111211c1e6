/*
 * Handles the server's SESSION_STATE response. It marks the login session as started and starts
 * the TCP ping logic, then either hands off to the guest-to-Facebook upgrade and stops, or passes
 * the session data to the game's managers in a fixed order. A static field remembers the previous
 * user id across handler instances, so the handler can tell a first session, a repeat session and
 * an account switch apart. It ends by switching the game to the Menu state and updating stored
 * hole progress for each tier.
 */
using System;
using System.Collections.Generic;
using DailyDeals;
using golf;
using UnityEngine;

public class OnSessionState : BaseCallbackHandler
{
    /// <summary>
    /// Static, so it outlives any one handler instance; an empty value means no session state has
    /// been fully processed yet in this run.
    /// </summary>
    private static string previousUserId = string.Empty;

    #region Constructors

    public OnSessionState()
    {
        RegisterEvent(req.type_enum.SESSION_STATE, Receive);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        LoginManager.Instance.SetState(LoginManager.State.SessionStarted);
        GolfNetworkManager.Instance.StartTcpPingPangLogic();

        // Returning here skips all of the work below, including updating previousUserId.
        if (LoginManager.Instance.DoFbLoginAtNextSessionState)
        {
            LoginManager.Instance.UpgradeGuestToFacebookAndLogin();
            return;
        }

        if (GolfFacebook.Instance.IsLoggedIn)
        {
            GolfFacebook.Instance.RefreshPermissionsStatus();
        }
        else
        {
            // Counts sessions played as a guest; GetInt gives 0 for a missing key, so the first
            // guest session stores 1.
            var preferenceKey = "GuestSessionCounter";
            var guestSessionCounter = PlayerPrefs.GetInt(preferenceKey);
            PlayerPrefs.SetInt(preferenceKey, guestSessionCounter + 1);
        }

        if (GolfNetworkManager.Instance.networkPopupActive)
        {
            GolfNetworkManager.Instance.networkPopupActive = false;
            UIManager.Instance.Hide<UINetworkPopup>();
        }

        var data = e.response.session_state_data;
        if (data != null && data.lucky_shot_status != null && data.lucky_shot_status.light_direction != null)
        {
            var lightDir = data.lucky_shot_status.light_direction;
            CameraPlanesManager.Instance.OnLightDirection(new Vector3((float) lightDir.x, (float) lightDir.y,
                (float) lightDir.z));
        }

        GolfNetworkManager.Instance.CurrentServerData.SetProps(data.server_props);

        // Example: previous "" and new "42" is a first session, not a change; "42" then "42" sets
        // all three flags false; "42" then "77" sets hasAccountChanged true.
        var isLoggingInUserAccount = !previousUserId.Equals(data.user_id);
        var isFirstTimePlaying = string.IsNullOrEmpty(previousUserId);
        var hasAccountChanged = !isFirstTimePlaying && isLoggingInUserAccount;

        // Must come after the three comparisons above, which need the old value.
        previousUserId = data.user_id;

        LoginManager.Instance.UpdateToken(data.authentication_token);
        Manager<ClubsManager>.Get().initialize();
        Manager<BallPowerManager>.Get().initialize();

        // PlayerData is set up before UpdatePlayerPrefsWithNewHoleIndex runs, because that method
        // builds its keys from PlayerData.Instance.Id.
        PlayerData.Instance.Initialize(data);
        UIManager.Instance.UIPopupPriorityManager.OnSessionStateReceived(data);
        LoginDates.OnSessionState();

        // The alternate token is stored only when the server sends one and this session did not
        // already log in with it.
        if (!data.using_alternate_token && !string.IsNullOrEmpty(data.alternate_token))
        {
            LoginDataPersistence.SaveAlternateToken(data.alternate_token);
        }

        Manager<LeaderboardsManager>.Instance.SessionStateReceived(data);
        FriendsManager.Instance.OnSessionStateReceived(hasAccountChanged);
        GolfGifts.Instance.OnSessionStateReceived(data, hasAccountChanged);
        OnGetUserInfo.SendPlayerInfoRequest();
        FriendsRemoteNotifications.Analyze();

        if (LoginManager.Instance.PlayerLoginData.realm == create_session.realm_enum.Facebook)
        {
            OnGetFriends.Send();
        }

        FriendsManager.Instance.NotificationSettings.UpdateSettings(data.settings);

        GameManager.Instance.ThePlayer.InitializeThePlayer(0, data.user_display_name);

        FreeCoinsDataHandler.Instance.UpdateData(data.free_bonus_status);

        Manager<BoxesManager>.Instance.InitTimedBoxes(data.user_timed_bags);

        GolfABTests.Instance.TreatABTestData(data.user_abtests);
        Manager<DealsManager>.Instance.SetupDeals(data.shop_deal_status);

        Manager<CustomizationDataHolder>.Get().ReadPlayerDataFromServer(data);
        ConfigurationManager.Instance.OnSessionStateReceived(data.latest_configuration);

        // The static fields are assigned even when no AchievementsManager instance exists;
        // Initialize runs only when one does.
        AchievementsManager.completedAchiesLevels = data.achievements;
        AchievementsManager.achiLevelsToCollect = data.achievements_to_collect;
        if (AchievementsManager.Instance != null)
        {
            AchievementsManager.Instance.Initialize();
        }

        GameManager.Instance.SessionStateArrived = true;

        GolfInApps.Instance.OnSessionStateReceived(data.is_paying_customer);
        GolfNewsfeed.Instance.OnConnectionStateChanged();

        GolfPromoBadgeManager.Instance.OnSessionState();
        // Promotion events fire whenever the user id differs from the previous one, including the
        // first session of the run.
        if (isLoggingInUserAccount)
        {
            GolfPromotions.Instance.TriggerOnSessionStateEvents(isFirstTimePlaying);
        }

        GolfVideoAds.Instance.OnDataFromSessionStateReceived(data.video_ads_status);

        StageManager.Instance.OnSessionStateReceived();
        TutorialManager.Instance.SessionStart(data.tutorial_data.index, data.tutorial_data.completed_states);
        GolfAnalytics.Instance.OnSessionStateReceived();
        GolfGDPR.Instance.OnSessionStateReceived(data);

        GolfRateIt.Instance.OnSessionState(data.rate_it_enabled);
        GolfNewsfeed.Instance.SetPayingUser(data.is_paying_customer);
        LuckyShotManager.Instance.OnSessionStateReceived(data.lucky_shot_status);

        UIManager.Instance.Get<UIHeader>().UpdateCurrency();

        // Bundle ids are synced with the server only on sessions after the first in this run.
        if (!isFirstTimePlaying)
        {
            CustomizationDownloadsManager.Get().SynchBundleIdsWithServer();
        }

        GameManager.Instance.State.ChangeState(GameState.GameStateTypes.Menu);

        UpdatePlayerPrefsWithNewHoleIndex(data.new_holes_info_data);

        // Reads the shop variant from the configuration that was refreshed earlier in this method,
        // and forwards the new deal data only for the NewDeals or OldAndNew variants.
        var shopRevampType = ConfigurationManager.Instance.GeneralConfigs.GetSectionShopRevampTypeForAbTest();
        if (shopRevampType == GeneralConfigHandler.ShopRevampTypes.NewDeals ||
            shopRevampType == GeneralConfigHandler.ShopRevampTypes.OldAndNew)
        {
            ((GolfDailyDealsManager) DailyDealsManager.Instance).ReceivedDataFromServer(data.new_shop_deal_status);
        }
    }

    /// <summary>
    /// Stores, for each tier, the newest hole index under a key made of player id and tier id, with
    /// -1 meaning nothing has been stored yet. A first value is saved with no timestamp. A higher
    /// index is saved together with the current time in ticks under the headerTime-prefixed key.
    /// Example: stored 3 and server 5 saves 5 and a timestamp; stored 5 and server 5, or a lower
    /// server index, changes nothing.
    /// </summary>
    private void UpdatePlayerPrefsWithNewHoleIndex(List<new_hole_info_data> newHolesInfoData)
    {
        for (int i = 0; i < newHolesInfoData.Count; i++)
        {
            var currentHoleIndex = PlayerPrefs.GetInt(PlayerData.Instance.Id + newHolesInfoData[i].tier_id, -1);
            if (currentHoleIndex == -1)
            {
                PlayerPrefs.SetInt(PlayerData.Instance.Id + newHolesInfoData[i].tier_id, newHolesInfoData[i].index);
            }
            else if (currentHoleIndex < newHolesInfoData[i].index)
            {
                PlayerPrefs.SetInt(PlayerData.Instance.Id + newHolesInfoData[i].tier_id, newHolesInfoData[i].index);
                PlayerPrefs.SetString(UITierItem.headerTime + PlayerData.Instance.Id + newHolesInfoData[i].tier_id,
                    DateTime.Now.Ticks.ToString());
            }
        }
    }

    #endregion
}
