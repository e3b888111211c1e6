/*
 * Handles shop deal traffic. SendStatusRequest sends a bare SHOP_CARD_REQUEST over TCP. The
 * constructor subscribes two handlers: one passes SHOP_CARD_DATA payloads to DealsManager's
 * SetupDeals, and the other passes SHOP_DEAL_STATUS payloads to the daily deals manager, cast to
 * GolfDailyDealsManager.
 */
using golf;
using UnityEngine;
using DailyDeals;

public class OnShopDeal : BaseCallbackHandler
{
    #region Constructors

    public OnShopDeal()
    {
        RegisterEvent(req.type_enum.SHOP_CARD_DATA, Receive);
        RegisterEvent(req.type_enum.SHOP_DEAL_STATUS, ReceiveNewDeals);
    }

    #endregion

    #region Public Methods

    public static void SendStatusRequest()
    {
        var req = new req();
        req.type = req.type_enum.SHOP_CARD_REQUEST;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.shop_card_data;
        Manager<DealsManager>.Instance.SetupDeals(data);
    }

    private void ReceiveNewDeals(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.shop_deal_status_data;
        ((GolfDailyDealsManager) DailyDealsManager.Instance).ReceivedDataFromServer(data);
    }

    #endregion
}
