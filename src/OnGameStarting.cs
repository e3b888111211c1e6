using golf;

public class OnGameStarting : BaseCallbackHandler
{
    #region Constructors

    public OnGameStarting()
    {
        RegisterEvent(req.type_enum.GAME_STARTING, Receive);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        GolfNetworkManager.Instance.UpdateMAXRTT(e.response.game_starting_data);
    }

    #endregion
}
