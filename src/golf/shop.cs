using System.Collections.Generic;

namespace golf
{
    public class user_info_update
    {
        public enum type_enum
        {
            SOFT_CURRENCY = 5,
            HARD_CURRENCY = 6,
            ITEM_ADD = 7,
            quantity_pickup = 8
        }

        public type_enum type;
        public int product_id;
        public int delta_amount;
        public long final_amount;
    }

    public class shop_cards
    {
        public float seconds_remaining;
        public List<shop_card> cards = new List<shop_card>();
    }

    public class shop_card
    {
        public int product_id;
        public int remaining;
        public int max_buyable;
        public List<int> costs = new List<int>();
        public List<string> currencies = new List<string>();
    }

    public class shop_deal_status
    {
        public float seconds_remaining;
        public long creation_timestamp;
        public List<shop_deal_card> cards = new List<shop_deal_card>();
    }

    public class shop_deal_card
    {
        public enum box_enum
        {
            GOLF_BAG,
            CLUB_CRATE
        }

        public string id;
        public int remaining;
        public int max_buyable;
        public List<int> costs = new List<int>();
        public List<string> currencies = new List<string>();
        public box_enum box_type;
        public List<int> items = new List<int>();
        public List<int> quantities = new List<int>();
    }

    public class shop_deal_request
    {
        public string id;
    }

    public class shop_deal_response
    {
        public string id;
        public string transaction_id;
    }

    public class purchase_product
    {
        public string purchase_id;
        public int quantity;
    }

    public class purchase_product_result
    {
        public enum result_enum
        {
            SUCCESS,
            ERR_NOT_ENOUGH,
            NO_PENDING,
            ERR_UNKNOWN_REQUEST
        }

        public result_enum result;
        public string purchase_id;
        public List<user_info_update> product_updates = new List<user_info_update>();
    }

    public class upgrade_product
    {
        public int id;
        public int quantity;
    }

    public class upgrade_product_result
    {
        public enum result_enum
        {
            SUCCESS,
            ERROR
        }

        public result_enum result;
        public string purchase_id;
    }

    public class validate_transaction
    {
        public string product_id;
        public string transaction_id;
        public string receipt;
        public string deal_id;
    }

    public class validate_transaction_result
    {
        public enum result_enum
        {
            VALID,
            INVALID
        }

        public result_enum result;
        public string product_id;
        public string transaction_id;
        public string deal_id;
        public List<user_info_update> product_updates = new List<user_info_update>();
    }

    public class item_won
    {
        public int items_id;
        public int quantity;
        public int duplicate_id = -1;
    }

    public class product
    {
        public int id;
        public int quantity;
    }

    public class bag_request
    {
        public enum bag_type
        {
            NORMAL,
            PREMIUM,
            VIP
        }

        public enum page_type
        {
            Nothing
        }

        public bag_type type;
        public page_type page;
    }

    public class bag_response
    {
        public enum result_enum
        {
            ok,
            error
        }

        public result_enum result;
        public List<product> products = new List<product>();
        public List<item_won> items_won = new List<item_won>();
    }

    public class collect_free_bonus_request
    {
        public enum game_type_enum
        {
            Daily,
            Coins
        }

        public game_type_enum game_type;
    }

    public class collect_free_bonus_result
    {
        public free_bonus next_bonus;
    }

    public class free_bonus
    {
        public List<item_won> items_won = new List<item_won>();
        public int coins_seconds_remaining;
        public int chest_seconds_remaining;
        public int coins_amount;
    }

    public class user_timed_bag
    {
        public enum status_enum
        {
            collected,
            locked,
            waiting,
            ready
        }

        public uint id;
        public int slot;
        public status_enum status;
        public long expiration_time;
        public uint seconds_remaining;
    }

    public class start_timed_bag_for_slot_request
    {
        public int slot;
    }

    public class start_timed_bag_for_slot_response
    {
        public enum result_enum
        {
            ok,
            error
        }

        public result_enum result;
        public List<user_timed_bag> user_timed_bags = new List<user_timed_bag>();
    }

    public class open_timed_bag_for_slot_request
    {
        public int slot;
    }

    public class open_timed_bag_for_slot_response
    {
        public enum result_enum
        {
            ok,
            error
        }

        public result_enum result;
        public List<item_won> items_won = new List<item_won>();
    }

    public class open_timed_bag_for_product_request
    {
        public int slot;
    }

    public class open_timed_bag_for_product_response
    {
        public enum result_enum
        {
            ok,
            error
        }

        public result_enum result;
    }
}
