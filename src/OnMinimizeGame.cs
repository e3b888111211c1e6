using golf;

public class OnMinimizeGame : BaseCallbackHandler
{
    #region Constructors

    public OnMinimizeGame()
    {
    }

    #endregion

    #region Public Methods

    public static void Send(bool minimized)
    {
        var request = new minimize_game();
        request.minimized = minimized;

        var req = new req();
        req.type = req.type_enum.MINIMIZE_GAME;
        req.minimize_game_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion
}
