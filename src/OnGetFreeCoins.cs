using golf;

public class OnGetFreeCoins : BaseCallbackHandler
{
    #region Constructors

    public OnGetFreeCoins()
    {
        RegisterEvent(req.type_enum.COLLECT_FREE_BONUS_RESULT, Receive);
    }

    #endregion

    #region Public Methods

    public static void Send(collect_free_bonus_request.game_type_enum gameType)
    {
        var request = new collect_free_bonus_request();
        request.game_type = gameType;

        var req = new req();
        req.type = req.type_enum.COLLECT_FREE_BONUS_REQUEST;
        req.collect_free_bonus_request_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        FreeCoinsDataHandler.Instance.UpdateData(e.response.collect_free_bonus_result_data.next_bonus);
        Manager<BoxesManager>.Instance.OnFreeChestResponse(e.response.collect_free_bonus_result_data);
    }

    #endregion
}
