using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FacebookStandIn;
using golf;
using GolfNotification;
using Xunit;

public class SocialTests
{
    // Another player: a bare connection to the server stand-in that signs in with a Facebook token.
    sealed class Friend : IDisposable
    {
        readonly NetworkManager network = new NetworkManager();
        public readonly List<req> Received = new List<req>();
        public string Id;

        public Friend(ServerStandIn server, string name)
        {
            bool connected = false;
            network.RegisterToEvent(NetworkManager.EventType.ConnectionSuccess, (s, e) => connected = true);
            foreach (req.type_enum type in Enum.GetValues(typeof(req.type_enum)))
            {
                network.RegisterToEventByType(NetworkManager.EventType.MessageReceived, type, (s, e) => Received.Add(e.response));
            }
            network.InitializeConnection(NetworkManager.ConnectionType.Tcp, server.Port, "127.0.0.1", true);
            Assert.True(Run(() => connected));
            Send(new req { type = req.type_enum.REQ_CREATE_SESSION, create_session_data = new create_session { realm = create_session.realm_enum.Facebook, authentication_token = "fb:" + name } });
            Id = Wait(req.type_enum.SESSION_STATE).session_state_data.user_id;
        }

        public bool Run(Func<bool> condition)
        {
            return ServerStandIn.RunFramesUntil(() => { network.Update(); return condition(); }, 20f);
        }

        public void Send(req message)
        {
            network.SendRequest(NetworkManager.ConnectionType.Tcp, message);
        }

        public req Wait(req.type_enum type, Func<req, bool> match = null)
        {
            req found = null;
            Assert.True(Run(() => (found = Received.LastOrDefault(r => r.type == type && (match == null || match(r)))) != null), "no " + type);
            Received.Remove(found);
            return found;
        }

        public void Dispose()
        {
            network.CloseConnections();
        }
    }

    static void Boot(ServerStandIn server)
    {
        UnityEngine.Application.DataRoot = Path.Combine(Path.GetTempPath(), "golf-social-" + server.Port);
        UnityEngine.PlayerPrefs.Reload();
        Program.LoadBootScene(server.Port);
        Assert.True(ServerStandIn.RunFramesUntil(() => GameManager.Instance.SessionStateArrived && GameManager.Instance.UserInfoArrived, 30f));
    }

    static void LogInWithFacebook(string name)
    {
        FacebookSdk.UserName = name;
        LoginManager.Instance.LoginWithFacebook();
        Assert.True(ServerStandIn.RunFramesUntil(() => LoginManager.Instance.PlayerLoginData.realm == create_session.realm_enum.Facebook
            && LoginManager.Instance.GetState() == LoginManager.State.SessionStarted && PlayerData.Instance.CoreDetails.DisplayName == name, 30f));
    }

    static void LogInWithFacebookFromTheMainPage(ServerStandIn server)
    {
        StartTests.BootAsReturningGuest(server);
        Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<TorroLor.MUGOlf.UIMain>(), 30f));
        LogInWithFacebook("Ann");
    }

    [Fact]
    public void AFriendComingOnlineIsToastedAndTheStatusSettingIsKept()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            using (new Friend(server, "Bob")) { }
            LogInWithFacebookFromTheMainPage(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => FriendsManager.Instance.AllFriends.Count == 1));
            Assert.Equal("Bob", FriendsManager.Instance.AllFriends[0].CoreDetails.DisplayName);
            Assert.False(ServerStandIn.RunFramesUntil(() => NotificationsManager.Instance.CurrentNotification != null, 3f));

            using (Friend bob = new Friend(server, "Bob"))
            {
                Assert.True(ServerStandIn.RunFramesUntil(() => NotificationsManager.Instance.CurrentNotification is FriendOnlineNotifData));
                Assert.True(FriendsManager.Instance.UserFriends.IsAnyOnline);
                Assert.True(FriendsManager.Instance.AllFriends[0].StatusDetails.IsChallengable);
                Assert.Equal("Bob is online", NotificationsManager.Instance.GetComponentInChildren<FriendOnlineNotification>().GetComponentInChildren<UnityEngine.UI.Text>().text);

                NotificationsManager.Instance.EnqueueNotification(new FriendChallengeHostChangedNotifData(bob.Id, 5, 2f));
                Assert.IsType<FriendChallengeHostChangedNotifData>(NotificationsManager.Instance.CurrentNotification);

                golf.session_state stranger = StartTests.CreateGuestWhoFinishedTheTutorial(server.Port);
                StrangerUsersManager.Instance.RequestDetailsForUsers(StrangerUsersManager.Instance.GetUsersWithMissingDetails(new List<string> { bob.Id, stranger.user_id }), null);
                Assert.True(ServerStandIn.RunFramesUntil(() => UIPlayerInfoItem.FindPlayerName(stranger.user_id) == stranger.user_display_name));
                Assert.Null(StrangerUsersManager.Instance.GetDataForUser(bob.Id));

                FriendsManager.Instance.NotificationSettings.SetSendMyStatus(false);
                OnGetFriends.Send();
                Assert.True(ServerStandIn.RunFramesUntil(() => !OnGetFriends.IsWaitingForResponse));
                bob.Received.Clear();
                bob.Send(new req { type = req.type_enum.GET_FRIENDS_REQUEST });
                Assert.False(bob.Wait(req.type_enum.FRIENDS_LIST).friends_list_data.friends.Single().is_online);
            }
        }
    }

    [Fact]
    public void OnlineRecordsListTheRecentlySeenFriendsMostRecentFirst()
    {
        UnityEngine.Application.DataRoot = Path.Combine(Path.GetTempPath(), "golf-social-records");
        UnityEngine.PlayerPrefs.Reload();
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        OnlineTimeRecordsPersistence.Save(new Dictionary<string, OnlineTimeRecord>
        {
            { "1", new OnlineTimeRecord { UserDetails = new CoreUserDetails("1", "Old"), ReceptionTimestamp = now - 7200 } },
            { "2", new OnlineTimeRecord { UserDetails = new CoreUserDetails("2", "Earlier"), ReceptionTimestamp = now - 600 } },
            { "3", new OnlineTimeRecord { UserDetails = new CoreUserDetails("3", "Latest"), ReceptionTimestamp = now - 5 } },
        });

        FriendsOnlineTimeRecords records = new FriendsOnlineTimeRecords();
        Assert.Equal(new[] { "3", "2" }, records.GetRecentlyOnlineFriends());
        Assert.True(records.GetSortingIndex("3") > records.GetSortingIndex("1"));
        Assert.Equal(0L, records.GetSortingIndex("unknown"));

        // New details of a friend who is offline keep the time they were last seen.
        records.UpdateRecords(new List<CoreUserDetails> { new CoreUserDetails("1", "Renamed") }, new List<FriendData>());
        Assert.Equal(new[] { "3", "2" }, records.GetRecentlyOnlineFriends());
    }

    [Fact]
    public void DisplayNamesMarkGuestsAndACloneKeepsTheRawName()
    {
        Assert.True(new CoreUserDetails("7", "Guest_7").IsGuest());
        CoreUserDetails details = new CoreUserDetails("8", "Ann Lee_8");
        Assert.False(details.IsGuest());
        Assert.Equal("Ann Lee_8", details.Clone().DisplayNameRaw);
        Assert.Equal(details.DisplayName, details.Clone().DisplayName);
    }

    [Fact]
    public void AChallengedFriendJoinsTheRoomChatsAndTheMatchStarts()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            using (new Friend(server, "Bob")) { }
            LogInWithFacebookFromTheMainPage(server);
            using (Friend bob = new Friend(server, "Bob"))
            {
                FriendsChallenges room = FriendsManager.Instance.Challenges;
                List<Seat> seen = null;
                room.OnUsersStatusUpdated += seats => seen = seats;
                Assert.True(ServerStandIn.RunFramesUntil(() => FriendsManager.Instance.AllFriends.Count == 1));
                room.Challenge(bob.Id);
                UIRoomPage page = UIManager.Instance.Show<UIRoomPage>();

                Assert.True(ServerStandIn.RunFramesUntil(() => room.HasRoom && room.PlayerIsHost()));
                Assert.Equal(Seat.State.Reserved, room.RoomSeats.Single(s => s.UserId == bob.Id).CurrentState);
                string roomId = bob.Wait(req.type_enum.ROOM_INVITE_REQUEST).room_invite_request_data.room_pid;
                Assert.Equal(room.RoomId, roomId);

                bob.Send(new req { type = req.type_enum.ROOM_INVITE_RESPONSE, room_invite_response_data = new room_invite_response { accept = true, room_pid = roomId, user_id = bob.Id } });
                Assert.True(ServerStandIn.RunFramesUntil(() => room.GetCurrentMatchStatus() == room_status_changed.status_enum.AllSeatsReady));
                Assert.All(seen, s => Assert.Equal(Seat.State.Occupied, s.CurrentState));
                Assert.True(ServerStandIn.RunFramesUntil(() => page.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == "Bob")));

                Manager<ChatManager>.Instance.SendRoomChat(ChatManager.ChatIDs.GoodGame, ChatManager.ChatCategories.chat_host_room);
                Assert.Equal((int)ChatManager.ChatIDs.GoodGame, bob.Wait(req.type_enum.CHAT_MESSAGE).chat_message_data.message_id);

                room.RequestRoomMatchStart();
                Assert.True(room.IsHostAndWaitingForMatch());
                bob.Wait(req.type_enum.ROOM_START_MATCH_REQUEST);
                bob.Send(new req { type = req.type_enum.ROOM_START_MATCH_RESPONSE, room_start_match_response_data = new room_start_match_response { accept = true } });
                Assert.True(ServerStandIn.RunFramesUntil(() => room.GetCurrentMatchStatus() == room_status_changed.status_enum.GoToBuildPage));
                Assert.True(GameManager.Instance.IsFriendMatch);

                bob.Send(new req { type = req.type_enum.ROOM_LEAVE, room_leave_data = new room_leave { room_pid = roomId, user_id = bob.Id } });
                Assert.True(ServerStandIn.RunFramesUntil(() => room.RoomSeats.Count == 1));
            }
        }
    }

    [Fact]
    public void AGiftReachesTheFriendsInboxOnceAndItsCoinsAreCollected()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            using (new Friend(server, "Bob")) { }
            Boot(server);
            LogInWithFacebook("Ann");
            using (Friend bob = new Friend(server, "Bob"))
            {
                Assert.True(ServerStandIn.RunFramesUntil(() => GolfGifts.Instance.CanSendGiftToUser(bob.Id)));
                UIManager.Instance.Show<UISocialPage>().Signal_OnSendGiftsRelease();
                UIGiftPopup popup = UIManager.Instance.Get<UIGiftPopup>();
                Assert.True(ServerStandIn.RunFramesUntil(() => popup.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == "Bob")));
                popup.Signal_OnSendRequestRelease(); // the friends listed are pre-selected
                Assert.True(ServerStandIn.RunFramesUntil(() => !GolfGifts.Instance.CanSendGiftToUser(bob.Id)));
                gift received = bob.Wait(req.type_enum.SEND_GIFTS_RESPONSE).send_gifts_result_data.inbox.Single();
                Assert.Equal(gift.gift_type.GIFT, received.type);

                bob.Send(new req { type = req.type_enum.SEND_GIFTS_REQUEST, send_gifts_data = new send_gifts { recipients = new List<string> { PlayerData.Instance.Id } } });
                Assert.True(ServerStandIn.RunFramesUntil(() => GolfGifts.Instance.GetAllReceivedGifts().Count == 1));
                ulong coins = PlayerData.Instance.CurrenciesData.SoftCurrency;
                GolfGifts.Instance.CollectGift(GolfGifts.Instance.GetAllReceivedGifts()[0]);
                Assert.True(ServerStandIn.RunFramesUntil(() => GolfGifts.Instance.GetAllReceivedGifts().Count == 0));
                Assert.Equal(coins + 100, PlayerData.Instance.CurrenciesData.SoftCurrency);
                Assert.Contains(UIManager.Instance.Get<UIHeader>().GetComponentsInChildren<UnityEngine.UI.Text>(true), t => t.text == DALTETEC.Core.StringUtils.FormatGroupSeparator(coins + 100));
            }
        }
    }

    [Fact]
    public void WhenTheWeekEndsTheAwardOfTheOwnPlaceArrivesOnceWithLastWeeksBoard()
    {
        Environment.SetEnvironmentVariable("GOLF_COMPETITION_SECONDS", "3");
        try
        {
            using (ServerStandIn server = new ServerStandIn())
            {
                Boot(server);
                LeaderboardsManager boards = Manager<LeaderboardsManager>.Instance;
                Assert.InRange(boards.TimeToNextCompetition(), 0f, 3f);
                Assert.False(boards.SomeAwardForMe);

                System.Threading.Thread.Sleep(3500);
                GolfNetworkManager.Instance.Disconnect();
                Assert.True(ServerStandIn.RunFramesUntil(() => boards.SomeAwardForMe, 30f));
                leaderboard_result world = boards.CompetitionAwardResultList.Single(r => r.type == leaderboard_result.result_type.LT_WORLD);
                Assert.Equal(1u, world.rank);
                leaderboard_award award = boards.GetLeaderboardAward(world);
                Assert.Equal(leaderboard_award.result_type.PREMIUM, award.type);

                List<leaderboard_entry> entries = new List<leaderboard_entry>();
                string league = string.Empty;
                Assert.True(boards.GetCompetitionResult((int)boards.competitionId - 1, leaderboard_result.result_type.LT_WORLD, ref entries, ref league));
                Assert.Contains(entries, e => e.user_id == PlayerData.Instance.Id);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GOLF_COMPETITION_SECONDS", null);
        }
    }

    [Fact]
    public void AnotherPlayersProfileShowsTheirLevelRankAndXpAndGuestsTheDefaultAvatar()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            Boot(server);
            using (Friend bob = new Friend(server, "Bob"))
            {
                user_data data = null;
                OnGetUserInfo.SendUserInfoRequest(bob.Id, d => data = d);
                Assert.True(ServerStandIn.RunFramesUntil(() => data != null));

                UnityEngine.GameObject prefab = new UnityEngine.GameObject("header");
                prefab.SetActive(false);
                UIUserDataHeader header = prefab.AddComponent<UIUserDataHeader>();
                prefab.SetActive(true);
                GameActivityUserDetails bobActivity = new GameActivityUserDetails();
                bobActivity.OnUserInfoResponse(data);
                header.FillData(bobActivity, new CoreUserDetails(data.user_id, data.display_name));
                Assert.Equal(PlayerData.Instance.BuildUserRank(data.level), header.TfUserRank.text);
                Assert.Equal("0 / " + ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary[data.level].XpNeededForNextLevel, header.TfXp.text);

                Assert.EndsWith("avatars/default.png", UserAvatar.GetDefaultAvatarUrl());
                string url = null;
                UserAvatar.GetOrRequestUserAvatar(bob.Id, (s, u) => { }, u => url = u, out string requested, UserAvatar.SizeTier.Small);
                Assert.True(ServerStandIn.RunFramesUntil(() => url == requested));
            }
        }
    }

    [Fact]
    public void AGuestUpgradedToFacebookKeepsItsProgressAndGetsTheLoginPrizeOnce()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            Boot(server);
            string guestId = PlayerData.Instance.Id;
            ulong coins = PlayerData.Instance.CurrenciesData.SoftCurrency;

            LogInWithFacebook("Ann");
            Assert.Equal(guestId, PlayerData.Instance.Id);
            Assert.Equal(500, PlayerData.Instance.FacebookLoginPrize.Amount);

            GolfNetworkManager.Instance.Disconnect();
            Assert.True(ServerStandIn.RunFramesUntil(() => LoginManager.Instance.GetState() == LoginManager.State.SessionStarted && PlayerData.Instance.FacebookLoginPrize.Amount == 0, 30f));
            Assert.False(PlayerData.Instance.FacebookLoginPrize.IsAvailable);
            Assert.Equal(guestId, PlayerData.Instance.Id);
            Assert.Equal(coins + 500, PlayerData.Instance.CurrenciesData.SoftCurrency);
        }
    }

    [Fact]
    public void EachLevelUpPopupCreditsThatLevelsAwardInItsOwnCurrency()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            Boot(server);
            CurrenciesData currencies = PlayerData.Instance.CurrenciesData;
            foreach (int level in new[] { 2, 3 })
            {
                XpProgressionConfig award = ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary[level - 1];
                ulong soft = currencies.SoftCurrency;
                ulong hard = currencies.HardCurrency;
                UILevelUpPopup popup = UIManager.Instance.Show<UILevelUpPopup>();
                popup.SetupReward(level);
                popup.Signal_OnCollectRelease();
                popup.Signal_OnCollectRelease();
                bool isSoft = award.SoftCurrencyAward > 0;
                Assert.Equal(soft + (ulong)(isSoft ? award.SoftCurrencyAward : 0), currencies.SoftCurrency);
                Assert.Equal(hard + (ulong)(isSoft ? 0 : award.HardCurrencyAward), currencies.HardCurrency);
                Assert.True(ServerStandIn.RunFramesUntil(() => !UIManager.Instance.IsActiveInScene<UILevelUpPopup>()));
            }
        }
    }

    [Fact]
    public void TheReferralPopupNamesTheFriendsWhoJoinedAndTheBackKeyCollectsItsCoins()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            LogInWithFacebookFromTheMainPage(server);
            using (new Friend(server, "Bob")) using (new Friend(server, "Cid")) { }

            GolfNetworkManager.Instance.Disconnect();
            Assert.True(ServerStandIn.RunFramesUntil(() => PlayerData.Instance.FacebookReferralPrize.IsAvailable, 30f));
            GolfNewsfeed.Instance.DismissBoard(); // the player closes the urgent news board; the session's popups wait for it
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIPromoPanel>() && !UIManager.Instance.Get<UIPromoPanel>().IsAnimating));
            UIManager.Instance.Get<UIPromoPanel>().Signal_OnBtCloseRelease(); // the session's promo panel comes before the prize
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIFacebookInviteRewardPopup>()));
            string text = UIManager.Instance.Get<UIFacebookInviteRewardPopup>().TfDescr.text;
            Assert.Contains("Bob", text);
            Assert.Contains("Cid", text);

            ulong coins = PlayerData.Instance.CurrenciesData.SoftCurrency;
            Assert.True(ServerStandIn.RunFramesUntil(() => { Program.Command("key escape".Split(' ')); return PlayerData.Instance.CurrenciesData.SoftCurrency != coins; }));
            Assert.Equal(coins + 400, PlayerData.Instance.CurrenciesData.SoftCurrency);
        }
    }
}
