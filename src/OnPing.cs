using golf;

public class OnPing : BaseCallbackHandler
{
    #region Constructors

    public OnPing()
    {
        RegisterEvent(req.type_enum.PANG, Receive);
    }

    #endregion

    #region Public Methods

    public static void Send(NetworkManager.ConnectionType type, int id, float rtt)
    {
        var request = new ping();
        request.id = id;
        request.rtt = rtt;

        var req = new req();
        req.type = req.type_enum.PING;
        req.ping_data = request;

        GolfNetworkManager.Instance.SendRequest(type, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        GolfNetworkManager.Instance.UpdateRTT(e.response.pang_data);
    }

    #endregion
}
