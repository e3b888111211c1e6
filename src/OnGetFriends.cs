using golf;

public class OnGetFriends : BaseCallbackHandler
{
    #region Constructors

    public OnGetFriends()
    {
        RegisterEvent(req.type_enum.FRIENDS_LIST, Receive);
    }

    #endregion

    public static bool IsWaitingForResponse { get; private set; }

    #region Public Methods

    public static void Send()
    {
        IsWaitingForResponse = true;

        var req = new req();
        req.type = req.type_enum.GET_FRIENDS_REQUEST;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        IsWaitingForResponse = false;
        FriendsManager.Instance.OnFriendsListReceived(e.response.friends_list_data.friends);
    }

    #endregion
}
