using System.Collections.Generic;

namespace golf
{
    public class enter_game_queue
    {
        public int tier_id;
    }

    public class golf_player
    {
        public uint id;
        public string user_id;
        public string display_name;
        public bool is_bot;
    }

    public class players_found
    {
        public int tier_id;
        public List<golf_player> players = new List<golf_player>();
    }

    public class match_start
    {
        public uint match_id;
        public int tier_id;
        public List<int> holes = new List<int>();
        public List<golf_player> players = new List<golf_player>();
    }

    public class next_hole
    {
        public int hole_id;
        public uint player_id;
    }

    public class ownership_info
    {
        public enum level_type
        {
            MIDDLE = 2,
            HARD = 3
        }

        public uint player_id;
        public level_type level;
        public int hole_id;
        public int record_id = -1;
    }

    public class change_ownership
    {
        public int player_id;
        public int hole_id;
        public int record_id;
    }

    public class shot_taken
    {
        public uint packet_id;
        public uint match_id;
        public uint hole_id;
        public vector position;
        public vector velocity;
        public float rtt;
    }

    public class stop_moving
    {
        public uint packet_id;
        public uint match_id;
        public string position;
    }

    public class hole_completed
    {
        public uint player_id;
        public int points;
        public int hole_id;
    }

    public class camera_info
    {
        public int plane_id;
        public float x;
        public float y;
    }

    public class perk_request
    {
        public int id;
    }

    public class update_user_stats
    {
        public int rank;
        public List<user_info_update> progression_updates = new List<user_info_update>();
        public timed_bag_info timed_bag_info;
    }

    public class timed_bag_info
    {
        public user_timed_bag new_user_timed_bag;
        public bool would_have_won_timed_bag;
    }
}
