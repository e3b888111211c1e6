using golf;

public class OnBagRequest : BaseCallbackHandler
{
    #region Constructors

    public OnBagRequest()
    {
        RegisterEvent(req.type_enum.BAG_RESPONSE, Receive);
    }

    #endregion

    #region Public Methods

    public static void Send(bag_request.bag_type bagType, bag_request.page_type page)
    {
        var request = new bag_request();
        request.type = bagType;
        request.page = page;

        var req = new req();
        req.type = req.type_enum.BAG_REQUEST;
        req.bag_request_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        Manager<BoxesManager>.Instance.OnOpenBoxResponse(e.response.bag_response_data);
    }

    #endregion
}
