using golf;

public class OnLeaveGameQueue : BaseCallbackHandler
{
    #region Constructors

    public OnLeaveGameQueue()
    {
    }

    #endregion

    #region Public Methods

    public static void Send()
    {
        var req = new req();
        req.type = req.type_enum.LEAVE_GAME_QUEUE;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion
}
