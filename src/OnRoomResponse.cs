/*
 * Dispatches the server's generic room replies by their response_to type. The constructor
 * subscribes Receive to ROOM_RESPONSE messages. Create replies go to OnRoomCreate, and invite
 * replies become a success flag for OnRoomInviteResponse. An aborted match start is reported to
 * the friends challenges, and the remaining types are accepted and ignored.
 */
using golf;
using UnityEngine;

public class OnRoomResponse : BaseCallbackHandler
{
    #region Constructors

    public OnRoomResponse()
    {
        RegisterEvent(req.type_enum.ROOM_RESPONSE, Receive);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.room_response_data;
        switch (data.type)
        {
            case room_response.response_to_enum.CreateRoomResponse:
                OnRoomCreate.Receive(data);
                break;
            case room_response.response_to_enum.GetInvitesResponse:
                break;
            case room_response.response_to_enum.InviteResponse:
                // Any result other than Success is passed on as a failure.
                OnRoomInviteResponse.Receive(data.result == room_response.result_enum.Success);
                break;
            case room_response.response_to_enum.GetRoomResponse:
                break;
            case room_response.response_to_enum.StartMatchResponse:
                // Only the StartMatchAborted result acts here; other start-match results do
                // nothing.
                if (data.result == room_response.result_enum.StartMatchAborted)
                {
                    FriendsManager.Instance.Challenges.OnRoomStartMatchAborted();
                }

                break;
            case room_response.response_to_enum.UpdatedInvitesResponse:
                break;
            case room_response.response_to_enum.LeaveRoomResponse:
                break;
            case room_response.response_to_enum.UpdateRoomStatusResponse:
                break;
        }
    }

    #endregion
}
