using golf;

public class OnHoleCompleted : BaseCallbackHandler
{
    #region Constructors

    public OnHoleCompleted()
    {
    }

    #endregion

    #region Public Methods

    public static void Send(uint playerId, int points, int holeId)
    {
        var request = new hole_completed();
        request.player_id = playerId;
        request.points = points;
        request.hole_id = holeId;

        var req = new req();
        req.type = req.type_enum.HOLE_COMPLETED;
        req.hole_completed_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion
}
