namespace golf
{
    // One message on the wire between the game and the game server: its type and the payload
    // field that type uses (the other payload fields stay null).
    public class req
    {
        public enum type_enum
        {
            REQ_CREATE_SESSION,
            SESSION_STATE,
            PING,
            PANG,
            MINIMIZE_GAME,
            GAME_STARTING,
            USER_INFO_REQUEST,
            USER_INFO_RESPONSE,
            GET_FRIENDS_REQUEST,
            FRIENDS_LIST,
            ENTER_GAME_QUEUE,
            LEAVE_GAME_QUEUE,
            LEADERBOARD_REQUEST,
            LEADERBOARD_RESPONSE,
            BAG_REQUEST,
            BAG_RESPONSE,
            COLLECT_FREE_BONUS_REQUEST,
            COLLECT_FREE_BONUS_RESULT,
            PURCHASE_PRODUCT_REQUEST,
            PURCHASE_PRODUCT_RESULT,
            PERK_REQUEST,
            ACHIEVEMENT_LEVEL_UP_REQUEST,
            ACHIEVEMENT_LEVEL_UP_RESULT,
            ACHIEVEMENT_REWARD_COLLECT_REQUEST,
            ACHIEVEMENT_REWARD_COLLECT_RESULT,
            HOLE_COMPLETED,
            CAMERA_INFO,
            CHANGE_OWNERSHIP,
            LUCKY_SHOT_REQUEST,
            LUCKY_SHOT_RESPONSE,
            ROOM_INVITE_REQUEST,
            ROOM_INVITE_RESPONSE,
            ROOM_LEAVE,
            ROOM_RESPONSE,
            ROOM_START_MATCH_REQUEST,
            ROOM_START_MATCH_RESPONSE,
            ROOM_STATUS_CHANGED,
            SHOP_CARD_DATA,
            SHOP_CARD_REQUEST,
            SHOP_DEAL_REQUEST,
            SHOP_DEAL_RESPONSE,
            SHOP_DEAL_STATUS,
            SHOT_TAKEN,
            STOP_MOVING,
            game_timeout_data_request,
            start_timed_bag_for_slot_request,
            start_timed_bag_for_slot_response,
            open_timed_bag_for_slot_request,
            open_timed_bag_for_slot_response,
            open_timed_bag_for_product_request,
            open_timed_bag_for_product_response,
            tutorial_shown_data,
            udp_handshake_field,
            update_equipped_items_data,
            update_settings_request_data,
            update_user_stats_data,
            upgrade_guest_data_request,
            upgrade_guest_data_response,
            upgrade_product_request,
            upgrade_product_result,
            validate_transaction_request,
            validate_transaction_response,
            video_ads_end_request,
            video_ads_reset_progressive_request,
            video_ads_reset_progressive_response_data,
            video_ads_response_data,
            video_ads_token_request_data,
            video_ads_token_response_data,
            PLAYERS_FOUND,
            MATCH_START,
            NEXT_HOLE,
            OWNERSHIP_INFO,
            FRIEND_ONLINE,
            RECENTLY_ONLINE_FRIENDS,
            CHAT_MESSAGE,
            SEND_GIFTS_REQUEST,
            SEND_GIFTS_RESPONSE,
            COLLECT_GIFT_REQUEST
        }

        public type_enum type;

        // session
        public create_session create_session_data;
        public session_state session_state_data;
        public ping ping_data;
        public pang pang_data;
        public minimize_game minimize_game_data;
        public game_starting game_starting_data;
        public game_timeout_state game_timeout_data;
        public udp_handshake udp_handshake_field;
        public update_settings_request update_settings_request_data;
        public upgrade_guest upgrade_guest_request_data;
        public upgrade_guest_result upgrade_guest_response_data;
        public tutorial_shown tutorial_shown_data;

        // users, friends, leaderboards, achievements
        public user_info_request user_info_request_data;
        public user_data user_info_response_data;
        public friends_list friends_list_data;
        public leaderboard leaderboard_data;
        public achievement_level achievement_level_request_data;
        public achievement_level_result achievement_level_result_data;

        // rooms
        public room_invite_request room_invite_request_data;
        public room_invite_response room_invite_response_data;
        public room_leave room_leave_data;
        public room_response room_response_data;
        public room_start_match_request room_start_match_request_data;
        public room_start_match_response room_start_match_response_data;
        public room_status_changed room_status_changed_data;

        // match
        public enter_game_queue enter_game_queue_data;
        public players_found players_found_data;
        public match_start match_start_data;
        public next_hole next_hole_data;
        public ownership_info ownership_info_data;
        public shot_taken shot_taken_data;
        public stop_moving stop_moving_data;
        public hole_completed hole_completed_data;
        public camera_info camera_info_data;
        public change_ownership change_ownership_data;
        public perk_request perk_request_data;
        public update_user_stats update_user_stats_data;
        public customization_info update_equipped_items_data;

        // shop, bags, products
        public shop_cards shop_card_data;
        public shop_deal_status shop_deal_status_data;
        public shop_deal_request shop_deal_request_data;
        public shop_deal_response shop_deal_response_data;
        public bag_request bag_request_data;
        public bag_response bag_response_data;
        public collect_free_bonus_request collect_free_bonus_request_data;
        public collect_free_bonus_result collect_free_bonus_result_data;
        public purchase_product purchase_product_data;
        public purchase_product_result purchase_product_result_data;
        public upgrade_product upgrade_product_data;
        public upgrade_product_result upgrade_product_result_data;
        public validate_transaction validate_transaction_request_data;
        public validate_transaction_result validate_transaction_response_data;
        public start_timed_bag_for_slot_request start_timed_bag_for_slot_request_field;
        public start_timed_bag_for_slot_response start_timed_bag_for_slot_response_field;
        public open_timed_bag_for_slot_request open_timed_bag_for_slot_request_field;
        public open_timed_bag_for_slot_response open_timed_bag_for_slot_response_field;
        public open_timed_bag_for_product_request open_timed_bag_for_product_request_field;
        public open_timed_bag_for_product_response open_timed_bag_for_product_response_field;

        // video ads
        public video_ads_end_request video_ads_end_request_data;
        public video_ads_response video_ads_response_data;
        public video_ads_reset_progressive_request video_ads_reset_progressive_request_data;
        public video_ads_reset_progressive_response video_ads_reset_progressive_response_data;
        public video_ads_token_request video_ads_token_request_data;
        public video_ads_token_response video_ads_token_response_data;

        // lucky shot
        public lucky_shot_request lucky_shot_request_data;
        public lucky_shot_status lucky_shot_status_data;
        // social
        public friend_online friend_online_data;
        public friends_list recently_online_friends_data;
        public chat_message chat_message_data;
        public send_gifts send_gifts_data;
        public send_gifts_result send_gifts_result_data;
        public collect_gift collect_gift_data;
    }
}
