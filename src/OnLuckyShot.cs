using golf;

public class OnLuckyShot : BaseCallbackHandler
{
    #region Constructors

    public OnLuckyShot()
    {
        RegisterEvent(req.type_enum.LUCKY_SHOT_RESPONSE, Receive);
    }

    #endregion

    #region Public Methods

    public static void UpdateRequest()
    {
        Send(new lucky_shot_request());
    }

    // A lucky shot played and the disc its ball stopped in (-1: none); the server answers with the prize and the new status.
    public static void SendShot(int area, bool free)
    {
        Send(new lucky_shot_request { area = area, free = free, shot = true });
    }

    static void Send(lucky_shot_request request)
    {
        var req = new req();
        req.type = req.type_enum.LUCKY_SHOT_REQUEST;
        req.lucky_shot_request_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        LuckyShotManager.Instance.OnStatusReceived(e.response.lucky_shot_status_data);
    }

    #endregion
}
