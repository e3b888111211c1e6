using golf;

public class OnEnterGameQueue : BaseCallbackHandler
{
    #region Constructors

    public OnEnterGameQueue()
    {
    }

    #endregion

    #region Public Methods

    public static void Send(int tierId)
    {
        var request = new enter_game_queue();
        request.tier_id = tierId;

        var req = new req();
        req.type = req.type_enum.ENTER_GAME_QUEUE;
        req.enter_game_queue_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion
}
