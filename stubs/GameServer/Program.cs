// Stand-in for the game's server (the game server that the client's NetworkManager talks to).
// It listens on 127.0.0.1, port from the first command-line argument or the GOLF_SERVER_PORT
// environment variable (default 7777). Messages are the game's own golf classes, framed like the
// client frames them: a 4-byte big-endian length, then the golf.req as UTF-8 JSON.
// Users live in memory only. Every request and reply is logged on standard output in one line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using golf;

public static class StandInSettings
{
    public const int DefaultPort = 7777;
    public const ulong StartingSoftCurrency = 1000;
    public const ulong StartingHardCurrency = 20;
    public const int StartingLevel = 1;
    public const string CountryCode = "US";
    public const int ProgressiveVideoCooldownSeconds = 60;
    public const float ShopCardsSecondsRemaining = 86400;
}

public partial class User
{
    public string Id;
    public string Token;
    public string AlternateToken;
    public string DisplayName;
    public create_session.realm_enum Realm;
    public ulong SoftCurrency = StandInSettings.StartingSoftCurrency;
    public ulong HardCurrency = StandInSettings.StartingHardCurrency;
    public int Level = StandInSettings.StartingLevel;
    public int Xp;
    public int GamesPlayed;
    public int GamesWon;
    public ulong TotalWinnings;
    public uint League;
    public string CountryCode = StandInSettings.CountryCode;
    public List<setting> Settings = new List<setting>();
    public tutorial_shown Tutorial = new tutorial_shown();
    public customization_info Equipped = new customization_info();
    public List<int> Achievements = new List<int>();
    public List<int> AchievementsToCollect = new List<int>();
}

public static partial class Program
{
    private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    private static readonly object stateLock = new object();
    private static readonly Dictionary<string, User> usersById = new Dictionary<string, User>();
    private static int nextUserNumber = 1001;

    public static void Main(string[] args)
    {
        int port = StandInSettings.DefaultPort;
        string portSetting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GOLF_SERVER_PORT");
        if (!string.IsNullOrEmpty(portSetting))
        {
            port = int.Parse(portSetting);
        }

        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Log("game server stand-in listening on 127.0.0.1:" + port);
        ConfigStandIn.Start();

        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Thread thread = new Thread(() => Serve(client));
            thread.IsBackground = true;
            thread.Start();
        }
    }

    private static void Log(string line)
    {
        lock (stateLock)
        {
            Console.WriteLine(line);
            Console.Out.Flush();
        }
    }

    private static void Serve(TcpClient client)
    {
        string peer = client.Client.RemoteEndPoint.ToString();
        Log("connected " + peer);
        NetworkStream stream = client.GetStream();
        User user = null;
        try
        {
            while (true)
            {
                byte[] body = frame.Read(stream);

                req request = JsonSerializer.Deserialize<req>(body, jsonOptions);
                Log("recv " + (user != null ? user.Id : peer) + " " + request.type + " " + Encoding.UTF8.GetString(body));

                List<req> replies;
                lock (stateLock)
                {
                    replies = Handle(request, ref user);
                    RegisterConnection(user, stream);
                }

                lock (stateLock)
                foreach (req reply in replies)
                {
                    Send(stream, user != null ? user.Id : peer, reply);
                }
            }
        }
        catch (Exception ex)
        {
            Log("disconnected " + peer + " (" + ex.GetType().Name + ": " + ex.Message + ")");
        }
        finally
        {
            lock (stateLock)
            {
                UnregisterConnection(user, stream);
            }

            client.Close();
        }
    }

    // Answers one request with the replies the client has handlers for. Runs under stateLock.
    private static List<req> Handle(req request, ref User user)
    {
        List<req> replies = new List<req>();
        req reply = new req();
        if (HandleSocial(request, ref user, replies))
        {
            return replies;
        }

        if (request.type == req.type_enum.REQ_CREATE_SESSION)
        {
            bool usedAlternateToken;
            user = FindOrCreateUser(request.create_session_data, out usedAlternateToken);
            reply.type = req.type_enum.SESSION_STATE;
            reply.session_state_data = BuildSessionState(user, usedAlternateToken);
            replies.Add(reply);
            return replies;
        }

        if (user == null)
        {
            Log("no session yet, " + request.type + " ignored");
            return replies;
        }

        if (Economy.Handle(request, user, replies))
        {
            return replies;
        }

        switch (request.type)
        {
            case req.type_enum.PING:
                reply.type = req.type_enum.PANG;
                reply.pang_data = new pang();
                break;

            case req.type_enum.USER_INFO_REQUEST:
                reply.type = req.type_enum.USER_INFO_RESPONSE;
                reply.user_info_response_data = BuildUserData(request.user_info_request_data.user_id);
                break;

            case req.type_enum.LEADERBOARD_REQUEST:
                reply.type = req.type_enum.LEADERBOARD_RESPONSE;
                reply.leaderboard_data = BuildLeaderboard(user);
                break;

            case req.type_enum.update_settings_request_data:
                user.Settings = request.update_settings_request_data.settings;
                return replies;

            case req.type_enum.tutorial_shown_data:
                user.Tutorial = request.tutorial_shown_data;
                return replies;

            case req.type_enum.update_equipped_items_data:
                user.Equipped = request.update_equipped_items_data;
                return replies;

            case req.type_enum.SHOP_CARD_REQUEST:
                reply.type = req.type_enum.SHOP_CARD_DATA;
                reply.shop_card_data = new shop_cards { seconds_remaining = StandInSettings.ShopCardsSecondsRemaining };
                break;

            case req.type_enum.SHOP_DEAL_REQUEST:
                reply.type = req.type_enum.SHOP_DEAL_RESPONSE;
                reply.shop_deal_response_data = new shop_deal_response
                {
                    id = request.shop_deal_request_data.id,
                    transaction_id = Guid.NewGuid().ToString("N")
                };
                break;

            case req.type_enum.ACHIEVEMENT_LEVEL_UP_REQUEST:
            {
                int levelId = request.achievement_level_request_data.achievement_level_id;
                if (!user.Achievements.Contains(levelId))
                {
                    user.Achievements.Add(levelId);
                    user.AchievementsToCollect.Add(levelId);
                }

                reply.type = req.type_enum.ACHIEVEMENT_LEVEL_UP_RESULT;
                reply.achievement_level_result_data = new achievement_level_result { achievement_level_id = levelId, success = true };
                break;
            }

            case req.type_enum.ACHIEVEMENT_REWARD_COLLECT_REQUEST:
            {
                int levelId = request.achievement_level_request_data.achievement_level_id;
                bool collected = user.AchievementsToCollect.Remove(levelId);
                if (collected)
                {
                    Economy.CollectAchievementReward(user, levelId);
                }
                reply.type = req.type_enum.ACHIEVEMENT_REWARD_COLLECT_RESULT;
                reply.achievement_level_result_data = new achievement_level_result { achievement_level_id = levelId, success = collected };
                break;
            }

            default:
                // Queue and match messages (MatchMaking.cs); the rest (minimize, time-out state, camera,
                // perks, rooms...) are reported only.
                return HandleMatch(request, user);
        }

        replies.Add(reply);
        return replies;
    }

    private static User FindOrCreateUser(create_session data, out bool usedAlternateToken)
    {
        usedAlternateToken = false;
        foreach (User known in usersById.Values)
        {
            if (!string.IsNullOrEmpty(data.authentication_token) && known.Token == data.authentication_token)
            {
                return known;
            }
        }

        foreach (User known in usersById.Values)
        {
            if (!string.IsNullOrEmpty(data.alternate_token) && known.AlternateToken == data.alternate_token)
            {
                usedAlternateToken = true;
                return known;
            }
        }

        User user = new User();
        user.Id = (nextUserNumber++).ToString();
        user.Token = Guid.NewGuid().ToString("N");
        user.AlternateToken = Guid.NewGuid().ToString("N");
        user.DisplayName = "Guest_" + user.Id;
        user.Realm = data.realm;
        usersById.Add(user.Id, user);
        Log("new user " + user.Id + " (" + user.Realm + ")");
        return user;
    }

    private static session_state BuildSessionState(User user, bool usedAlternateToken)
    {
        session_state state = new session_state();
        state.user_id = user.Id;
        state.session_id = Guid.NewGuid().ToString("N");
        state.user_display_name = user.DisplayName;
        state.authentication_token = user.Token;
        state.using_alternate_token = usedAlternateToken;
        state.alternate_token = user.AlternateToken;
        state.soft_currency = user.SoftCurrency;
        state.hard_currency = user.HardCurrency;
        state.server_props = new server_props();
        state.settings = user.Settings;
        state.free_bonus_status = new free_bonus();
        state.shop_deal_status = new shop_cards { seconds_remaining = StandInSettings.ShopCardsSecondsRemaining };
        state.achievements = user.Achievements;
        state.achievements_to_collect = user.AchievementsToCollect;
        state.tutorial_data = user.Tutorial;
        state.games_won = user.GamesWon;
        state.user_level = user.Level;
        state.user_xp = user.Xp;
        state.country_code = user.CountryCode;
        state.rate_it_enabled = true;
        state.current_league = user.League;
        state.latest_configuration = ConfigStandIn.LatestVersion();
        state.user_abtests = ConfigStandIn.AbTests();
        AddSocialState(user, state);
        Economy.FillSessionState(user, state);
        return state;
    }

    private static user_data BuildUserData(string userId)
    {
        User user;
        if (userId == null || !usersById.TryGetValue(userId, out user))
        {
            return new user_data { user_id = userId, display_name = string.Empty };
        }

        return new user_data
        {
            user_id = user.Id,
            display_name = user.DisplayName,
            games_played = user.GamesPlayed,
            games_won = user.GamesWon,
            level = user.Level,
            total_winnings = user.TotalWinnings,
            xp = user.Xp,
            country_code = user.CountryCode,
            equipped_items = user.Equipped
        };
    }

    private static leaderboard BuildLeaderboard(User user)
    {
        leaderboard board = new leaderboard();
        board.league = user.League;
        board.country = user.CountryCode;

        List<User> ranked = usersById.Values.OrderByDescending(u => u.TotalWinnings).ThenBy(u => u.Id).ToList();
        uint worldRank = 0;
        uint countryRank = 0;
        uint leagueRank = 0;
        foreach (User other in ranked)
        {
            leaderboard_entry world = BuildEntry(other, ++worldRank);
            board.top_world_leaderboard.Add(world);
            if (other == user)
            {
                board.user_world_leaderboard.Add(world);
            }

            if (other.CountryCode == user.CountryCode)
            {
                leaderboard_entry country = BuildEntry(other, ++countryRank);
                board.top_country_leaderboard.Add(country);
                if (other == user)
                {
                    board.user_country_leaderboard.Add(country);
                }
            }

            if (other.League == user.League)
            {
                leaderboard_entry league = BuildEntry(other, ++leagueRank);
                board.top_league_leaderboard.Add(league);
                if (other == user)
                {
                    board.user_league_leaderboard.Add(league);
                }
            }
        }

        return board;
    }

    private static leaderboard_entry BuildEntry(User user, uint rank)
    {
        return new leaderboard_entry
        {
            user_id = user.Id,
            display_name = user.DisplayName,
            level = user.Level,
            rank = rank,
            league = user.League,
            country_code = user.CountryCode,
            winnings = user.TotalWinnings
        };
    }
}
