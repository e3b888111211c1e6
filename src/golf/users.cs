using System.Collections.Generic;

namespace golf
{
    public class user_info_request
    {
        public string user_id;
    }

    public class user_data
    {
        public string user_id;
        public string display_name;
        public int games_played;
        public int games_won;
        public int level;
        public int loss_streak;
        public ulong total_winnings;
        public int win_streak;
        public int best_win_streak;
        public int xp;
        public int holes_in_one;
        public int best_rank_country;
        public int best_rank_global;
        public string country_code;
        public customization_info equipped_items;
    }

    public class customization_info
    {
        public List<int> ball_items = new List<int>();
        public List<int> clubs = new List<int>();
    }

    public class friend_info
    {
        public string user_id;
        public string display_name;
        public int level;
        public ulong total_winnings;
        public string country_code;
        public string facebook_id;
        public bool challengeable;
        public bool is_online;
    }

    public class friends_list
    {
        public List<friend_info> friends = new List<friend_info>();
    }

    public class leaderboard
    {
        public uint league;
        public string country;
        public List<leaderboard_entry> top_league_leaderboard = new List<leaderboard_entry>();
        public List<leaderboard_entry> user_league_leaderboard = new List<leaderboard_entry>();
        public List<leaderboard_entry> top_country_leaderboard = new List<leaderboard_entry>();
        public List<leaderboard_entry> user_country_leaderboard = new List<leaderboard_entry>();
        public List<leaderboard_entry> top_world_leaderboard = new List<leaderboard_entry>();
        public List<leaderboard_entry> user_world_leaderboard = new List<leaderboard_entry>();
        public List<leaderboard_entry> top_friends_leaderboard = new List<leaderboard_entry>();
        public List<leaderboard_entry> user_friends_leaderboard = new List<leaderboard_entry>();
    }

    public class leaderboard_entry
    {
        public string user_id;
        public string facebook_id;
        public string display_name;
        public int level;
        public uint rank;
        public uint league;
        public string country_code;
        public ulong winnings;
    }

    public class leaderboard_result
    {
        public enum result_type
        {
            LT_COUNTRY,
            LT_LEAGUE,
            LT_WORLD,
            LT_FRIENDS
        }

        public result_type type;
        public uint rank;
        public uint league;
        public string country;
    }

    public class leaderboard_award
    {
        public enum result_type
        {
            SOFT,
            PREMIUM
        }

        public result_type type;
        public uint amount;
    }

    public class achievement_level
    {
        public int achievement_level_id;
    }

    public class achievement_level_result
    {
        public int achievement_level_id;
        public bool success;
    }
}
