using System.Collections.Generic;

namespace golf
{
    public class create_session
    {
        public enum realm_enum
        {
            Guest,
            Facebook
        }

        public realm_enum realm;
        public string push_notification_token;
        public string authentication_token;
        public string alternate_token;
        public string username;
        public string password;
        public int client_version;
        public uint client_timestamp;
        public int device_platform;
        public string openuid;
        public string device_name;
        public string iad;
        public locale_info locale;
        public login_context context;
    }

    public class locale_info
    {
        public string language_code;
        public string region_code;
    }

    public class login_context
    {
        public enum type_entry
        {
            NORMAL,
            NOTIFICATION
        }

        public enum notification_type
        {
            NOTIFICATION_TYPE_LOCAL,
            NOTIFICATION_TYPE_REMOTE
        }

        public type_entry entry;
        public notification_type type;
        public string entry_point;
    }

    public class session_state
    {
        public enum daily_bonus_enum
        {
            HARD_CURRENCY = 2
        }

        public string user_id;
        public string session_id;
        public string user_display_name;
        public string authentication_token;
        public bool using_alternate_token;
        public string alternate_token;
        public ulong soft_currency;
        public ulong hard_currency;
        public List<product> user_products = new List<product>();
        public List<tier_info> tiers_info = new List<tier_info>();
        public server_props server_props;
        public lucky_shot_status lucky_shot_status;
        public List<setting> settings = new List<setting>();
        public free_bonus free_bonus_status;
        public List<user_timed_bag> user_timed_bags = new List<user_timed_bag>();
        public List<user_abtest> user_abtests = new List<user_abtest>();
        public shop_cards shop_deal_status;
        public shop_deal_status new_shop_deal_status;
        public int latest_configuration;
        public List<int> achievements = new List<int>();
        public List<int> achievements_to_collect = new List<int>();
        public bool is_paying_customer;
        public video_ads video_ads_status;
        public tutorial_shown tutorial_data;
        public bool rate_it_enabled;
        public List<new_hole_info_data> new_holes_info_data = new List<new_hole_info_data>();
        public int games_won;
        public int user_level;
        public int loss_streak;
        public int win_streak;
        public int best_win_streak;
        public int user_xp;
        public string country_code;
        public uint current_league;
        public user_info_update upgrade_bonus;
        public bool is_client_update_available;
        public daily_bonus_enum daily_bonus_type;
        public int daily_bonus_quantity;
        public customization_info equipped_items;
        public List<gift> gifts = new List<gift>();
        public List<string> gifted_today = new List<string>();
        public leaderboards_status leaderboards_status;
        public facebook_prize facebook_login_prize;
        public facebook_prize facebook_referral_prize;
    }

    // Passed whole to ServerData.SetProps; no member is read yet.
    public class server_props
    {
    }

    // The group the user is in for one A/B test.
    public class user_abtest
    {
        public string abtest_name;
        public string group_name;
    }

    // Players in a tier, for the tier cards' population.
    public class tier_info
    {
        public int tier_id;
        public int population;
    }

    public class lucky_shot_status
    {
        public vector light_direction;
        public bool free_shot_available;
        public int seconds_to_free_shot;
        public int free_prize_set_id;
        public int prize_set_id;
        public List<int> won_prizes = new List<int>();
        public bool has_badge;
        public int last_area = -1;
        public List<item_won> items_won = new List<item_won>();
    }

    // shot: a shot was played (else only the status is asked for); area: the disc its ball stopped in (-1: none); free: the free shot.
    public class lucky_shot_request
    {
        public int area = -1;
        public bool free;
        public bool shot;
    }

    public class vector
    {
        public double x;
        public double y;
        public double z;
    }

    public class new_hole_info_data
    {
        public int tier_id;
        public int index;
    }

    public class setting
    {
        public enum setting_enum
        {
            disable_my_status_to_friends,
            disable_friends_status_to_me
        }

        public setting_enum name;
        public setting_value value;
    }

    public class setting_value
    {
        public bool bool_value;
    }

    public class update_settings_request
    {
        public List<setting> settings = new List<setting>();
    }

    public class configuration_changed
    {
        public int new_configuration_version;
    }

    public class game_timeout_state
    {
        public enum time_enum
        {
            TIME_ON,
            TIME_OFF
        }

        public enum game_state_enum
        {
            GAME_IDLE,
            GAME_PLAYING
        }

        public time_enum timer_state;
        public game_state_enum game_state;
    }

    public class ping
    {
        public int id;
        public float rtt;
    }

    public class pang
    {
    }

    public class minimize_game
    {
        public bool minimized;
    }

    public class game_starting
    {
        public float max_rtt;
    }

    public class udp_handshake
    {
        public string token;
        public string ipAddress;
        public int port;
    }

    public class upgrade_guest
    {
        public string facebook_token;
    }

    public class upgrade_guest_result
    {
        public enum result_enum
        {
            SUCCESS
        }

        public result_enum result;
    }

    // Sent when a tutorial step is shown; session_state.tutorial_data carries the same two fields back.
    public class tutorial_shown
    {
        public int index;
        public List<int> completed_states = new List<int>();
    }
}
