using System;
using System.Collections.Generic;
using golf;
using Xunit;

public class MatchTests
{
    sealed class Client
    {
        public readonly NetworkManager Network = new NetworkManager();
        public readonly List<req> Received = new List<req>();

        public Client(int port)
        {
            bool connected = false;
            Network.RegisterToEvent(NetworkManager.EventType.ConnectionSuccess, (sender, e) => connected = true);
            foreach (req.type_enum type in new[] { req.type_enum.SESSION_STATE, req.type_enum.PLAYERS_FOUND, req.type_enum.MATCH_START, req.type_enum.OWNERSHIP_INFO, req.type_enum.SHOT_TAKEN, req.type_enum.NEXT_HOLE, req.type_enum.update_user_stats_data, req.type_enum.CHAT_MESSAGE })
            {
                Network.RegisterToEventByType(NetworkManager.EventType.MessageReceived, type, (sender, e) => Received.Add(e.response));
            }
            Network.InitializeConnection(NetworkManager.ConnectionType.Tcp, port, "127.0.0.1", true);
            Assert.True(ServerStandIn.RunFramesUntil(() => { Network.Update(); return connected; }));
            Send(new req { type = req.type_enum.REQ_CREATE_SESSION, create_session_data = new create_session { realm = create_session.realm_enum.Guest } });
            Assert.NotNull(WaitFor(req.type_enum.SESSION_STATE));
        }

        public void Send(req request)
        {
            Network.SendRequest(NetworkManager.ConnectionType.Tcp, request);
        }

        public req WaitFor(req.type_enum type, float seconds = 5f)
        {
            ServerStandIn.RunFramesUntil(() => { Network.Update(); return Received.Exists(r => r.type == type); }, seconds);
            return Received.Find(r => r.type == type);
        }
    }

    static ServerStandIn StartServer()
    {
        Environment.SetEnvironmentVariable("GOLF_BOT_WAIT_SECONDS", "0.3");
        return new ServerStandIn();
    }

    static req EnterQueue(int tierId)
    {
        return new req { type = req.type_enum.ENTER_GAME_QUEUE, enter_game_queue_data = new enter_game_queue { tier_id = tierId } };
    }

    [Fact]
    public void TwoPlayersQueuedForATierPlayOneMatchAndSeeEachOthersShots()
    {
        using (ServerStandIn server = StartServer())
        {
            Client a = new Client(server.Port);
            Client b = new Client(server.Port);
            a.Send(EnterQueue(1));
            b.Send(EnterQueue(1));

            golf.match_start startA = a.WaitFor(req.type_enum.MATCH_START).match_start_data;
            golf.match_start startB = b.WaitFor(req.type_enum.MATCH_START).match_start_data;
            Assert.Equal(2, a.Received.Find(r => r.type == req.type_enum.PLAYERS_FOUND).players_found_data.players.Count);
            Assert.Equal(startA.holes, startB.holes);
            Assert.NotEqual(startA.match_id, startB.match_id);

            a.Send(new req { type = req.type_enum.SHOT_TAKEN, shot_taken_data = new shot_taken { match_id = startA.match_id, position = new vector(), velocity = new vector { x = 3 } } });
            Assert.Equal(startA.match_id, b.WaitFor(req.type_enum.SHOT_TAKEN).shot_taken_data.match_id);
            a.Network.CloseConnections();
            b.Network.CloseConnections();
        }
    }

    // A guest past the tutorial picks rush and its first tier on the main page.
    static void StartARushMatch(ServerStandIn server)
    {
        StartTests.BootAsReturningGuest(server);
        Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<TorroLor.MUGOlf.UIMain>(), 30f));
        Program.Command("tap TorroLor.MUGOlf.UIMain.OnPlayClickRush".Split(' '));
        Assert.True(ServerStandIn.RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<UITierItem>() != null));
        Program.Command("tap UITierItem.Signal_OnBtTierRelease".Split(' '));
    }

    [Fact]
    public void AfterTheLastHoleTheRewardPageCreditsThePrizeOfTheRankAndItsXp()
    {
        using (ServerStandIn server = StartServer())
        {
            StartARushMatch(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush
                && !GameManager.Instance.IsInCountDown && InputsManager.Instance.IsInputEnable, 30f));
            ulong coins = PlayerData.Instance.CurrenciesData.SoftCurrency;
            int xp = PlayerData.Instance.ActivityDetails.Xp;

            Assert.True(ServerStandIn.RunFramesUntil(() =>
            {
                if (GameManager.Instance.ThePlayer.CanShoot())
                {
                    Program.Command("drag 540 700 540 500".Split(' '));
                }
                return UIManager.Instance.IsActiveInScene<UIRewardPage>();
            }, 60f));
            MatchResultsData results = GameManager.Instance.LastMatchResults;
            Assert.Equal(results.TierCfg.GetPrize(results.PlayerRank - 1), results.Winnings);
            Assert.True(ServerStandIn.RunFramesUntil(() => PlayerData.Instance.CurrenciesData.SoftCurrency == coins + (ulong)results.Winnings));
            Assert.Equal(xp + results.XpEarned, PlayerData.Instance.ActivityDetails.Xp);
        }
    }

    [Fact]
    public void AQuickChatMessageReachesTheOtherPlayerOfTheMatchAndTheirsComesBack()
    {
        Environment.SetEnvironmentVariable("GOLF_BOT_WAIT_SECONDS", "3");
        using (ServerStandIn server = new ServerStandIn())
        {
            Client other = new Client(server.Port);
            StartARushMatch(server);
            other.Send(EnterQueue(GameManager.Instance.CurrentSelectedTierId));
            Assert.NotNull(other.WaitFor(req.type_enum.MATCH_START, 30f));
            ChatManager.ChatMessageInfo heard = null;
            ChatManager.Instance.OnGameChatMessageReceived += m => heard = m;

            ChatManager.Instance.SendGameChat(ChatManager.ChatIDs.GoodGame, ChatManager.ChatCategories.OnlineGameReward);
            Assert.Equal((int)ChatManager.ChatIDs.GoodGame, other.WaitFor(req.type_enum.CHAT_MESSAGE).chat_message_data.message_id);
            other.Send(new req { type = req.type_enum.CHAT_MESSAGE, chat_message_data = new chat_message { message_id = (int)ChatManager.ChatIDs.Thanks } });
            Assert.True(ServerStandIn.RunFramesUntil(() => { other.Network.Update(); return heard != null; }));
            Assert.Equal(ChatManager.ChatIDs.Thanks, heard.messageId);
        }
    }

    [Fact]
    public void AMatchsXpRaisesTheLevelByTheProgressionAndTheRewardPageShowsItsPopupOnceWithTheAward()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<TorroLor.MUGOlf.UIMain>(), 30f));
            GameManager.Instance.CurrentSelectedTierId = 2;
            GameManager.Instance.RankManager.Initialize();
            PlayerData.Instance.ActivityDetails.SetXp(95);
            GameManager.Instance.UpdateLastMatchResults(1, -1, new List<user_info_update>());
            Assert.Equal(2, PlayerData.Instance.ActivityDetails.Level);
            Assert.Equal(95 + 30 - 100, PlayerData.Instance.ActivityDetails.Xp);

            UIManager.Instance.Show<UIRewardPage>();
            Assert.True(ServerStandIn.RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<UILevelUpPopup>() != null));
            ulong coins = PlayerData.Instance.CurrenciesData.SoftCurrency;
            UnityEngine.Object.FindObjectOfType<UILevelUpPopup>().Signal_OnCollectRelease();
            Assert.Equal(coins + 100, PlayerData.Instance.CurrenciesData.SoftCurrency);
            Assert.True(ServerStandIn.RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<UILevelUpPopup>() == null));
            ServerStandIn.RunFramesUntil(() => false, 2f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<UILevelUpPopup>());
        }
    }

    [Fact]
    public void ATierTheGuestCannotAffordOpensTheShopAndBackFromMatchmakingLeavesIt()
    {
        Environment.SetEnvironmentVariable("GOLF_BOT_WAIT_SECONDS", "30");
        using (ServerStandIn server = new ServerStandIn())
        {
            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<TorroLor.MUGOlf.UIMain>(), 30f));
            CurrenciesData currencies = PlayerData.Instance.CurrenciesData;
            ulong coins = currencies.SoftCurrency;
            currencies.SpendSoftCurrency((int)coins);
            Program.Command("tap TorroLor.MUGOlf.UIMain.OnPlayClickStandard".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<UITierItem>() != null));
            Program.Command("tap UITierItem.Signal_OnBtTierRelease".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIShopPopup>()));
            Assert.False(UIManager.Instance.IsActiveInScene<UIMatchmaking>());

            currencies.AddSoftCurrency((int)coins);
            Program.Command("key escape".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<UITierItem>() != null));
            Program.Command("tap UITierItem.Signal_OnBtTierRelease".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIMatchmaking>()));
            Program.Command("key escape".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => !UIManager.Instance.IsActiveInScene<UIMatchmaking>() && UIManager.Instance.IsActiveInScene<UITiersPage>()));
        }
    }

    [Fact]
    public void APlayersDragInARushMatchWithABallPowerEquippedUsesItPutsTheBallInTheCupAndTheServerMovesOn()
    {
        using (ServerStandIn server = StartServer())
        {
            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<TorroLor.MUGOlf.UIMain>(), 30f));
            Assert.True(BallPowerManager.Instance.Equip(301));
            int powers = BallPowerManager.Instance.GetBallPower(301).Quantity;
            Program.Command("tap TorroLor.MUGOlf.UIMain.OnPlayClickRush".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<UITierItem>() != null));
            Program.Command("tap UITierItem.Signal_OnBtTierRelease".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush
                && !GameManager.Instance.IsInCountDown && InputsManager.Instance.IsInputEnable, 30f));
            int firstHole = StageManager.Instance.CurrentHoleId;

            Assert.Equal(powers - 1, BallPowerManager.Instance.GetBallPower(301).Quantity);

            Program.Command("drag 540 700 540 500".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => StageManager.Instance.CurrentHoleId != firstHole, 20f));
        }
    }

    [Fact]
    public void ASwipeTurnsTheCameraUnlessItStartsWithinTheConfiguredDistanceOfTheStillBallInRush()
    {
        using (ServerStandIn server = StartServer())
        {
            StartARushMatch(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush
                && !GameManager.Instance.IsInCountDown && InputsManager.Instance.InputCameraCircle.IsInputEnable, 30f));
            Program.Command("wait 1".Split(' '));
            UnityEngine.Transform camera = CameraManager.Instance.MainCamera.transform;
            float yaw = camera.eulerAngles.y;

            Program.Command("drag 740 715 740 500".Split(' ')); // 0.6 in from the ball (at 540, 715): within the configured 1.5 in
            ServerStandIn.RunFramesUntil(() => false, 1f);
            Assert.Equal(yaw, camera.eulerAngles.y, 1);

            Program.Command("drag 540 1400 900 1400".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => UnityEngine.Mathf.Abs(UnityEngine.Mathf.DeltaAngle(yaw, camera.eulerAngles.y)) > 5f));
        }
    }

    [Fact]
    public void ABotOpponentPlaysItsRecordsIntoTheCupsAfterTheCountdownAndNeverShootsFromACup()
    {
        using (ServerStandIn server = StartServer())
        {
            StartARushMatch(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => GameManager.Instance.IsInCountDown, 30f));
            GolfPlayer bot = GameManager.Instance.GetPlayers()[0];

            Assert.True(ServerStandIn.RunFramesUntil(() => !GameManager.Instance.IsInCountDown && bot.ShotsCount == 0 || bot.ShotsCount > 0));
            Assert.False(GameManager.Instance.IsInCountDown);
            Assert.True(bot.IsBot());
            Assert.True(ServerStandIn.RunFramesUntil(() => bot.HoleCounter == 2 && bot.IsInHole, 60f));
            int shots = bot.ShotsCount;
            ServerStandIn.RunFramesUntil(() => false, 3f);
            Assert.Equal(shots, bot.ShotsCount);
        }
    }

    [Fact]
    public void APlayerAloneGetsABotWhoseOwnershipComesToItsClient()
    {
        using (ServerStandIn server = StartServer())
        {
            Client a = new Client(server.Port);
            a.Send(EnterQueue(2));

            List<golf_player> players = a.WaitFor(req.type_enum.PLAYERS_FOUND).players_found_data.players;
            golf_player bot = players.Find(p => p.is_bot);
            Assert.Equal(2, players.Count);
            Assert.Equal(bot.id, a.WaitFor(req.type_enum.OWNERSHIP_INFO).ownership_info_data.player_id);
            a.Network.CloseConnections();
        }
    }

    [Fact]
    public void APlayerWhoLeftTheQueueIsNotPutInAMatch()
    {
        using (ServerStandIn server = StartServer())
        {
            Client a = new Client(server.Port);
            a.Send(EnterQueue(3));
            a.Send(new req { type = req.type_enum.LEAVE_GAME_QUEUE });

            Assert.Null(a.WaitFor(req.type_enum.PLAYERS_FOUND, 1f));
            a.Network.CloseConnections();
        }
    }

    [Fact]
    public void ClassicHolesGoOnWhenEveryoneFinishedAndTheEndRanksByPoints()
    {
        using (ServerStandIn server = StartServer())
        {
            Client a = new Client(server.Port);
            a.Send(EnterQueue(1));
            golf.match_start start = a.WaitFor(req.type_enum.MATCH_START).match_start_data;
            uint botId = start.players.Find(p => p.is_bot).id;

            foreach (int hole in start.holes)
            {
                a.Send(new req { type = req.type_enum.HOLE_COMPLETED, hole_completed_data = new hole_completed { player_id = start.match_id, points = 2, hole_id = hole } });
                Assert.Null(a.WaitFor(req.type_enum.NEXT_HOLE, 0.2f));
                a.Send(new req { type = req.type_enum.HOLE_COMPLETED, hole_completed_data = new hole_completed { player_id = botId, points = 3, hole_id = hole } });
                if (hole != start.holes[start.holes.Count - 1])
                {
                    Assert.NotNull(a.WaitFor(req.type_enum.NEXT_HOLE));
                    a.Received.RemoveAll(r => r.type == req.type_enum.NEXT_HOLE);
                }
            }
            update_user_stats stats = a.WaitFor(req.type_enum.update_user_stats_data).update_user_stats_data;
            Assert.Equal(1, stats.rank);
            Assert.Equal(180, stats.progression_updates[0].delta_amount);
            Assert.Equal(1000 - 50 + 180, stats.progression_updates[0].final_amount);
            a.Network.CloseConnections();
        }
    }

    [Fact]
    public void TheBotRecordIsChosenByTheParCalibrationOfItsLevel()
    {
        MonkeyDatabase database = UnityEngine.ScriptableObject.CreateInstance<MonkeyDatabase>();
        for (int shots = 2; shots <= 4; shots++)
        {
            MonkeyRecord record = new MonkeyRecord { SpawnPointId = 1 };
            for (int i = 0; i < shots; i++)
            {
                record.Path.AddShot(new MonkeyShot());
            }
            database.AddRecord(record);
        }
        database.SetupRecords();

        Assert.Equal(4, database.GetRandomRecord(0, 3, new[] { new MonkeyBrain.Calibration(1, 1f) }).Path.ShotsCount);
        Assert.Equal(2, database.GetRandomRecord(0, 3, new[] { new MonkeyBrain.Calibration(0, 0f), new MonkeyBrain.Calibration(-1, 1f) }).Path.ShotsCount);
        Assert.Null(database.GetRandomRecord(1, 3, new[] { new MonkeyBrain.Calibration(0, 1f) }));
    }
}
