using golf;

public class OnPerkRequest : BaseCallbackHandler
{
    #region Constructors

    public OnPerkRequest()
    {
    }

    #endregion

    #region Public Methods

    public static void Send(int perkId)
    {
        var request = new perk_request();
        request.id = perkId;

        var req = new req();
        req.type = req.type_enum.PERK_REQUEST;
        req.perk_request_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion
}
