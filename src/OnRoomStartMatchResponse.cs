/*
 * Sends the local player's accept or decline of a match start request over TCP, attaching the
 * player's customization, session id and client version the same way the start request does; no
 * reply handler is registered.
 */
using golf;
using UnityEngine;

public class OnRoomStartMatchResponse : BaseCallbackHandler
{
    #region Constructors

    public OnRoomStartMatchResponse()
    {
    }

    #endregion

    #region Public Methods

    public static void Send(bool isAcceptingRequest)
    {
        var request = new room_start_match_response();
        request.accept = isAcceptingRequest;
        request.player_customization = GolfPlayerHelper.BuildPlayerCustomization();
        request.session_id = PlayerData.Instance.SessionId;
        request.client_version = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);

        var req = new req();
        req.type = req.type_enum.ROOM_START_MATCH_RESPONSE;
        req.room_start_match_response_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion
}
