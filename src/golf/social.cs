using System.Collections.Generic;

namespace golf
{
    // A friend came online (pushed to the friends who receive statuses).
    public class friend_online
    {
        public string user_id;
        public string display_name;
    }

    // A chat line in a match or a room; the server relays it to the other players.
    public class chat_message
    {
        public string user_id;
        public string room_pid;
        public uint index_id;
        public int message_id;
        public int message_category;
    }

    public class gift
    {
        public enum gift_type
        {
            GIFT,
            REQUEST,
            SUGGESTED_REQUEST
        }

        public string gift_id;
        public string sender_id;
        public string sender_name;
        public gift_type type;
    }

    public class send_gifts
    {
        public bool is_request;
        public List<string> recipients = new List<string>();
    }

    public class send_gifts_result
    {
        public bool is_request;
        public bool success;
        public List<string> recipients = new List<string>();
        public List<gift> inbox = new List<gift>();
        public int collected_soft_currency;
    }

    public class collect_gift
    {
        public string gift_id;
    }

    // The weekly competitions: current id, time left, last week's boards and the awards waiting for the user.
    public class leaderboards_status
    {
        public uint competition_id;
        public float seconds_to_next_competition;
        public leaderboard last_week;
        public List<leaderboard_result> awards = new List<leaderboard_result>();
        public List<leaderboard_award> award_prizes = new List<leaderboard_award>();
    }

    public class facebook_prize
    {
        public int amount;
        public List<string> referred_user_ids = new List<string>();
        public List<string> referred_user_names = new List<string>();
    }
}
