/*
 * Holds the analytics event identifiers as string constants, so every caller sends the same
 * lowercase ids. Because they are const, their values are compiled into each caller, so changing
 * one means rebuilding those callers.
 */
namespace GolfAnalyticsUtils
{
	public static class EventsIds
	{
		public const string Achievement = "achievement";
		public const string Chest = "chest";
		/// <summary>
		/// The value uses the spelling "customisation", unlike the constant name, so search by the
		/// string when tracing sent events.
		/// </summary>
		public const string Customization = "character_customisation";
		public const string FacebookDetails = "facebook_details";
		public const string FacebookInviteAccepted = "invite_accepted";
		public const string FacebookInviteSent = "invite_sent";
		public const string FacebookLogin = "facebook_login";
		public const string FreeCoinsCollected = "free_coins_collected";
		public const string FreeItems = "free_items";
		public const string FriendsStatusNotification = "friends_status_notifications";
		public const string GiftAction = "gift_action";
		public const string Incentivization = "incentivization";
		/// <summary>
		/// The value matches FacebookInviteSent, so events logged under either constant carry the
		/// same identifier.
		/// </summary>
		public const string InviteSent = "invite_sent";
		public const string MatchMaking = "match_making_result";
		public const string Match = "client_match";
		public const string Offer = "offer";
		public const string PrivacyPolicyConsent = "privacy_policy_consent";
		public const string PrizeRedeemed = "prize_redeemed";
		public const string RoomInvite = "room_invite";
		public const string ShopVisit = "shop_visit";
		public const string Tutorial = "tutorial";
		public const string UserAcquisitionTracker = "ua_tracker";
		public const string Upgrade = "upgrade";
		public const string VideoAds = "video_ads";
	}
}
