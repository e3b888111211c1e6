using golf;

public class OnHoleCompleted : BaseCallbackHandler
{
    #region Constructors

    public OnHoleCompleted()
    {
        RegisterEvent(req.type_enum.HOLE_COMPLETED, Receive);
    }

    #endregion

    #region Private Methods

    // The server tells every player of the match a player's total points after each hole it completed.
    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        hole_completed data = e.response.hole_completed_data;
        GolfPlayer player = GameManager.Instance.GetPlayerById(data.player_id);
        if (player != null)
        {
            player.SetTotalScore(data.points);
            // In rush an opponent plays its holes alone: its time is the match time of its latest hole.
            if (!player.IsPlayer() && GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
            {
                player.HoleInTime = GameManager.Instance.GetMatchTime() * 0.001f;
            }
        }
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
