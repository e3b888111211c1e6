// Game-server stand-in, queue and match part: players queued for a tier are put in one match (when a
// player waits alone for BotWaitSeconds, bot opponents fill the match and the player's client plays
// them); the match gets its holes, its players are sent players-found, game-starting and match-start
// (and the ownership of each bot, with its level), and each player pays the tier's fee; each player's shots
// and stops are relayed to the others; hole-completed messages (every player is told the total points) decide the next hole (classic: once everybody
// finished it; rush: each player's own, a bot's sent to the client playing it) and the end, where each player
// gets its rank, the tier's prize for it (coins) and XP (levels and their awards).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using golf;

public static class MatchSettings
{
    public static readonly int MaxPlayers = 4;
    public static readonly float BotWaitSeconds = float.Parse(Environment.GetEnvironmentVariable("GOLF_BOT_WAIT_SECONDS") ?? "1", System.Globalization.CultureInfo.InvariantCulture);
    public static readonly int BotOpponents = int.Parse(Environment.GetEnvironmentVariable("GOLF_BOT_OPPONENTS") ?? "1");
    public static readonly ownership_info.level_type BotLevel = ownership_info.level_type.HARD;
    // Holes of a tier whose configuration row can't be read.
    public static readonly int[] DefaultHoles = { 1, 2, 3 };

    // The newest configuration the configuration stand-in serves.
    public static JsonElement Configuration()
    {
        string folder = Environment.GetEnvironmentVariable("GOLF_CONFIG_FOLDER") ?? Path.Combine(AppContext.BaseDirectory, "config");
        string version = File.ReadAllText(Path.Combine(folder, "latest.txt")).Trim();
        using (JsonDocument config = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, version, "GameConfiguration.json"))))
        {
            return config.RootElement.GetProperty("gameConfig").Clone();
        }
    }

    // The tier's row: its holes, whether it is played as rush (each player goes on alone), its fee,
    // prizes and XP by rank.
    public static void ReadTier(Match match)
    {
        try
        {
            foreach (JsonElement tier in Configuration().GetProperty("tiersList").EnumerateArray())
            {
                if (Value(tier, "id") == match.TierId)
                {
                    match.IsRush = tier.GetProperty("gameplayType").GetProperty("_value").GetString() == "rush";
                    match.Holes.AddRange(tier.GetProperty("holes").GetProperty("_value").GetString().Split(',').Select(int.Parse));
                    match.Fee = int.Parse(ForAbGroup(tier.GetProperty("fee").GetProperty("_value")));
                    match.Prizes = ForAbGroup(tier.GetProperty("prizes").GetProperty("_value")).Split('|', ',').Select(int.Parse).ToArray();
                    match.Xp = tier.GetProperty("rewardXpWin").GetProperty("_value").GetString().Split(',').Select(int.Parse).ToArray();
                    return;
                }
            }
        }
        catch (Exception ex) when (ex is IOException || ex is JsonException || ex is KeyNotFoundException)
        {
            Console.WriteLine("tier " + match.TierId + " not read from the configuration: " + ex.Message);
        }
        match.Holes.AddRange(DefaultHoles);
    }

    // A value that an A/B test varies: the one of the group the stand-in puts every user in.
    private static string ForAbGroup(JsonElement value)
    {
        if (value.ValueKind != JsonValueKind.Object)
        {
            return value.ToString();
        }
        user_abtest test = ConfigStandIn.AbTests().FirstOrDefault(t => t.abtest_name == value.GetProperty("name").GetString());
        JsonElement grouped;
        return test != null && value.TryGetProperty(test.group_name, out grouped) ? grouped.GetString() : value.GetProperty("default").GetString();
    }

    // XP raises the level by the configuration's XP progression; each level reached gives its award.
    public static void AddXp(User user, int xp)
    {
        user.Xp += xp;
        Dictionary<int, JsonElement> levels = Configuration().GetProperty("xpProgressionList").EnumerateArray().ToDictionary(l => Value(l, "level"));
        JsonElement row;
        while (levels.TryGetValue(user.Level, out row) && levels.ContainsKey(user.Level + 1) && user.Xp >= Value(row, "xpNeeded"))
        {
            user.Xp -= Value(row, "xpNeeded");
            user.Level++;
            user.SoftCurrency += (ulong)Value(row, "softCurrencyAward");
            user.HardCurrency += (ulong)Value(row, "hardCurrencyAward");
        }
    }

    // A configuration row's number.
    public static int Value(JsonElement row, string key)
    {
        return row.GetProperty(key).GetProperty("_value").GetInt32();
    }
}

public class MatchSeat
{
    public uint PlayerId;
    public User User;
    public string DisplayName;
    public int HolesCompleted;
    public int TotalPoints;
    public DateTime LastHoleAt;
}

public class Match
{
    public uint Id;
    public int TierId;
    public bool IsRush;
    public int Fee;
    public int[] Prizes = new int[0];
    public int[] Xp = new int[0];
    public List<int> Holes = new List<int>();
    public List<MatchSeat> Seats = new List<MatchSeat>();
    public int CurrentHoleIndex;
    public bool Ended;
}

public static partial class Program
{
    private static readonly Dictionary<User, NetworkStream> connections = new Dictionary<User, NetworkStream>();
    private static readonly Dictionary<int, List<User>> queuesByTier = new Dictionary<int, List<User>>();
    private static readonly Dictionary<User, Match> matchesByUser = new Dictionary<User, Match>();
    private static readonly List<Timer> botTimers = new List<Timer>();
    private static uint nextMatchId = 1;
    private static uint nextPlayerId = 1;

    private static void Send(NetworkStream stream, string to, req reply)
    {
        byte[] json = JsonSerializer.SerializeToUtf8Bytes(reply, jsonOptions);
        byte[] framed = frame.Wrap(json);
        lock (stream)
        {
            stream.Write(framed, 0, framed.Length);
        }
        Log("send " + to + " " + reply.type + " " + Encoding.UTF8.GetString(json));
    }

    // Sends to a user outside of its own request's replies. Runs under stateLock.
    private static void Push(User user, req message)
    {
        NetworkStream stream;
        if (user != null && connections.TryGetValue(user, out stream))
        {
            try
            {
                Send(stream, user.Id, message);
            }
            catch (Exception ex)
            {
                Log("push to " + user.Id + " failed: " + ex.Message);
            }
        }
    }

    // Runs under stateLock.
    private static List<req> HandleMatch(req request, User user)
    {
        List<req> replies = new List<req>();
        Match match;
        matchesByUser.TryGetValue(user, out match);
        switch (request.type)
        {
            case req.type_enum.ENTER_GAME_QUEUE:
                EnterQueue(user, request.enter_game_queue_data.tier_id);
                break;
            case req.type_enum.LEAVE_GAME_QUEUE:
                LeaveQueue(user);
                if (match != null)
                {
                    LeaveRunningMatch(match, user);
                }
                break;
            case req.type_enum.SHOT_TAKEN:
                if (match != null)
                {
                    request.shot_taken_data.rtt = 0;
                    RelayToOthers(match, user, request);
                }
                break;
            case req.type_enum.STOP_MOVING:
                if (match != null)
                {
                    RelayToOthers(match, user, request);
                }
                break;
            case req.type_enum.HOLE_COMPLETED:
                if (match != null)
                {
                    OnHoleCompleted(match, request.hole_completed_data);
                }
                break;
            case req.type_enum.CHANGE_OWNERSHIP:
                Log("bot " + request.change_ownership_data.player_id + " plays record " + request.change_ownership_data.record_id + " on hole " + request.change_ownership_data.hole_id);
                break;
        }
        return replies;
    }

    private static void EnterQueue(User user, int tierId)
    {
        LeaveQueue(user);
        matchesByUser.Remove(user);
        List<User> queue;
        if (!queuesByTier.TryGetValue(tierId, out queue))
        {
            queue = new List<User>();
            queuesByTier.Add(tierId, queue);
        }
        queue.Add(user);

        if (queue.Count >= MatchSettings.MaxPlayers || (queue.Count > 1 && MatchSettings.BotOpponents == 0))
        {
            StartMatch(tierId, 0);
            return;
        }

        if (queue.Count == 1 && MatchSettings.BotOpponents > 0)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                lock (stateLock)
                {
                    botTimers.Remove(timer);
                    List<User> waiting;
                    if (queuesByTier.TryGetValue(tierId, out waiting) && waiting.Contains(user))
                    {
                        StartMatch(tierId, waiting.Count == 1 ? MatchSettings.BotOpponents : 0);
                    }
                }
            }, null, (int)(MatchSettings.BotWaitSeconds * 1000), Timeout.Infinite);
            botTimers.Add(timer);
        }
    }

    private static void LeaveQueue(User user)
    {
        foreach (List<User> queue in queuesByTier.Values)
        {
            queue.Remove(user);
        }
    }

    // The leaver's seat (and the bots its client played) leave; the others go on without them.
    private static void LeaveRunningMatch(Match match, User user)
    {
        matchesByUser.Remove(user);
        bool ownedBots = match.Seats.First(s => s.User != null) == match.Seats.First(s => s.User == user);
        match.Seats.RemoveAll(s => s.User == user || (ownedBots && s.User == null));
        Log("match " + match.Id + ": " + user.Id + " left");
        if (!match.Ended && match.Seats.Count > 0 && match.Seats.All(s => s.HolesCompleted >= match.Holes.Count))
        {
            EndMatch(match);
        }
    }

    // A room's match (friendMatch) costs no fee and pays no prize: the client's room flow spends and credits nothing.
    private static void StartMatch(int tierId, int bots, bool friendMatch = false)
    {
        List<User> queue = queuesByTier[tierId];
        Match match = new Match();
        match.Id = nextMatchId++;
        match.TierId = tierId;
        MatchSettings.ReadTier(match);
        if (friendMatch)
        {
            match.Fee = 0;
            match.Prizes = new int[0];
        }

        foreach (User human in queue.Take(MatchSettings.MaxPlayers).ToList())
        {
            match.Seats.Add(new MatchSeat { PlayerId = nextPlayerId++, User = human, DisplayName = human.DisplayName });
            human.SoftCurrency -= Math.Min(human.SoftCurrency, (ulong)match.Fee);
            queue.Remove(human);
            matchesByUser[human] = match;
        }
        for (int i = 0; i < bots; i++)
        {
            uint botId = nextPlayerId++;
            match.Seats.Add(new MatchSeat { PlayerId = botId, DisplayName = "Guest_" + (9000 + botId) });
        }
        Log("match " + match.Id + " tier " + tierId + (match.IsRush ? " rush" : " classic") + " holes " + string.Join(",", match.Holes) + " players " + string.Join(",", match.Seats.Select(s => s.PlayerId + (s.User == null ? "(bot)" : "(" + s.User.Id + ")"))));

        List<golf_player> players = match.Seats.Select(s => new golf_player { id = s.PlayerId, user_id = s.User != null ? s.User.Id : string.Empty, display_name = s.DisplayName, is_bot = s.User == null }).ToList();
        User botOwner = match.Seats[0].User;
        foreach (MatchSeat seat in match.Seats.Where(s => s.User != null))
        {
            Push(seat.User, new req { type = req.type_enum.PLAYERS_FOUND, players_found_data = new players_found { tier_id = tierId, players = players } });
            Push(seat.User, new req { type = req.type_enum.GAME_STARTING, game_starting_data = new game_starting() });
            Push(seat.User, new req { type = req.type_enum.MATCH_START, match_start_data = new match_start { match_id = seat.PlayerId, tier_id = tierId, holes = match.Holes, players = players } });
        }
        foreach (MatchSeat bot in match.Seats.Where(s => s.User == null))
        {
            Push(botOwner, new req { type = req.type_enum.OWNERSHIP_INFO, ownership_info_data = new ownership_info { player_id = bot.PlayerId, level = MatchSettings.BotLevel, hole_id = match.Holes[0] } });
        }
    }

    private static void RelayToOthers(Match match, User from, req message)
    {
        foreach (MatchSeat seat in match.Seats)
        {
            if (seat.User != null && seat.User != from)
            {
                Push(seat.User, message);
            }
        }
    }

    private static void OnHoleCompleted(Match match, hole_completed data)
    {
        MatchSeat seat = match.Seats.FirstOrDefault(s => s.PlayerId == data.player_id);
        if (seat == null || match.Ended || seat.HolesCompleted >= match.Holes.Count)
        {
            return;
        }
        seat.HolesCompleted++;
        seat.TotalPoints += data.points;
        seat.LastHoleAt = DateTime.UtcNow;
        Log("match " + match.Id + " player " + seat.PlayerId + " completed hole " + data.hole_id + " with " + data.points + " points (" + seat.HolesCompleted + "/" + match.Holes.Count + ")");
        foreach (MatchSeat human in match.Seats.Where(s => s.User != null))
        {
            Push(human.User, new req { type = req.type_enum.HOLE_COMPLETED, hole_completed_data = new hole_completed { player_id = seat.PlayerId, points = seat.TotalPoints, hole_id = data.hole_id } });
        }

        if (match.Seats.All(s => s.HolesCompleted >= match.Holes.Count))
        {
            EndMatch(match);
        }
        else if (match.IsRush && seat.HolesCompleted < match.Holes.Count)
        {
            Push(seat.User ?? match.Seats.First(s => s.User != null).User, new req { type = req.type_enum.NEXT_HOLE, next_hole_data = new next_hole { hole_id = match.Holes[seat.HolesCompleted], player_id = seat.PlayerId } });
        }
        else if (!match.IsRush && match.Seats.All(s => s.HolesCompleted > match.CurrentHoleIndex))
        {
            match.CurrentHoleIndex++;
            foreach (MatchSeat human in match.Seats.Where(s => s.User != null))
            {
                Push(human.User, new req { type = req.type_enum.NEXT_HOLE, next_hole_data = new next_hole { hole_id = match.Holes[match.CurrentHoleIndex], player_id = human.PlayerId } });
            }
        }
    }

    private static void EndMatch(Match match)
    {
        match.Ended = true;
        // Rush is a race: the first to finish is ahead; classic counts the points (strokes).
        List<MatchSeat> ranked = match.Seats.OrderByDescending(s => s.HolesCompleted).ThenBy(s => match.IsRush ? s.LastHoleAt.Ticks : s.TotalPoints).ToList();
        Log("match " + match.Id + " ended: " + string.Join(", ", ranked.Select((s, i) => (i + 1) + ". " + s.PlayerId + " (" + s.TotalPoints + ")")));
        for (int i = 0; i < ranked.Count; i++)
        {
            MatchSeat seat = ranked[i];
            if (seat.User == null)
            {
                continue;
            }
            seat.User.GamesPlayed++;
            if (i == 0)
            {
                seat.User.GamesWon++;
            }
            matchesByUser.Remove(seat.User);
            finishedMatchByUser[seat.User] = match;
            update_user_stats stats = new update_user_stats { rank = i + 1, timed_bag_info = Economy.MatchBag(seat.User, i == 0) };
            int prize = i < match.Prizes.Length ? match.Prizes[i] : 0;
            seat.User.SoftCurrency += (ulong)prize;
            stats.progression_updates.Add(new user_info_update { type = user_info_update.type_enum.SOFT_CURRENCY, delta_amount = prize, final_amount = (long)seat.User.SoftCurrency });
            MatchSettings.AddXp(seat.User, i < match.Xp.Length ? match.Xp[i] : 0);
            Push(seat.User, new req { type = req.type_enum.update_user_stats_data, update_user_stats_data = stats });
        }
        // A room's match is over: its members are told the room waits for the next one.
        foreach (RoomState room in match.Seats.Where(s => s.User != null).Select(s => RoomOf(s.User)).Where(r => r != null).Distinct().ToList())
        {
            BroadcastRoom(room);
        }
    }
}
