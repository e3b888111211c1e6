/*
 * Keeps a first-in, first-out queue of user ids of friends to announce as online, and shows them
 * one at a time as online toasts. AddFriendToNotify drops ids when friend status reception is off
 * in the settings, when the id is empty, or when the user is not a friend. It also records whether
 * the most recent add came from a remote notification. ShowFriendOnlineToast takes the oldest id
 * only while no blocking screen or state is active, and passes that flag on to the notifications
 * manager. Disabling status reception empties both lists.
 */
using System.Collections.Generic;


public class FriendsNotifications : SettingsChangesListener {

	List<string> friendsToNotify;
	/// <summary>
	/// Holds the queued ids whose most recent add came from a remote notification; an id is removed
	/// here when it is dequeued.
	/// </summary>
	List<string> friendsAddedBecauseOfRemoteNotification;

	FriendsNotificationsSettings settings;

	public FriendsNotifications(FriendsNotificationsSettings settings) {
		this.friendsToNotify = new List<string>();
		this.friendsAddedBecauseOfRemoteNotification = new List<string>();

		this.settings = settings;
	}

	public void OnFriendsStatusReceptionDisabled () {
		this.Clear();
	}

	public void Clear () {
		this.friendsToNotify.Clear();
		this.friendsAddedBecauseOfRemoteNotification.Clear();
	}

	public void AddFriendToNotify(string userId) {
		AddFriendToNotify(userId, false);
	}

	public void AddFriendToNotify(string userId, bool isComingFromRemoteNotification) {
		if (!settings.ShouldReceiveFriendsStatus || string.IsNullOrEmpty(userId)) {
			return;
		}

		if (! FriendsManager.Instance.UserFriends.IsFriend(userId)) {
			return;
		}

		// An id is queued once; adding it again keeps its place in the queue.
		if (! friendsToNotify.Contains(userId)) {
			friendsToNotify.Add(userId);
		}
		
		// The latest add decides the flag, e.g. a remote add followed by a local add of the same
		// id yields a toast flagged false.
		bool alreadyWasAddedDueToRemoteNotification = friendsAddedBecauseOfRemoteNotification.Contains(userId);
		if (isComingFromRemoteNotification) {
			if( ! alreadyWasAddedDueToRemoteNotification ) friendsAddedBecauseOfRemoteNotification.Add(userId);
		} else if( alreadyWasAddedDueToRemoteNotification ) {
			friendsAddedBecauseOfRemoteNotification.Remove(userId);
		}
	}


	public void ShowFriendOnlineToast() {
		if (! CanShowToast()) {
			return;
		}

		if (friendsToNotify.Count <= 0) {
			return;
		}

		// Dequeues only the oldest id, so each call shows at most one toast.
		string friendId = friendsToNotify[0];
		friendsToNotify.RemoveAt(0);

		bool wasAddedDueToRemoteNotification = friendsAddedBecauseOfRemoteNotification.Contains(friendId);
		if (wasAddedDueToRemoteNotification) {
			friendsAddedBecauseOfRemoteNotification.Remove(friendId);
		}

		GolfNotification.NotificationsManager.Instance.EnqueueNotification(
			new GolfNotification.FriendOnlineNotifData(friendId, wasAddedDueToRemoteNotification, 0, 2f)
		);
	}

	static bool CanShowToast() {
		// Every condition must hold: off-game, none of the listed pages active, no free-coins
		// reward being collected, and no lucky shot pending or being played.
		return GameManager.Instance.IsOffgame
			&& !UIManager.Instance.Get<UIRewardPage>().gameObject.activeInHierarchy
			&& !UIManager.Instance.Get<UIRoomPage>().gameObject.activeInHierarchy
			&& !UIManager.Instance.Get<UIMatchmaking>().gameObject.activeInHierarchy
			&& !UIManager.Instance.Get<UILoginPage>().gameObject.activeInHierarchy
			&& !UIManager.Instance.Get<UIOpenBoxPage>().gameObject.activeInHierarchy
			&& !UIManager.Instance.Get<UIConnectingPage>().gameObject.activeInHierarchy
			&& !UIManager.Instance.Get<UIFreeCoinsPopup>().IsCollectingReward
			&& !Preloader.showLuckyShotAtStartup
			&& GameManager.Instance.State.CurrentGameStateType != GameState.GameStateTypes.PlayingLuckyShot
			;
	}
}
