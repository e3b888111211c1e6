/*
 * Queues friend-challenge notifications and hands them, one per call, to the notification manager
 * as toasts. Room invites and match starts go straight into the pending queue, marked not
 * postponed. Requests deferred during a match are held in a second list until OnMatchFinished
 * moves them to the end of the pending queue, marked postponed. ShowChallengeToast takes the
 * oldest pending entry only when CanShowToast allows it, so callers must keep calling it to drain
 * the queue.
 */
using System.Collections.Generic;
using GolfNotification;

public class ChallengesNotifications
{
    // Pending friends challenge notifications
    private List<ChallengeNotification> notifications = new List<ChallengeNotification>();

    // Pending friend challenges notifications for a match in progress
    private List<FriendsChallengesRequestData> postponedNotifications = new List<FriendsChallengesRequestData>();

    public void Clear()
    {
        notifications.Clear();
        postponedNotifications.Clear();
    }

    /// <summary>
    /// Friend challenges room invite received
    /// </summary>
    public void AddRoomInvite(RoomInviteData roomInviteData)
    {
        FriendsChallengesRequestData notification = new FriendsChallengesRequestData();
        notification.RequestType = FriendsChallengesRequestData.Type.RoomInvite;
        notification.RoomId = roomInviteData.RoomId;
        notification.HostId = roomInviteData.HostId;
        notification.SenderId = roomInviteData.UserId;
        notifications.Add(new ChallengeNotification(notification, false));
    }

    public void AddRoomMatchStart(string roomId, string senderId)
    {
        FriendsChallengesRequestData notification = new FriendsChallengesRequestData();
        notification.RequestType = FriendsChallengesRequestData.Type.RoomMatchStart;
        notification.RoomId = roomId;
        // The host comes from the friends manager's current room, not from the caller.
        notification.HostId = FriendsManager.Instance.Challenges.RoomHostId;
        notification.SenderId = senderId;
        notifications.Add(new ChallengeNotification(notification, false));
    }


    public void ShowChallengeToast()
    {
        // A blocked call removes nothing, so the entry stays queued for a later attempt.
        if (!CanShowToast())
            return;

        if (0 < notifications.Count)
        {
            // Index 0 is the oldest entry, so toasts go out in arrival order.
            ChallengeNotification data = notifications[0];
            notifications.RemoveAt(0);
            NotificationsManager.Instance.EnqueueNotification(
                new FriendChallengeNotifData(
                    data.Request,
                    data.WasPostponed,
                    5,
                    -1f));
        }
    }

    /// <summary>
    /// Every condition must hold, so any one open popup, reward flow, login or lucky-shot state
    /// blocks the toast.
    /// </summary>
    public static bool CanShowToast()
    {
        // Check if not opening lucky shot at the same time
        return Preloader.showLuckyShotAtStartup == false &&
            UIManager.Instance.Get<UIFreeCoinsPopup>().IsCollectingReward == false &&
            GameManager.Instance.State.CurrentGameStateType != GameState.GameStateTypes.Reward &&
            UIManager.Instance.Get<UIMatchmaking>().gameObject.activeInHierarchy == false &&
            UIManager.Instance.Get<UIConnectingPage>().gameObject.activeInHierarchy == false &&
            (UIManager.Instance.IsActiveInScene<UIIngame>() == false ||
                GameManager.Instance.ThePlayer == null ||
                GameManager.Instance.ThePlayer.HoleCounter < StageManager.Instance.CurrentHolesCount) &&
            GameManager.Instance.State.CurrentGameStateType != GameState.GameStateTypes.Login &&
            GameManager.Instance.State.CurrentGameStateType != GameState.GameStateTypes.PlayingLuckyShot;
    }

    public void OnPostponed(FriendsChallengesRequestData notification)
    {
        postponedNotifications.Add(notification);
    }

    public void OnMatchFinished()
    {
        int postponedNotificationsCount = postponedNotifications.Count;
        for (int i = 0; i < postponedNotificationsCount; ++i)
        {
            notifications.Add(new ChallengeNotification(postponedNotifications[i], true));
        }

        // Cleared after copying, so each postponed request is queued only once.
        postponedNotifications.Clear();
    }

    /// <summary>
    /// Pairs a request with whether it was deferred during a match; both values are set only by the
    /// constructor.
    /// </summary>
    public class ChallengeNotification
    {
        public ChallengeNotification(FriendsChallengesRequestData request, bool wasPostponed)
        {
            Request = request;
            WasPostponed = wasPostponed;
        }

        public FriendsChallengesRequestData Request { get; private set; } 
        public bool WasPostponed { get; private set; }
    }

}
