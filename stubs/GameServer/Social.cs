// The server stand-in's social part: Facebook sign-in and guest upgrade, friends and presence,
// settings, challenge rooms, chat relay, gifts, leaderboards (friends board, last week, awards).
// Facebook users of the stand-in are all friends of each other. A Facebook token is "fb:<name>"
// (what the sign-in stand-in gives). Competitions last GOLF_COMPETITION_SECONDS (default a week).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using golf;

public partial class User
{
    public string FacebookToken;
    public List<gift> Gifts = new List<gift>();
    public HashSet<string> GiftedToday = new HashSet<string>();
    public HashSet<string> RequestedToday = new HashSet<string>();
    public DateTime GiftDay;
    public int PendingLoginPrize;
    public List<User> PendingReferrals = new List<User>();
    public List<leaderboard_result> PendingAwards = new List<leaderboard_result>();
    public List<leaderboard_award> PendingAwardPrizes = new List<leaderboard_award>();
    public leaderboard LastWeek;
}

public class RoomState
{
    public string Id;
    public string HostId;
    public int TierId = -1;
    public List<string> Joined = new List<string>();
    public List<string> Invited = new List<string>();
    public HashSet<string> StartAccepted = new HashSet<string>();
    public HashSet<string> StartAnswered = new HashSet<string>();
    public bool Starting;
}

public static partial class Program
{
    private const int FacebookLoginPrize = 500;
    private const int ReferralPrize = 200;
    private const int GiftSoftCurrency = 100;
    private const int RoomStartCountdownSeconds = 10;

    // A board's prizes by place, from the leaderboard prize table of the newest configuration the
    // configuration stand-in serves.
    private static List<(int min, int max, leaderboard_award.result_type type, uint amount)> ReadAwardTable(string category, uint league)
    {
        var table = new List<(int, int, leaderboard_award.result_type, uint)>();
        try
        {
            foreach (JsonElement prize in MatchSettings.Configuration().GetProperty("leaderboardPrizes").EnumerateArray())
            {
                if (prize.GetProperty("category").GetProperty("_value").GetString() == category
                    && (category != "league" || MatchSettings.Value(prize, "league") == league))
                {
                    table.Add((MatchSettings.Value(prize, "placementMin"), MatchSettings.Value(prize, "placementMax"),
                        prize.GetProperty("currency").GetProperty("_value").GetString() == "HardCurrency" ? leaderboard_award.result_type.PREMIUM : leaderboard_award.result_type.SOFT,
                        (uint)MatchSettings.Value(prize, "amount")));
                }
            }
        }
        catch (Exception ex) when (ex is IOException || ex is JsonException || ex is KeyNotFoundException)
        {
            Log("leaderboard prizes not read from the configuration: " + ex.Message);
        }

        return table;
    }

    private static readonly Dictionary<string, RoomState> rooms = new Dictionary<string, RoomState>();
    private static int nextRoomNumber = 1;
    private static long snapshotCompetition = -1;

    // Each user's last finished match: chat on the reward page goes to its players.
    private static readonly Dictionary<User, Match> finishedMatchByUser = new Dictionary<User, Match>();

    private static double CompetitionSeconds
    {
        get
        {
            string setting = Environment.GetEnvironmentVariable("GOLF_COMPETITION_SECONDS");
            return string.IsNullOrEmpty(setting) ? 7 * 24 * 3600 : double.Parse(setting);
        }
    }

    private static long CurrentCompetition
    {
        get { return (long)(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0 / CompetitionSeconds); }
    }

    private static void RegisterConnection(User user, NetworkStream stream)
    {
        if (user != null)
        {
            connections[user] = stream;
        }
    }

    private static void UnregisterConnection(User user, NetworkStream stream)
    {
        NetworkStream known;
        if (user != null && connections.TryGetValue(user, out known) && known == stream)
        {
            connections.Remove(user);
            LeaveQueue(user);
            LeaveRoomOf(user);
        }
    }

    private static bool IsOnline(User user)
    {
        return connections.ContainsKey(user);
    }

    private static bool Setting(User user, setting.setting_enum name)
    {
        setting found = user.Settings.FirstOrDefault(s => s.name == name);
        return found != null && found.value != null && found.value.bool_value;
    }

    private static IEnumerable<User> FriendsOf(User user)
    {
        return usersById.Values.Where(u => u != user && user.Realm == create_session.realm_enum.Facebook && u.Realm == create_session.realm_enum.Facebook);
    }

    private static User Find(string userId)
    {
        User user;
        return userId != null && usersById.TryGetValue(userId, out user) ? user : null;
    }

    // Answers the social requests; false leaves the request to the general handling.
    private static bool HandleSocial(req request, ref User user, List<req> replies)
    {
        if (request.type == req.type_enum.REQ_CREATE_SESSION)
        {
            user = SignIn(request.create_session_data, replies);
            return true;
        }

        if (user == null)
        {
            return false;
        }

        switch (request.type)
        {
            case req.type_enum.upgrade_guest_data_request:
                UpgradeGuest(user, request.upgrade_guest_request_data.facebook_token);
                replies.Add(new req
                {
                    type = req.type_enum.upgrade_guest_data_response,
                    upgrade_guest_response_data = new upgrade_guest_result { result = upgrade_guest_result.result_enum.SUCCESS }
                });
                return true;

            case req.type_enum.GET_FRIENDS_REQUEST:
                replies.Add(new req { type = req.type_enum.FRIENDS_LIST, friends_list_data = BuildFriendsList(user, false) });
                replies.Add(new req { type = req.type_enum.RECENTLY_ONLINE_FRIENDS, recently_online_friends_data = BuildFriendsList(user, true) });
                return true;

            case req.type_enum.update_settings_request_data:
                user.Settings = request.update_settings_request_data.settings;
                return true;

            case req.type_enum.LEADERBOARD_REQUEST:
                UpdateCompetition();
                replies.Add(new req { type = req.type_enum.LEADERBOARD_RESPONSE, leaderboard_data = BuildBoards(user) });
                return true;

            case req.type_enum.ROOM_INVITE_REQUEST:
                Invite(user, request.room_invite_request_data, replies);
                return true;

            case req.type_enum.ROOM_INVITE_RESPONSE:
                AnswerInvite(user, request.room_invite_response_data, replies);
                return true;

            case req.type_enum.ROOM_LEAVE:
                LeaveRoomOf(user);
                return true;

            case req.type_enum.ROOM_STATUS_CHANGED:
                ChangeTier(user, request.room_status_changed_data);
                return true;

            case req.type_enum.ROOM_START_MATCH_REQUEST:
                StartRoomMatch(user, replies);
                return true;

            case req.type_enum.ROOM_START_MATCH_RESPONSE:
                AnswerRoomMatchStart(user, request.room_start_match_response_data.accept);
                return true;

            case req.type_enum.CHAT_MESSAGE:
                RelayChat(user, request.chat_message_data);
                return true;

            case req.type_enum.SEND_GIFTS_REQUEST:
                replies.Add(new req { type = req.type_enum.SEND_GIFTS_RESPONSE, send_gifts_result_data = SendGifts(user, request.send_gifts_data) });
                return true;

            case req.type_enum.COLLECT_GIFT_REQUEST:
                replies.Add(new req { type = req.type_enum.SEND_GIFTS_RESPONSE, send_gifts_result_data = CollectGift(user, request.collect_gift_data.gift_id) });
                return true;
        }

        return false;
    }

    #region Sign-in, presence

    private static User SignIn(create_session data, List<req> replies)
    {
        User user = null;
        bool usedAlternateToken = false;
        bool isFacebook = data.realm == create_session.realm_enum.Facebook;
        if (isFacebook)
        {
            user = usersById.Values.FirstOrDefault(u => u.FacebookToken != null && u.FacebookToken == data.authentication_token);
        }

        if (user == null)
        {
            if (isFacebook)
            {
                data.alternate_token = null;
            }

            user = FindOrCreateUser(data, out usedAlternateToken);
            if (isFacebook && user.FacebookToken == null)
            {
                UpgradeGuest(user, data.authentication_token);
            }
        }

        session_state state = BuildSessionState(user, usedAlternateToken);
        AddUpgradeState(user, data, state);
        replies.Add(new req { type = req.type_enum.SESSION_STATE, session_state_data = state });

        if (!Setting(user, setting.setting_enum.disable_my_status_to_friends))
        {
            foreach (User friend in FriendsOf(user).Where(f => IsOnline(f) && !Setting(f, setting.setting_enum.disable_friends_status_to_me)))
            {
                Push(friend, new req { type = req.type_enum.FRIEND_ONLINE, friend_online_data = new friend_online { user_id = user.Id, display_name = user.DisplayName } });
            }
        }

        return user;
    }

    // Makes the account a Facebook one (keeping its progress), with the login prize once.
    private static void UpgradeGuest(User user, string facebookToken)
    {
        if (user.FacebookToken != null)
        {
            return;
        }

        string name = facebookToken != null && facebookToken.StartsWith("fb:") ? facebookToken.Substring(3) : "Facebook";
        foreach (User friend in usersById.Values.Where(u => u != user && u.FacebookToken != null))
        {
            friend.PendingReferrals.Add(user);
            friend.SoftCurrency += ReferralPrize;
        }

        user.FacebookToken = facebookToken;
        user.Realm = create_session.realm_enum.Facebook;
        user.DisplayName = name + "_" + user.Id;
        user.PendingLoginPrize = FacebookLoginPrize;
        user.SoftCurrency += FacebookLoginPrize;
        Log("user " + user.Id + " is now Facebook user " + name);
    }

    private static friends_list BuildFriendsList(User user, bool recentlyOnlineOnly)
    {
        friends_list list = new friends_list();
        foreach (User friend in FriendsOf(user))
        {
            bool showsStatus = !Setting(friend, setting.setting_enum.disable_my_status_to_friends) && !Setting(user, setting.setting_enum.disable_friends_status_to_me);
            bool online = showsStatus && IsOnline(friend);
            if (recentlyOnlineOnly && !online)
            {
                continue;
            }

            list.friends.Add(new friend_info
            {
                user_id = friend.Id,
                display_name = friend.DisplayName,
                level = friend.Level,
                total_winnings = friend.TotalWinnings,
                country_code = friend.CountryCode,
                facebook_id = friend.FacebookToken,
                challengeable = online,
                is_online = online
            });
        }

        return list;
    }

    private static void AddSocialState(User user, session_state state)
    {
        UpdateCompetition();
        ResetGiftDay(user);
        state.gifts = user.Gifts;
        state.gifted_today = user.GiftedToday.ToList();

        long competition = CurrentCompetition;
        double end = (competition + 1) * CompetitionSeconds;
        state.leaderboards_status = new leaderboards_status
        {
            competition_id = (uint)competition,
            seconds_to_next_competition = (float)(end - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0),
            last_week = user.LastWeek,
            awards = user.PendingAwards,
            award_prizes = user.PendingAwardPrizes
        };
        // The client credits the prizes it shows (awards, login and referral prizes) itself, so the
        // balances it gets with them leave them out; the stand-in's own balances have them already.
        ulong softShown = (ulong)user.PendingAwardPrizes.Where(p => p.type == leaderboard_award.result_type.SOFT).Sum(p => p.amount);
        ulong hardShown = (ulong)user.PendingAwardPrizes.Where(p => p.type == leaderboard_award.result_type.PREMIUM).Sum(p => p.amount);
        user.PendingAwards = new List<leaderboard_result>();
        user.PendingAwardPrizes = new List<leaderboard_award>();

        if (user.PendingLoginPrize > 0)
        {
            state.facebook_login_prize = new facebook_prize { amount = user.PendingLoginPrize };
            softShown += (ulong)user.PendingLoginPrize;
            user.PendingLoginPrize = 0;
        }

        if (user.PendingReferrals.Count > 0)
        {
            state.facebook_referral_prize = new facebook_prize
            {
                amount = ReferralPrize * user.PendingReferrals.Count,
                referred_user_ids = user.PendingReferrals.Select(u => u.Id).ToList(),
                referred_user_names = user.PendingReferrals.Select(u => u.DisplayName).ToList()
            };
            softShown += (ulong)state.facebook_referral_prize.amount;
            user.PendingReferrals.Clear();
        }

        foreach (setting.setting_enum name in new[] { setting.setting_enum.disable_my_status_to_friends, setting.setting_enum.disable_friends_status_to_me })
        {
            if (!user.Settings.Any(s => s.name == name))
            {
                user.Settings.Add(new setting { name = name, value = new setting_value { bool_value = false } });
            }
        }

        state.settings = user.Settings;
        state.soft_currency = user.SoftCurrency - softShown;
        state.hard_currency = user.HardCurrency - hardShown;
    }

    #endregion

    #region Leaderboards

    private static leaderboard BuildBoards(User user)
    {
        leaderboard board = BuildLeaderboard(user);
        uint rank = 0;
        foreach (User member in FriendsOf(user).Append(user).OrderByDescending(u => u.TotalWinnings).ThenBy(u => u.Id))
        {
            leaderboard_entry entry = BuildEntry(member, ++rank);
            entry.facebook_id = member.FacebookToken;
            board.top_friends_leaderboard.Add(entry);
            if (member == user)
            {
                board.user_friends_leaderboard.Add(entry);
            }
        }

        return board;
    }

    // When a competition ends, each user keeps its boards as last week's and gets the awards of its places.
    private static void UpdateCompetition()
    {
        long competition = CurrentCompetition;
        if (snapshotCompetition < 0)
        {
            snapshotCompetition = competition;
            return;
        }

        if (competition == snapshotCompetition)
        {
            return;
        }

        snapshotCompetition = competition;
        foreach (User user in usersById.Values.ToList())
        {
            user.LastWeek = BuildBoards(user);
            Award(user, leaderboard_result.result_type.LT_LEAGUE, user.LastWeek.user_league_leaderboard, user.LastWeek);
            Award(user, leaderboard_result.result_type.LT_COUNTRY, user.LastWeek.user_country_leaderboard, user.LastWeek);
            Award(user, leaderboard_result.result_type.LT_WORLD, user.LastWeek.user_world_leaderboard, user.LastWeek);
            if (user.Realm == create_session.realm_enum.Facebook)
            {
                Award(user, leaderboard_result.result_type.LT_FRIENDS, user.LastWeek.user_friends_leaderboard, user.LastWeek);
            }
        }
    }

    private static void Award(User user, leaderboard_result.result_type type, List<leaderboard_entry> ownRow, leaderboard board)
    {
        if (ownRow.Count == 0)
        {
            return;
        }

        uint place = ownRow[0].rank;
        string category = type == leaderboard_result.result_type.LT_LEAGUE ? "league" : type == leaderboard_result.result_type.LT_COUNTRY ? "country"
            : type == leaderboard_result.result_type.LT_WORLD ? "world" : "friends";
        foreach (var row in ReadAwardTable(category, board.league))
        {
            if (place < row.min || place > row.max)
            {
                continue;
            }

            user.PendingAwards.Add(new leaderboard_result { type = type, rank = place, league = board.league, country = board.country });
            user.PendingAwardPrizes.Add(new leaderboard_award { type = row.type, amount = row.amount });
            if (row.type == leaderboard_award.result_type.PREMIUM)
            {
                user.HardCurrency += row.amount;
            }
            else
            {
                user.SoftCurrency += row.amount;
            }

            return;
        }
    }

    #endregion

    #region Rooms

    private static RoomState RoomOf(User user)
    {
        return rooms.Values.FirstOrDefault(r => r.Joined.Contains(user.Id));
    }

    // Sends the room's state to its members; the requesting user gets it after the answer to its request.
    private static void BroadcastRoom(RoomState room, int countdown = 0, User requester = null, List<req> replies = null)
    {
        bool allSeatsReady = room.Invited.Count == 0 && room.Joined.Count >= 2;
        foreach (string memberId in room.Joined)
        {
            User member = Find(memberId);
            if (member == null)
            {
                continue;
            }

            req status = new req
            {
                type = req.type_enum.ROOM_STATUS_CHANGED,
                room_status_changed_data = new room_status_changed
                {
                    room_pid = room.Id,
                    host_id = room.HostId,
                    tier_id = room.TierId,
                    countdown = countdown,
                    room_status = room.Starting ? room_status_changed.status_enum.GoToBuildPage
                        : allSeatsReady ? room_status_changed.status_enum.AllSeatsReady : room_status_changed.status_enum.None,
                    joined_users = new List<string>(room.Joined),
                    invited_users = new List<string>(room.Invited),
                    playing_users = room.Starting ? room.StartAccepted.ToList() : new List<string>()
                }
            };
            if (member == requester)
            {
                replies.Add(status);
            }
            else
            {
                Push(member, status);
            }
        }
    }

    private static void Invite(User host, room_invite_request data, List<req> replies)
    {
        RoomState room;
        if (string.IsNullOrEmpty(data.room_pid))
        {
            LeaveRoomOf(host);
            room = new RoomState { Id = "room" + (nextRoomNumber++), HostId = host.Id };
            room.Joined.Add(host.Id);
            rooms.Add(room.Id, room);
            replies.Add(new req
            {
                type = req.type_enum.ROOM_RESPONSE,
                room_response_data = new room_response
                {
                    type = room_response.response_to_enum.CreateRoomResponse,
                    result = room_response.result_enum.Success,
                    room_pid = room.Id,
                    host_id = host.Id
                }
            });
        }
        else if (!rooms.TryGetValue(data.room_pid, out room) || room.HostId != host.Id)
        {
            return;
        }

        User friend = Find(data.friend_id);
        if (friend != null && !room.Joined.Contains(friend.Id) && !room.Invited.Contains(friend.Id))
        {
            room.Invited.Add(friend.Id);
            Push(friend, new req
            {
                type = req.type_enum.ROOM_INVITE_REQUEST,
                room_invite_request_data = new room_invite_request { room_pid = room.Id, host_id = room.HostId, friend_id = friend.Id }
            });
        }

        BroadcastRoom(room, 0, host, replies);
    }

    private static void AnswerInvite(User user, room_invite_response data, List<req> replies)
    {
        RoomState room;
        bool invited = rooms.TryGetValue(data.room_pid ?? string.Empty, out room) && room.Invited.Remove(user.Id);
        if (!invited)
        {
            if (data.accept)
            {
                replies.Add(new req
                {
                    type = req.type_enum.ROOM_RESPONSE,
                    room_response_data = new room_response { type = room_response.response_to_enum.InviteResponse, result = room_response.result_enum.Fail, room_pid = data.room_pid }
                });
            }

            return;
        }

        if (data.accept)
        {
            LeaveRoomOf(user);
            room.Joined.Add(user.Id);
            replies.Add(new req
            {
                type = req.type_enum.ROOM_RESPONSE,
                room_response_data = new room_response { type = room_response.response_to_enum.InviteResponse, result = room_response.result_enum.Success, room_pid = room.Id, host_id = room.HostId }
            });
        }

        BroadcastRoom(room, 0, user, replies);
    }

    private static void LeaveRoomOf(User user)
    {
        foreach (RoomState invitedTo in rooms.Values.Where(r => r.Invited.Remove(user.Id)).ToList())
        {
            BroadcastRoom(invitedTo);
        }

        RoomState room = RoomOf(user);
        if (room == null)
        {
            return;
        }

        room.Joined.Remove(user.Id);
        if (room.Joined.Count == 0)
        {
            rooms.Remove(room.Id);
            return;
        }

        if (room.HostId == user.Id)
        {
            room.HostId = room.Joined[0];
        }

        BroadcastRoom(room);
    }

    private static void ChangeTier(User user, room_status_changed data)
    {
        RoomState room = RoomOf(user);
        if (room == null || room.Id != data.room_pid || room.HostId != user.Id)
        {
            return;
        }

        room.TierId = data.tier_id;
        BroadcastRoom(room);
    }

    private static void StartRoomMatch(User host, List<req> replies)
    {
        RoomState room = RoomOf(host);
        if (room == null || room.HostId != host.Id || room.Joined.Count < 2)
        {
            replies.Add(new req
            {
                type = req.type_enum.ROOM_RESPONSE,
                room_response_data = new room_response { type = room_response.response_to_enum.StartMatchResponse, result = room_response.result_enum.StartMatchAborted }
            });
            return;
        }

        room.StartAccepted = new HashSet<string> { host.Id };
        room.StartAnswered = new HashSet<string> { host.Id };
        foreach (string memberId in room.Joined.Where(id => id != host.Id))
        {
            Push(Find(memberId), new req
            {
                type = req.type_enum.ROOM_START_MATCH_REQUEST,
                room_start_match_request_data = new room_start_match_request { room_pid = room.Id, user_id = host.Id }
            });
        }

        BroadcastRoom(room, RoomStartCountdownSeconds);
    }

    private static void AnswerRoomMatchStart(User user, bool accept)
    {
        RoomState room = RoomOf(user);
        if (room == null || room.StartAnswered.Count == 0 || !room.StartAnswered.Add(user.Id))
        {
            return;
        }

        if (accept)
        {
            room.StartAccepted.Add(user.Id);
        }

        if (room.StartAnswered.Count < room.Joined.Count)
        {
            return;
        }

        if (room.StartAccepted.Count >= 2)
        {
            room.Starting = true;
            BroadcastRoom(room);
            room.Starting = false;
            StartFriendsMatch(room);
        }
        else
        {
            Push(Find(room.HostId), new req
            {
                type = req.type_enum.ROOM_RESPONSE,
                room_response_data = new room_response { type = room_response.response_to_enum.StartMatchResponse, result = room_response.result_enum.StartMatchAborted }
            });
        }

        room.StartAnswered.Clear();
    }

    // The players who accepted play a match of the room's tier together, without strangers or bots.
    private static void StartFriendsMatch(RoomState room)
    {
        int tierId = room.TierId >= 0 ? room.TierId : 1;
        List<User> waiting;
        queuesByTier.TryGetValue(tierId, out waiting);
        queuesByTier[tierId] = room.Joined.Where(room.StartAccepted.Contains).Select(Find).ToList();
        StartMatch(tierId, 0, true);
        if (waiting != null)
        {
            queuesByTier[tierId] = waiting;
        }
        else
        {
            queuesByTier.Remove(tierId);
        }
    }

    #endregion

    #region Chat

    private static void RelayChat(User sender, chat_message message)
    {
        message.user_id = sender.Id;
        req relayed = new req { type = req.type_enum.CHAT_MESSAGE, chat_message_data = message };
        if (string.IsNullOrEmpty(message.room_pid))
        {
            Match match;
            if (matchesByUser.TryGetValue(sender, out match) || finishedMatchByUser.TryGetValue(sender, out match))
            {
                RelayToOthers(match, sender, relayed);
            }

            return;
        }

        RoomState room = RoomOf(sender);
        if (room == null || room.Id != message.room_pid)
        {
            return;
        }

        foreach (string memberId in room.Joined.Where(id => id != sender.Id).ToList())
        {
            User member = Find(memberId);
            if (member != null)
            {
                Push(member, relayed);
            }
        }
    }

    #endregion

    #region Gifts

    private static void ResetGiftDay(User user)
    {
        if (user.GiftDay != DateTime.UtcNow.Date)
        {
            user.GiftDay = DateTime.UtcNow.Date;
            user.GiftedToday.Clear();
            user.RequestedToday.Clear();
        }
    }

    private static void Give(User from, User to, gift.gift_type type)
    {
        (type == gift.gift_type.GIFT ? from.GiftedToday : from.RequestedToday).Add(to.Id);
        to.Gifts.Add(new gift { gift_id = Guid.NewGuid().ToString("N"), sender_id = from.Id, sender_name = from.DisplayName, type = type });
        Push(to, new req
        {
            type = req.type_enum.SEND_GIFTS_RESPONSE,
            send_gifts_result_data = new send_gifts_result { success = true, inbox = to.Gifts }
        });
    }

    private static send_gifts_result SendGifts(User sender, send_gifts data)
    {
        ResetGiftDay(sender);
        HashSet<string> done = data.is_request ? sender.RequestedToday : sender.GiftedToday;
        HashSet<string> friends = new HashSet<string>(FriendsOf(sender).Select(f => f.Id));
        send_gifts_result result = new send_gifts_result { is_request = data.is_request, inbox = sender.Gifts };
        foreach (string recipientId in data.recipients.Distinct())
        {
            User recipient = Find(recipientId);
            if (recipient == null || !friends.Contains(recipientId) || done.Contains(recipientId))
            {
                continue;
            }

            Give(sender, recipient, data.is_request ? gift.gift_type.REQUEST : gift.gift_type.GIFT);
            result.recipients.Add(recipientId);
        }

        result.success = result.recipients.Count > 0;
        return result;
    }

    // A gift's coins go to the user; answering a request sends the requester a gift.
    private static send_gifts_result CollectGift(User user, string giftId)
    {
        ResetGiftDay(user);
        send_gifts_result result = new send_gifts_result { inbox = user.Gifts };
        gift found = user.Gifts.FirstOrDefault(g => g.gift_id == giftId);
        if (found == null)
        {
            return result;
        }

        user.Gifts.Remove(found);
        result.success = true;
        if (found.type == gift.gift_type.GIFT)
        {
            user.SoftCurrency += GiftSoftCurrency;
            result.collected_soft_currency = GiftSoftCurrency;
            return result;
        }

        User requester = Find(found.sender_id);
        if (requester != null && !user.GiftedToday.Contains(requester.Id))
        {
            Give(user, requester, gift.gift_type.GIFT);
            result.recipients.Add(requester.Id);
        }

        return result;
    }

    #endregion
}
