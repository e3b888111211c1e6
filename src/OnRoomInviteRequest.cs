/*
 * Sends and receives room invites over TCP. The static Send builds a room_invite_request with the
 * room, host and invited friend ids and sends it wrapped in a req. The constructor subscribes
 * Receive to incoming invite messages, and Receive turns each payload into a RoomInviteData and
 * hands it to FriendsManager.
 */
using golf;
using UnityEngine;

public class OnRoomInviteRequest : BaseCallbackHandler
{
    #region Constructors

    public OnRoomInviteRequest()
    {
        RegisterEvent(req.type_enum.ROOM_INVITE_REQUEST, Receive);
    }

    #endregion

    #region Public Methods

    public static void Send(string roomId, string hostId, string userId)
    {
        // A null or empty friend id sends nothing, so no request goes out without a target user.
        if (string.IsNullOrEmpty(userId))
        {
            return;
        }

        var request = new room_invite_request
        {
            room_pid = roomId,
            host_id = hostId,
            friend_id = userId
        };

        var req = new req();
        req.type = req.type_enum.ROOM_INVITE_REQUEST;
        req.room_invite_request_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var roomId = string.Empty;
        var hostId = string.Empty;
        var userId = string.Empty;
        // A message without invite data still reaches FriendsManager, carrying the empty-string
        // defaults above.
        var data = e.response.room_invite_request_data;
        if (data != null)
        {
            roomId = data.room_pid;
            hostId = data.host_id;
            userId = data.friend_id;
        }

        var inviteData = new RoomInviteData(roomId, hostId, hostId);
        FriendsManager.Instance.OnRoomInviteReceived(inviteData);
    }

    #endregion
}
