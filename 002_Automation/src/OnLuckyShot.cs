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
        var req = new req();
        req.type = req.type_enum.LUCKY_SHOT_REQUEST;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion
}
