/*
 * Carries requests to start a match in a room. Send fills a room_start_match_request with the
 * local player's id, customization, session id and client version, then sends it over TCP.
 * Receive, subscribed in the constructor, reads an incoming request and tells FriendsManager which
 * room asked to start and who sent the request.
 */
using golf;
using UnityEngine;

public class OnRoomStartMatchRequest : BaseCallbackHandler
{
    #region Constructors

    public OnRoomStartMatchRequest()
    {
        RegisterEvent(req.type_enum.ROOM_START_MATCH_REQUEST, Receive);
    }

    #endregion

    #region Public Methods

    public static void Send(string roomId, int tierId)
    {
        var request = new room_start_match_request
        {
            user_id = PlayerData.Instance.CoreDetails.Id,
            room_pid = roomId,
            player_customization = GolfPlayerHelper.BuildPlayerCustomization(),
            session_id = PlayerData.Instance.SessionId,
            client_version = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION)
        };

        var req = new req();
        req.type = req.type_enum.ROOM_START_MATCH_REQUEST;
        req.room_start_match_request_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.room_start_match_request_data;
        var roomId = data.room_pid;
        // The sender's user_id is passed to FriendsManager as the room host.
        var hostId = data.user_id;
        var customizations = data.player_customization;
        var sessionId = data.session_id;
        var clientVersion = data.client_version;

        FriendsManager.Instance.OnRoomStartMatchReceived(roomId, hostId);
    }

    #endregion
}
