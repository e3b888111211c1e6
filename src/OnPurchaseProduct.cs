using golf;

public class OnPurchaseProduct : BaseCallbackHandler
{
    #region Constructors

    public OnPurchaseProduct()
    {
        RegisterEvent(req.type_enum.PURCHASE_PRODUCT_RESULT, Receive);
    }

    #endregion

    #region Public Methods

    // isDeal stays on the client: SoftPurchasesManager remembers it to read the result.
    public static void Request(string productId, int quantity, bool isDeal)
    {
        var request = new purchase_product();
        request.purchase_id = productId;
        request.quantity = quantity;

        var req = new req();
        req.type = req.type_enum.PURCHASE_PRODUCT_REQUEST;
        req.purchase_product_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        Manager<SoftPurchasesManager>.Instance.ReceiveSoftPurchase(e.response.purchase_product_result_data);
    }

    #endregion
}
