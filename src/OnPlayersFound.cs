using golf;

public class OnPlayersFound : BaseCallbackHandler
{
    #region Constructors

    public OnPlayersFound()
    {
        RegisterEvent(req.type_enum.PLAYERS_FOUND, Receive);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        UIManager.Instance.Get<UIMatchmaking>().OnPlayersReceived(e.response.players_found_data.players);
    }

    #endregion
}
