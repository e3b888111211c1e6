using golf;

public class OnLeaderboard : BaseCallbackHandler
{
    #region Constructors

    public OnLeaderboard()
    {
        RegisterEvent(req.type_enum.LEADERBOARD_RESPONSE, Receive);
    }

    #endregion

    #region Public Methods

    public static void Send()
    {
        var req = new req();
        req.type = req.type_enum.LEADERBOARD_REQUEST;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        Manager<LeaderboardsManager>.Instance.SaveLeaderboardData(e.response.leaderboard_data);
        UIManager.Instance.Get<UILeaderboardPage>().LeaderboardDataResponse(e.response.leaderboard_data);
    }

    #endregion
}
