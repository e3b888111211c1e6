/*
 * Coordinates a player's friends features as a single Unity component: the friend list,
 * online-time records, notification settings, challenges and their notifications. Awake builds
 * these objects, links the settings to the friend notifications and creates two one-second poll
 * timeouts. Receiving a friends list starts both polls; each expiry shows a pending toast and
 * restarts its own timeout, so polling repeats until logout or disconnect stops it. Server events
 * such as session state, recently online friends, a friend coming online, challenges and room
 * invites are routed to the matching object, and online-time records are updated alongside each
 * friend-list change.
 */
using System;
using System.Collections.Generic;
using golf;

using Mit_ServicesUtils.TimeOut;
using UnityEngine;

using GolfNotification;

public class FriendsManager : MonoBehaviour, TimeOutListener {
	/// <summary>
	/// Assigned in Awake, so Instance is null before any component wakes, and a second component
	/// would replace it when it wakes.
	/// </summary>
	private static FriendsManager instance;

	#region Properties

	public UserFriends UserFriends;

	public FriendsOnlineTimeRecords OnlineTimeRecords;

	public FriendsNotifications FriendsNotifs;

	public FriendsNotificationsSettings NotificationSettings;

	public FriendsChallenges Challenges;

	public ChallengesNotifications ChallengesNotifs;

	#region Timeout

	/// <summary>
	/// The timeout names also serve as the ids that OnTimeOut switches on, so the two must stay
	/// distinct.
	/// </summary>
	private const string FRIENDONLINE_NOTIF_POLL_TIMEOUT_NAME = "friendOnlineNotificationPoll";
	private TimeOut friendOnlineNotifPollTimeout = null;

	private const string CHALLENGES_NOTIF_POLL_TIMEOUT_NAME = "challengesNotificationPoll";
	private TimeOut challengesNotifPollTimeout = null;

	#endregion

	#endregion

	#region Constructor & Instance

	public FriendsManager () {}

	public static FriendsManager Instance { get { return instance; } }

	#endregion

	public List<FriendData> AllFriends { get { return this.UserFriends.AllFriends; } }

	/// <summary>
	/// NotificationSettings must exist before FriendsNotifs, which takes it in its constructor. The
	/// timeouts are only created here and are not started until the friends list arrives.
	/// </summary>
	void Awake() {
		instance = this;

		this.UserFriends = new UserFriends();
		OnlineTimeRecords = new FriendsOnlineTimeRecords();
		NotificationSettings = new FriendsNotificationsSettings();
		FriendsNotifs = new FriendsNotifications(NotificationSettings);
		// The two objects refer to each other, so the listener can only be set once both exist.
		NotificationSettings.SetListener(FriendsNotifs);
		this.Challenges = new FriendsChallenges();
		this.ChallengesNotifs = new ChallengesNotifications();
		
		SetupChallengesNotificationPollTimeout();
		SetupOnlineNotificationPollTimeout();
	}

	void SetupOnlineNotificationPollTimeout () {
		this.friendOnlineNotifPollTimeout = new TimeOut(FRIENDONLINE_NOTIF_POLL_TIMEOUT_NAME);
		this.friendOnlineNotifPollTimeout.SetComponent(this);
		this.friendOnlineNotifPollTimeout.SetTimeOutListener(this);
		this.friendOnlineNotifPollTimeout.SetTimeOutSeconds(1.0f);
	}

	void SetupChallengesNotificationPollTimeout () {
		this.challengesNotifPollTimeout = new TimeOut(CHALLENGES_NOTIF_POLL_TIMEOUT_NAME);
		this.challengesNotifPollTimeout.SetComponent(this);
		this.challengesNotifPollTimeout.SetTimeOutListener(this);
		this.challengesNotifPollTimeout.SetTimeOutSeconds(1.0f);
	}

	public long GetSortingIndex(FriendData friend) {
		return OnlineTimeRecords.GetSortingIndex(friend.CoreDetails.Id);
	}

	/// <summary>
	/// Challenges are told on every session state. Per-user records and pending notifications are
	/// cleared only when a different user has logged in.
	/// </summary>
	public void OnSessionStateReceived (bool isSuccessiveLoginWithNewUser) {
		this.Challenges.OnSessionStateReceived();

		if (isSuccessiveLoginWithNewUser) {
			OnlineTimeRecords.Clear();
			FriendsNotifs.Clear();
			ChallengesNotifs.Clear();
		}
	}

	/// <summary>
	/// The online records are updated from the list that UserFriends has just built, and only then
	/// do both polls start.
	/// </summary>
	public void OnFriendsListReceived (List<friend_info> friendsList) {
		this.UserFriends.OnFriendsListReceived(friendsList);
		
		UpdateOnlineTimeRecords(this.UserFriends.OnlineFriendsCoreDetails);

		this.challengesNotifPollTimeout.StartTimeOut();
		this.friendOnlineNotifPollTimeout.StartTimeOut();
	}

	/// <summary>
	/// When the app received a remote notification, that notification replaces the usual pick of
	/// one friend to notify.
	/// </summary>
	public void OnRecentlyOnlineFriendsReceived(List<CoreUserDetails> recentlyOnlineFriends) {
		this.UserFriends.OnRecentlyOnlineFriendsReceived(recentlyOnlineFriends);

		UpdateOnlineTimeRecords(recentlyOnlineFriends);

		if (FriendsRemoteNotifications.DidReceiveNotification) {
			HandleFriendsRemoteNotifications();
		}
		else {
			FriendsNotifs.AddFriendToNotify(PickFriendToNotify());
		}
	}

	/// <summary>
	/// The single friend is wrapped in a one-element list so that it can reuse the shared record
	/// update. The toast is then shown at once rather than waiting for the next poll.
	/// </summary>
	public void OnFriendOnlineReceived(string userId, string displayName) {
		this.UserFriends.OnFriendOnlineReceived(userId);
		
		List<CoreUserDetails> uplist = new List<CoreUserDetails>();
		uplist.Add(new CoreUserDetails(userId,displayName));
		UpdateOnlineTimeRecords(uplist);
		
		FriendsNotifs.AddFriendToNotify(userId);
		FriendsNotifs.ShowFriendOnlineToast();
	}

	/// <summary>
	/// Each challenge is handled as a match start for its room and sender, so an empty list does
	/// nothing.
	/// </summary>
	public void OnChallengesReceived(List<ChallengeData> challengesData) {
		for (int i = 0, count = challengesData.Count; i < count; ++i) {
			OnRoomStartMatchReceived(challengesData[i].RoomId, challengesData[i].CoreDetails.Id);
		}
	}

	/// <summary>
	/// Only challenge and friend-online notifications are handled; any other type is ignored.
	/// </summary>
	void HandleFriendsRemoteNotifications () {
		if (FriendsRemoteNotifications.DidReceiveNotification) {
			switch (FriendsRemoteNotifications.ReceivedType) {
			case FriendsRemoteNotifications.Type.Challenge:
				ChallengesNotifs.AddRoomInvite(FriendsRemoteNotifications.ChallengeData);
				break;

			case FriendsRemoteNotifications.Type.FriendOnline:
				FriendsNotifs.AddFriendToNotify(FriendsRemoteNotifications.SenderUserId);
				break;
			}
		}
	}

	public void RefreshRecentlyOnlineTimeRecords() {
		OnlineTimeRecords.RefreshRecentlyOnline(UserFriends.OnlineFriends);
	}

	void UpdateOnlineTimeRecords(List<CoreUserDetails> recordsToUpdate) {
		OnlineTimeRecords.UpdateRecords(recordsToUpdate, this.UserFriends.OnlineFriends);
	}

	/// <summary>
	/// Picks a random online friend when any are online, otherwise the first recently online
	/// friend, otherwise string.Empty.
	/// </summary>
	string PickFriendToNotify () {
		if(this.UserFriends.IsAnyOnline) {
			return PickRandomOnlineFriend().CoreDetails.Id;
		}
		else {
			var recentlyOnline = OnlineTimeRecords.GetRecentlyOnlineFriends();
			if (recentlyOnline.Count > 0) {
				return recentlyOnline[0];
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Range with int bounds excludes the maximum, so with 3 online friends the index is 0, 1 or 2.
	/// The caller checks IsAnyOnline first because an empty list would give no valid index.
	/// </summary>
	FriendData PickRandomOnlineFriend () {
		var onlineFriends = this.UserFriends.OnlineFriends;
		int random = UnityEngine.Random.Range(0, onlineFriends.Count);
		return onlineFriends[random];
	}

	#region TimeOutListener implementation

	/// <summary>
	/// Each case restarts only its own timeout, which makes both polls repeat every second; any
	/// unknown id is ignored.
	/// </summary>
	public void OnTimeOut(string timeoutId) {
		switch (timeoutId) {
		case FRIENDONLINE_NOTIF_POLL_TIMEOUT_NAME:
			FriendsNotifs.ShowFriendOnlineToast();
			friendOnlineNotifPollTimeout.StartTimeOut();
			break;

		case CHALLENGES_NOTIF_POLL_TIMEOUT_NAME:
			ChallengesNotifs.ShowChallengeToast();
			challengesNotifPollTimeout.StartTimeOut();
			break;
		}
	}

	#endregion

	/// <summary>
	/// Logout only stops polling, while disconnect below also clears the challenges.
	/// </summary>
	public void OnFacebookLogOut() {
		this.challengesNotifPollTimeout.StopTimeOut();
		this.friendOnlineNotifPollTimeout.StopTimeOut();
	}

	public void OnDisconnectReceived () {
		this.Challenges.Clear();
		this.challengesNotifPollTimeout.StopTimeOut();
		this.friendOnlineNotifPollTimeout.StopTimeOut();
	}

	public void OnRoomInviteReceived (RoomInviteData roomData) {
		this.ChallengesNotifs.AddRoomInvite(roomData);
	}

	/// <summary>
	/// Pending friend-online and challenge notifications are removed before the match-start
	/// notification is queued.
	/// </summary>
	public void OnRoomStartMatchReceived (string roomId, string senderId) {
		NotificationsManager.Instance.RemoveNotificationsOfType(NotificationType.FriendOnline);
		NotificationsManager.Instance.RemoveNotificationsOfType(NotificationType.FriendChallange);
		NotificationsManager.Instance.EnqueueNotification(new FriendChallengeMatchStartNotifData(roomId, senderId, 10, -1f));
	}

	public void OnMatchFinished () {
		this.ChallengesNotifs.OnMatchFinished();
	}

	public bool IsFriend (string userId) {
		return UserFriends.IsFriend(userId);
	}

	public FriendData GetFriend (string userId) {
		return UserFriends.GetFriendData(userId);
	}

	/// <summary>
	/// Returns string.Empty when the id is not a known friend.
	/// </summary>
	public string GetFbIdFromUserId (string userId) {
		var fData = UserFriends.GetFriendData(userId);
		if (fData != null) return fData.StatusDetails.FacebookId;
		else return string.Empty;
	}
}
