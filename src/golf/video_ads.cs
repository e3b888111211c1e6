using System.Collections.Generic;

namespace golf
{
    public class video_ads
    {
        public video_interstitial video_interstitial_data;
        public video_progressive video_progressive_reward_data;
    }

    // Passed whole to InterstitialPlacementConfiguration; no member is read yet.
    public class video_interstitial
    {
    }

    public class video_progressive
    {
        public int cooldown;
        public int prize_index;
        public List<item_won> prize_list = new List<item_won>();
        public List<int> given_items = new List<int>();
    }

    public class video_ads_token_request
    {
        public string sid;
    }

    public class video_ads_token_response
    {
        public string token;
    }

    public class video_ads_end_request
    {
        public string token;
    }

    public class video_ads_response
    {
        public enum video_result_id
        {
            video_success,
            video_failed
        }

        public enum placement_id
        {
            placement_progressiveReward
        }

        public video_result_id result;
        public placement_id placement;
        public video_ads video_ads_data;
    }

    public class video_ads_reset_progressive_request
    {
        public enum placement_id
        {
            placement_progressiveReward
        }

        public placement_id placement;
    }

    public class video_ads_reset_progressive_response
    {
        public enum video_result_id
        {
            video_success,
            video_failed
        }

        public enum placement_id
        {
            placement_progressiveReward
        }

        public placement_id placement;
        public video_result_id result;
        public video_ads video_ads_data;
    }
}
