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
        SendShot(-1, false);
    }

    // The disc the lucky shot's ball stopped in; the server answers with the prize and the new status.
    public static void SendShot(int area, bool free)
    {
        var req = new req();
        req.type = req.type_enum.LUCKY_SHOT_REQUEST;
        req.lucky_shot_request_data = new lucky_shot_request { area = area, free = free };

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        LuckyShotManager.Instance.OnStatusReceived(e.response.lucky_shot_status_data);
    }

    #endregion
}
