/*
 * Fills one leaderboard row from a leaderboard entry and handles the row's buttons. SetData stores
 * the entry and marks the row as the local player's when the user ids match. It then runs SetTexts
 * before SetSprites, so SetSprites sees the display name after SetTexts may have shortened it in
 * the stored entry. Friend rows also go through SetAsFriend and SetGiftButton to show the friend
 * panel, challenge button and gift button. Avatars come from the sprite cache through callbacks
 * that retry failed loads up to a limit. Sending a gift registers the row as a gift-flow listener,
 * and the row removes itself again when the flow ends.
 */
using UnityEngine;
using System.Collections.Generic;
using DALTETEC.Core;
using System;

using UnityEngine.UI;
using TorroLor.MUGOlf;

public class UILeaderboardItem : MonoBehaviour, GolfGifts.FlowEventsListener
{
	[SerializeField] private Image userImage;

	[SerializeField] private Image flagImage;

	[SerializeField] private Image bannerImage;

	[SerializeField] private Image bannerImageLittle;

    [SerializeField] private Image topCorner;
    [SerializeField] private Image rightCorner;
    [SerializeField] private Image bgImage;
    [SerializeField] private Image gradientImage;

	[SerializeField] private Text positionTextLittle;
	[SerializeField] private Text nameText;
	[SerializeField] private Text RankLeagueText;
	[SerializeField] private Text levelText;
    [SerializeField] private Text winningsText;
	[SerializeField] private Text tfRankOver;

	[SerializeField] private GameObject avatarContentGo;

	// Friend Stuff
	[Header("Friend Stuff")]
	[SerializeField] private UILBFDataIn friendDataInLeaderboard;

	[SerializeField] private UILBFDataOut friendDataNonLeaderboard;

	[SerializeField] private UIEnhancedButton btChallenge;
	[SerializeField] private Text tfBtnChallenge;

	[SerializeField] private UIEnhancedButton btChallengeNotChallengeable;
	[SerializeField] private Text tfChallengeNotChallengeable;

	[SerializeField] private GameObject onlineStatusObj;
	[SerializeField] private Text tfOnlineStatus;

	[SerializeField] private GameObject friendStatusContainer;
	[SerializeField] private GameObject normalStatusContainer;
	[SerializeField] private GameObject posMarker;
	[SerializeField] private GameObject posMarkerLittle;

	private golf.leaderboard_entry leaderboardEntry;
	private string userId = string.Empty;
	private bool isPlayer;
	private bool isFriend;

    // Background Colors
    [Header("Background Colors")]
    [SerializeField]
    Color bgColor;

    [SerializeField]
    Color cornersColor;

    [SerializeField]
    Color playerBgColor = Color.white;

    [SerializeField]
    Color playerCornersColor;

    [SerializeField]
    Color gradientColor;

    [SerializeField]
    Color playerGradientColor;

    private string avatarUrl;

    /// <summary>
    /// Counts failed avatar callbacks since the last success; OnAvatarReceived resets it, and at
    /// avatarFailReceivedMaxAttempts (7) the default sprite is set and no further request is made.
    /// </summary>
    private int avatarFailReceivedAttempts = 0;
    private int avatarFailReceivedMaxAttempts = 7;

    [SerializeField]
    private GameObject giftButtonGo;

    [SerializeField]
    private GameObject giftEnabled;

    [SerializeField]
    private GameObject giftDisabled;

    [SerializeField]
    private ParticleSystem giftSentFx;

    /// <summary>
    /// Can be called again on a reused row, so every view state the row shows is set here or in the
    /// setup methods it calls.
    /// </summary>
    public void SetData(golf.leaderboard_entry entry, bool isFriendLeaderboard)
	{
		leaderboardEntry = entry;
		isFriend = isFriendLeaderboard;

		userId = entry.user_id;

		// string.Compare returns 0 only for equal strings, so the row counts as the player's only
		// when the entry's user_id matches the player's core id.
		isPlayer = string.Compare(leaderboardEntry.user_id, PlayerData.Instance.CoreDetails.Id) == 0;

		// Hidden first so that only the friend branch below turns it back on through
		// SetGiftButton; a reused row that was a friend before does not keep a visible gift
		// button.
		giftButtonGo.SetActive(false);

		// Setup
		SetTexts();
		SetSprites();
		// Both conditions must hold: the leaderboard is a friends leaderboard and the friends list
		// still contains this user; otherwise the normal status container is shown instead.
		if (isFriend && FriendsManager.Instance.UserFriends.IsFriend(leaderboardEntry.user_id))
		{
			SetAsFriend();

			SetGiftButton();
		}
		else
		{
			friendStatusContainer.gameObject.SetActive(false);
			normalStatusContainer.gameObject.SetActive(true);
		}
	}

    private void SetSprites()
    {
	    // Other users' avatars use the temporary cache category; guest names starting with
	    // "Guest_" get the default avatar URL, which is kept in the permanent category.
	    string category = SpriteCacheManager.TEMPORARY_CATEGORY;
	    avatarUrl = UserAvatar.GetAvatarUrl(leaderboardEntry.user_id, UserAvatar.SizeTier.Small);

	    if (leaderboardEntry.display_name.StartsWith("Guest_"))
	    {
		    avatarUrl = UserAvatar.GetDefaultAvatarUrl();
		    category = SpriteCacheManager.PERMANENT_CATEGORY;
	    }

	    Sprite spriteFromCache = null;
	    if (isPlayer)
	    {
		    // The player's own sprite comes straight from PlayerData, so no cache request or
		    // callbacks are made for the player's row.
		    spriteFromCache = PlayerData.Instance.AvatarSprite;
	    }
	    else
	    {
		    // The cache may return nothing yet and deliver the sprite later through
		    // OnAvatarReceived, or report failure through OnAvatarFailedReceived.
		    spriteFromCache = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, category, OnAvatarReceived, OnAvatarFailedReceived);
	    }

	    // Unity's Sprite converts to false when it is null or destroyed, so the default avatar
	    // shows until a callback replaces it.
	    if (!spriteFromCache)
	    {
		    userImage.sprite = PlayerData.Instance.DefaultAvatarSprite;
	    }
	    else
	    {
		    userImage.sprite = spriteFromCache;
	    }

	    var uiSpriteDatabase = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>();
	    // Without a country code the flag keeps whatever sprite it already had.
	    if (leaderboardEntry.country_code != null)
	    {
		    flagImage.sprite = uiSpriteDatabase.Get<Sprite>(leaderboardEntry.country_code);
	    }

	    if (isPlayer)
	    {
		    topCorner.color   = playerCornersColor;
		    rightCorner.color = playerCornersColor;
		    bgImage.color     = playerBgColor;
		    gradientImage.color = playerGradientColor;
	    }
	    else
	    {
		    topCorner.color   = cornersColor;
		    rightCorner.color = cornersColor;
		    bgImage.color     = bgColor;
		    gradientImage.color = gradientColor;
	    }

	    // Setup banner image
	    if (leaderboardEntry.rank > 100)
	    {
		    // Ranks above 100 shrink the avatar to 80% and shift it down 11 units, and show the
		    // plain rank number in tfRankOver; for example, rank 150 shows "150" with both
		    // position markers hidden.
		    avatarContentGo.transform.localScale = Vector3.one * 0.8f;
		    avatarContentGo.GetComponent<RectTransform>().offsetMin = new Vector2(0, -11f);
		    avatarContentGo.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
		    tfRankOver.gameObject.SetActive(true);
		    posMarker.SetActive(false);
		    posMarkerLittle.SetActive(false);
	    }
	    else if (leaderboardEntry.rank != 0)
	    {
		    // Ranks 1 to 100 restore full scale and move the avatar 11 units up; rank 0 is
		    // excluded by the condition above.
		    avatarContentGo.transform.localScale = Vector3.one;
		    avatarContentGo.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0f);
		    avatarContentGo.GetComponent<RectTransform>().offsetMax = new Vector2(0, 11f);
		    tfRankOver.gameObject.SetActive(false);

		    // Because rank is unsigned and 0 is already excluded here, the checks below amount to
		    // rank 1 for gold, 2 for silver and 3 for bronze.
		    if (leaderboardEntry.rank <= 3)
		    {
			    bannerImage.gameObject.SetActive(true);

			    posMarker.SetActive(true);
			    posMarkerLittle.SetActive(false);

			    if (leaderboardEntry.rank <= 1)
			    {
				    bannerImage.sprite = uiSpriteDatabase.Get<Sprite>("sp_IconLeadGold");
			    }
			    else if (leaderboardEntry.rank <= 2)
			    {
				    bannerImage.sprite = uiSpriteDatabase.Get<Sprite>("sp_IconLeadSilver");
			    }
			    else if (leaderboardEntry.rank <= 3)
			    {
				    bannerImage.sprite = uiSpriteDatabase.Get<Sprite>("sp_IconLeadBronze");
			    }
		    }
		    else
		    {
			    // Ranks 4 to 100 use the small marker, whose number positionTextLittle received in
			    // SetTexts.
			    posMarkerLittle.SetActive(true);

			    bannerImageLittle.gameObject.SetActive(true);
			    positionTextLittle.gameObject.SetActive(true);

			    posMarker.SetActive(false);
			    bannerImageLittle.sprite = uiSpriteDatabase.Get<Sprite>("sp_RewardRank");
		    }
	    }
        else
        {
            // Rank 0 means the entry has no position, so the rank text and both markers are
            // hidden.
            tfRankOver.gameObject.SetActive(false);

            posMarker.SetActive(false);
		    posMarkerLittle.SetActive(false);
        }

    }

    /// <summary>
    /// tfRankOver always gets the rank, while positionTextLittle gets it only above 3, because
    /// ranks 1 to 3 show a medal instead.
    /// </summary>
    private void SetTexts()
    {
	    tfRankOver.text = leaderboardEntry.rank.ToString();
	    uint rank = leaderboardEntry.rank;
	    if (rank > 3)
	    {
		    positionTextLittle.text = rank.ToString();
	    }

	    // The player's own row shows the live name from PlayerData rather than the name stored in
	    // the entry.
	    if (isPlayer) nameText.text = PlayerData.Instance.CoreDetails.DisplayName;
	    else
	    {
		    if (!leaderboardEntry.display_name.StartsWith("Guest_"))
		    {
			    // Non-guest names are cut before the last occurrence of the configured string. The
			    // result is written back into leaderboardEntry, so later reads in SetSprites and
			    // SetAsFriend see the shortened name.
			    string usernameLimitCharacters = ConfigurationManager.Instance.GeneralConfigs.GetStringValue("usernameLimitCharacters", string.Empty);
			    leaderboardEntry.display_name = GameUtils.GetSubstringBeforeLastOcurrenceOf(leaderboardEntry.display_name, usernameLimitCharacters);
		    }

		    nameText.text = leaderboardEntry.display_name;
	    }

	    levelText.text = leaderboardEntry.level.ToString();
	    winningsText.text = StringUtils.FormatGroupSeparator(leaderboardEntry.winnings);

	    // The league label is derived from a level; the player's row uses the current level from
	    // PlayerData, so it can differ from the level stored in the entry.
	    string userRank = isPlayer ? ConfigurationManager.Instance.XpProgressionConfigs.GetUserRank(PlayerData.Instance.ActivityDetails.Level) : ConfigurationManager.Instance.XpProgressionConfigs.GetUserRank(leaderboardEntry.level);

	    RankLeagueText.text = userRank;
    }

    private void SetAsFriend()
    {
        // Update data
        friendStatusContainer.gameObject.SetActive(true);
        normalStatusContainer.gameObject.SetActive(false);

        // Friend details such as first name, data center, challenge state and online state come
        // from the friends list, not from the leaderboard entry.
        FriendData friendData = FriendsManager.Instance.UserFriends.GetFriendData(leaderboardEntry.user_id);

        onlineStatusObj.SetActive(true);

		// Update Leaderboard Friend

		friendDataInLeaderboard.friendGo.SetActive(leaderboardEntry.rank != 0);
		// The two friend panels are mutually exclusive: a ranked friend (rank above 0) fills the
		// in-leaderboard panel with name, league, level and winnings.
		if (leaderboardEntry.rank > 0)
		{
			if (!string.IsNullOrEmpty(friendData.CoreDetails.DisplayFirstName))
			{
				friendDataInLeaderboard.tfName.text = friendData.CoreDetails.DisplayFirstName;
			}

			// update league
			string userRank = isPlayer ? ConfigurationManager.Instance.XpProgressionConfigs.GetUserRank(PlayerData.Instance.ActivityDetails.Level) : ConfigurationManager.Instance.XpProgressionConfigs.GetUserRank(leaderboardEntry.level);
			friendDataInLeaderboard.tfLeague.text = userRank;

			friendDataInLeaderboard.tfLeagueRank.text = leaderboardEntry.level.ToString();

			friendDataInLeaderboard.TfWinnings.text = StringUtils.FormatGroupSeparator(leaderboardEntry.winnings);
		}

		//Update List
		friendDataNonLeaderboard.friendGo.SetActive(leaderboardEntry.rank == 0);
		// Rank is unsigned, so this branch is exactly rank 0; the non-leaderboard panel shows
		// name, league and level but no winnings.
		if (leaderboardEntry.rank <= 0)
		{
			if (!string.IsNullOrEmpty(friendData.CoreDetails.DisplayFirstName))
			{
				friendDataNonLeaderboard.tfName.text = friendData.CoreDetails.DisplayFirstName;
			}

			// update league
			var userRank = isPlayer ? ConfigurationManager.Instance.XpProgressionConfigs.GetUserRank(PlayerData.Instance.ActivityDetails.Level) : ConfigurationManager.Instance.XpProgressionConfigs.GetUserRank(leaderboardEntry.level);
			friendDataNonLeaderboard.tfLeague.text = userRank;

			friendDataNonLeaderboard.tfLeagueRank.text = leaderboardEntry.level.ToString();
		}

		bool isInMyZone = friendData.StatusDetails.IsInSameDataCenter;
		bool isChallengable = friendData.StatusDetails.IsChallengable;
		// A challenge can be sent now only if the friend is in the same data center and the
		// challenges manager allows interaction with this user.
		bool canChallengeNow = isInMyZone && FriendsManager.Instance.Challenges.CanInteractWithFriend(userId);
		bool isOnline = friendData.StatusDetails.IsOnline;

		// Challenge
		if (isChallengable)
		{
			// A challengeable friend always gets an interactable button; when no challenge can be
			// sent now, only the label changes to the "sent" text.
			tfBtnChallenge.text = canChallengeNow ? LocalizationManager.Instance.GetLocaleString("friends_challenge") : LocalizationManager.Instance.GetLocaleString("friends_button_sent");

			btChallenge.gameObject.SetActive(true);
			btChallenge.interactable = true;

			btChallenge.gameObject.SetActive(true);
			btChallengeNotChallengeable.gameObject.SetActive(false);
		}
		else
		{
			// Non-challengeable friends get the alternative button, which opens an explanation
			// through Signal_OnNotChallengeableRelease.
			btChallenge.gameObject.SetActive(false);
			btChallengeNotChallengeable.gameObject.SetActive(true);
			tfChallengeNotChallengeable.text = LocalizationManager.Instance.GetLocaleString("friends_not_challengeable");
		}

		// Online status
		if (onlineStatusObj != null)
		{
			// The online indicator was turned on above and now follows the friend's actual online
			// state.
			onlineStatusObj.SetActive(isOnline);
		}

		tfOnlineStatus.text = LocalizationManager.Instance.GetLocaleString("friend_online");
	}

    /// <summary>
    /// Does not change avatarUrl, so a later cache callback for the current URL can still replace
    /// this sprite.
    /// </summary>
    public void SetAvatar(Sprite sprite)
    {
	    userImage.sprite = sprite;
    }

    /// <summary>
    /// A callback for a URL set by an earlier SetData call is ignored, so a slow response cannot
    /// put another user's avatar on this row.
    /// </summary>
    private void OnAvatarReceived(Sprite avatarSprite, string requestedUrl)
    {
	    if (avatarUrl != requestedUrl)
	    {
		    return;
	    }

	    avatarFailReceivedAttempts = 0;
	    userImage.sprite = avatarSprite;
    }

    /// <summary>
    /// Each failure re-requests the current avatarUrl in the temporary category. Failures 1 to 6
    /// retry, and the seventh leaves the default avatar in place.
    /// </summary>
    private void OnAvatarFailedReceived(string requestedUrl)
    {
	    avatarFailReceivedAttempts++;
	    if (avatarFailReceivedAttempts >= avatarFailReceivedMaxAttempts)
	    {
		    userImage.sprite = PlayerData.Instance.DefaultAvatarSprite;
		    return;
	    }

	    string category = SpriteCacheManager.TEMPORARY_CATEGORY;
	    Sprite spriteFromCache = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, category, OnAvatarReceived, OnAvatarFailedReceived);

	    if (!spriteFromCache)
	    {
		    userImage.sprite = PlayerData.Instance.DefaultAvatarSprite;
	    }
	    else
	    {
		    userImage.sprite = spriteFromCache;
	    }
    }

	public void UpdateStatus(FriendData updatedFriendData)
    {
    }

	/// <summary>
	/// The analytics flag is true when the player has no room yet; the challenge is then sent and
	/// the room page opened.
	/// </summary>
	public void Signal_OnButtonChallengeRelease()
	{
		GolfAnalytics.Instance.OnInviteSentFromFriendsScroller(FriendsManager.Instance.Challenges.HasRoom == false);

        FriendsManager.Instance.Challenges.Challenge(userId);
        UIManager.Instance.Show<UIRoomPage>();
    }

    public void Signal_OnNotChallengeableRelease()
    {
        UIManager.Instance.Get<UIFeedbackMessage>().Setup("friend_not_challengeable_descr", true);
        UIManager.Instance.Show<UIFeedbackMessage>();
    }

    void GolfGifts.FlowEventsListener.OnGiftFlowBegin(GiftsManager.Flow flow)
    {
    }

    /// <summary>
    /// Called once the gift flow started by Signal_OnSendGiftRelease finishes. The effect plays
    /// only on success, and the button state is always refreshed because sending may change whether
    /// another gift is allowed.
    /// </summary>
    void GolfGifts.FlowEventsListener.OnGiftFlowEnd(GiftsManager.Flow flow, bool success)
    {
        if(success == true)
        {
            TriggerGiftSentFx();
        }

        SetGiftButton();

        // clean up
        GolfGifts.Instance.FlowEvents.RemoveListener(this);
    }

    public void TriggerGiftSentFx()
    {
        giftSentFx.Play(true);
    }

    /// <summary>
    /// Friend data gates the button: it needs the same data center and gift permission for that
    /// user. When no friend data is found, the button stays enabled.
    /// </summary>
    private void SetGiftButton()
    {
        giftButtonGo.SetActive(true);

        FriendData fd = FriendsManager.Instance.UserFriends.GetFriendData(leaderboardEntry.user_id);

        bool canSendGift = true;
        if(fd != null)
        {
            canSendGift = fd.StatusDetails.IsInSameDataCenter && GolfGifts.Instance.CanSendGiftToUser(fd.CoreDetails.Id);
        }
        SetGiftButtonInteractable(canSendGift);
    }

    /// <summary>
    /// The enabled and disabled visuals always show opposite states, matching the button's
    /// interactable flag.
    /// </summary>
    public void SetGiftButtonInteractable(bool interactable)
    {
        giftButtonGo.GetComponent<Button>().interactable = interactable;
        giftEnabled.SetActive(interactable);
        giftDisabled.SetActive(!interactable);
    }

    /// <summary>
    /// The listener is added before sending so the flow's end event reaches OnGiftFlowEnd, which
    /// removes it again.
    /// </summary>
    public void Signal_OnSendGiftRelease()
    {
        // Add Listener to listen to callbacks of end event
        GolfGifts.Instance.FlowEvents.AddListener(this);

	FriendData fd = FriendsManager.Instance.UserFriends.GetFriendData(leaderboardEntry.user_id);

	List<string> ids = new List<string>();
	ids.Add(fd.CoreDetails.Id);

	GolfGifts.Instance.SendGifts(ids);
    }

    /// <summary>
    /// The popup is shown first and then filled: directly for the player's own row, or
    /// asynchronously through FillEnhanched once the user info request answers.
    /// </summary>
    public void Signal_OnButtonClick()
    {
        UIManager.Instance.Show<UIUserProfilePopup>();

        if(userId.Equals(PlayerData.Instance.Id) == true)
		{
			UIManager.Instance.Get<UIUserProfilePopup>().FillPlayerEnhanched();
		}
		else
		{
			OnGetUserInfo.SendUserInfoRequest(userId, UIManager.Instance.Get<UIUserProfilePopup>().FillEnhanched);
		}
    }
}
