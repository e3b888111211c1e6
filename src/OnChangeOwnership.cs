using golf;

public class OnChangeOwnership : BaseCallbackHandler
{
    #region Constructors

    public OnChangeOwnership()
    {
    }

    #endregion

    #region Public Methods

    public static void Send(int playerId, int holeId, int recordId)
    {
        var request = new change_ownership();
        request.player_id = playerId;
        request.hole_id = holeId;
        request.record_id = recordId;

        var req = new req();
        req.type = req.type_enum.CHANGE_OWNERSHIP;
        req.change_ownership_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion
}
