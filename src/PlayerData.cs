using System.Collections.Generic;
using golf;
using UnityEngine;

// The logged-in player: identity, activity, currencies and products from the last session_state.
public class PlayerData : MonoBehaviour
{
    public static PlayerData Instance;

    [SerializeField]
    private Sprite defaultAvatarSprite;

    private readonly Dictionary<int, tier_info> tierInfos = new Dictionary<int, tier_info>();

    public string Id
    {
        get { return CoreDetails != null ? CoreDetails.Id : string.Empty; }
    }

    public string SessionId { get; private set; }
    public CoreUserDetails CoreDetails { get; private set; }
    public GameActivityUserDetails ActivityDetails { get; private set; }
    public CurrenciesData CurrenciesData { get; private set; }
    public UserProducts UserProducts { get; private set; }

    public Sprite DefaultAvatarSprite
    {
        get { return defaultAvatarSprite; }
    }

    // The player's own picture once loaded; null shows the default one.
    public Sprite AvatarSprite { get; set; }

    private void Awake()
    {
        Instance = this;
    }

    public void Initialize(session_state data)
    {
        SessionId = data.session_id;
        CoreDetails = new CoreUserDetails(data.user_id, data.user_display_name);
        ActivityDetails = new GameActivityUserDetails(data);
        CurrenciesData = new CurrenciesData(data.soft_currency, data.hard_currency);
        UserProducts = new UserProducts(data.user_id, data.user_products, CurrenciesData);

        tierInfos.Clear();
        foreach (tier_info info in data.tiers_info)
        {
            tierInfos[info.tier_id] = info;
        }

        ReadFacebookPrizes(data);
        Debug.Log("PlayerData: " + CoreDetails.DisplayName + " (" + Id + "), level " + ActivityDetails.Level + ", coins " + CurrenciesData.SoftCurrency + ", gems " + CurrenciesData.HardCurrency);
    }

    public tier_info GetTierInfo(int tierId)
    {
        tier_info info;
        if (!tierInfos.TryGetValue(tierId, out info))
        {
            info = new tier_info { tier_id = tierId };
            tierInfos.Add(tierId, info);
        }
        return info;
    }

    public class FacebookPrize
    {
        public bool IsAvailable;
        public int Amount;
    }

    // The coins for friends who joined the game from the player's invitation.
    public class ReferralPrize
    {
        public class RewardInfo
        {
            public CoreUserDetails UserDetails;
        }

        public bool IsAvailable;
        public int TotalReward;
        public List<RewardInfo> RewardInfos = new List<RewardInfo>();
    }

    public FacebookPrize FacebookLoginPrize { get; private set; } = new FacebookPrize();
    public ReferralPrize FacebookReferralPrize { get; private set; } = new ReferralPrize();

    // The prizes a session brings are shown once; a session without them has none.
    private void ReadFacebookPrizes(session_state data)
    {
        facebook_prize login = data.facebook_login_prize;
        FacebookLoginPrize = new FacebookPrize { IsAvailable = login != null, Amount = login != null ? login.amount : 0 };

        facebook_prize referral = data.facebook_referral_prize;
        FacebookReferralPrize = new ReferralPrize { IsAvailable = referral != null, TotalReward = referral != null ? referral.amount : 0 };
        for (int i = 0; referral != null && i < referral.referred_user_ids.Count; i++)
        {
            FacebookReferralPrize.RewardInfos.Add(new ReferralPrize.RewardInfo { UserDetails = new CoreUserDetails(referral.referred_user_ids[i], referral.referred_user_names[i]) });
        }
    }

    public void InvalidateFacebookLoginPrize()
    {
        FacebookLoginPrize.IsAvailable = false;
    }

    public void InvalidateFacebookInvitePrize()
    {
        FacebookReferralPrize.IsAvailable = false;
    }

    public string BuildUserRank(int level)
    {
        return ConfigurationManager.Instance.XpProgressionConfigs.GetUserRank(level);
    }
}
