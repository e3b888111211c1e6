using System;
using System.Collections.Generic;
using golf;

public class OnGetUserInfo : BaseCallbackHandler
{
    #region Static and Const Fields

    private static readonly Dictionary<string, Action<user_data>> receiveCallbacks = new Dictionary<string, Action<user_data>>();

    #endregion

    #region Constructors

    public OnGetUserInfo()
    {
        RegisterEvent(req.type_enum.USER_INFO_RESPONSE, Receive);
    }

    #endregion

    #region Public Methods

    public static void SendPlayerInfoRequest()
    {
        Send(PlayerData.Instance.Id);
    }

    public static void SendUserInfoRequest(string userId, Action<user_data> callback)
    {
        receiveCallbacks[userId] = callback;
        Send(userId);
    }

    #endregion

    #region Private Methods

    private static void Send(string userId)
    {
        var request = new user_info_request();
        request.user_id = userId;

        var req = new req();
        req.type = req.type_enum.USER_INFO_REQUEST;
        req.user_info_request_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.user_info_response_data;

        if (data.user_id == PlayerData.Instance.Id)
        {
            PlayerData.Instance.ActivityDetails.OnUserInfoResponse(data);
            GameManager.Instance.UserInfoArrived = true;
        }

        Action<user_data> callback;
        if (data.user_id != null && receiveCallbacks.TryGetValue(data.user_id, out callback))
        {
            receiveCallbacks.Remove(data.user_id);
            if (callback != null)
            {
                callback(data);
            }
        }
    }

    #endregion
}
