/*
 * Keeps the local challenge room in step with server status updates and lets the client send a
 * tier change. SendTier posts a room_status_changed that carries only the room id and the tier.
 * Receive, subscribed in the constructor, ignores any update unless a room exists and its id
 * matches. It then applies each field that carries a value: status, host, tier, countdown and the
 * user lists, all through FriendsManager.Instance.Challenges.
 */
using System.Collections.Generic;
using golf;
using GolfNotification;
using UnityEngine;

public class OnRoomStatusChanged : BaseCallbackHandler
{
    #region Constructors

    public OnRoomStatusChanged()
    {
        RegisterEvent(req.type_enum.ROOM_STATUS_CHANGED, Receive);
    }

    #endregion

    #region Public Methods

    public static void SendTier(string roomId, int tierId)
    {
        var room_status = new room_status_changed
        {
            room_pid = roomId,
            tier_id = tierId
        };

        var req = new req();
        req.type = req.type_enum.ROOM_STATUS_CHANGED;
        req.room_status_changed_data = room_status;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.room_status_changed_data;
        var updatedRoomId = data.room_pid;

        // These two guards keep updates for another room, or updates that arrive when no room
        // exists, from changing the current challenge.
        if (!FriendsManager.Instance.Challenges.HasRoom)
        {
            return;
        }

        if (FriendsManager.Instance.Challenges.RoomId != updatedRoomId)
        {
            return;
        }

        // A None status is skipped, so the stored match status is kept.
        if (data.room_status != room_status_changed.status_enum.None)
        {
            UpdateRoomStatus(updatedRoomId, data.room_status);
        }

        // An empty host id or the same host means no change. On a real change, the old id is read
        // before UpdateHostId so that it can be passed to the notification.
        if (!string.IsNullOrEmpty(data.host_id) && FriendsManager.Instance.Challenges.RoomHostId != data.host_id)
        {
            var oldHostId = FriendsManager.Instance.Challenges.RoomHostId;
            FriendsManager.Instance.Challenges.UpdateHostId(data.host_id);

            const float notificationDurationSeconds = 2f;
            NotificationsManager.Instance.EnqueueNotification(new FriendChallengeHostChangedNotifData(oldHostId, 5,
                notificationDurationSeconds));
        }

        // Only negative tier ids are skipped, so 0 is a valid tier; for example, -1 keeps the
        // current tier.
        if (data.tier_id >= 0)
        {
            FriendsManager.Instance.Challenges.UpdateTierId(data.tier_id);
        }

        // A countdown of 0 or less leaves the match request timer unchanged.
        if (data.countdown > 0)
        {
            FriendsManager.Instance.Challenges.UpdateMatchRequestTimer(data.countdown);
        }

        UpdateUsersStatus(data);
        UpdatePlayingUsers(data);
    }

    private void UpdateRoomStatus(string roomId, room_status_changed.status_enum status_enum)
    {
        FriendsManager.Instance.Challenges.UpdateMatchStatus(roomId, status_enum);
    }

    private static void UpdateUsersStatus(room_status_changed data)
    {
        var joinedUsers = new List<string>();
        if (data.joined_users != null)
        {
            joinedUsers = data.joined_users;
        }

        var invitedUsers = new List<string>();
        if (data.invited_users != null)
        {
            invitedUsers = data.invited_users;
        }

        // Null lists become empty lists. The challenge is updated only when at least one list has
        // entries, so an update with neither list leaves user statuses untouched.
        if (joinedUsers.Count > 0 || invitedUsers.Count > 0)
        {
            FriendsManager.Instance.Challenges.UpdateUsersStatus(joinedUsers, invitedUsers);
        }
    }

    private static void UpdatePlayingUsers(room_status_changed data)
    {
        var playingUsers = new List<string>();
        if (data.playing_users != null)
        {
            playingUsers = data.playing_users;
        }

        // Unlike the joined and invited lists, the playing users are forwarded even when the list
        // is null or empty.
        FriendsManager.Instance.Challenges.UpdatePlayingUsers(playingUsers);
    }

    #endregion
}
