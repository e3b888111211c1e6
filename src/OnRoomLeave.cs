/*
 * Sends a TCP request for the local player to leave the given room; the constructor registers no
 * handler, so nothing here reacts to the server's reply.
 */
using golf;
using UnityEngine;

public class OnRoomLeave : BaseCallbackHandler
{
    #region Constructors

    public OnRoomLeave()
    {
    }

    #endregion

    #region Public Methods

    public static void Send(string roomId)
    {
        var request = new room_leave();
        request.user_id = PlayerData.Instance.Id;
        request.room_pid = roomId;

        var req = new req();
        req.type = req.type_enum.ROOM_LEAVE;
        req.room_leave_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion
}
