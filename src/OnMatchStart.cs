using System.Collections;
using golf;

public class OnMatchStart : BaseCallbackHandler
{
    #region Constructors

    public OnMatchStart()
    {
        RegisterEvent(req.type_enum.MATCH_START, ReceiveMatchStart);
        RegisterEvent(req.type_enum.NEXT_HOLE, ReceiveNextHole);
        RegisterEvent(req.type_enum.OWNERSHIP_INFO, ReceiveOwnershipInfo);
    }

    #endregion

    #region Private Methods

    private void ReceiveMatchStart(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        GameManager.Instance.StartGame(e.response.match_start_data);
    }

    private void ReceiveNextHole(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        GameManager.Instance.OnNextHole(e.response.next_hole_data.player_id);
    }

    private void ReceiveOwnershipInfo(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        ownership_info data = e.response.ownership_info_data;
        GolfPlayer bot = GameManager.Instance.GetPlayerById(data.player_id);
        if (bot != null)
        {
            GameManager.Instance.StartCoroutine(EnableBotAIAfterItsStart(bot, data));
        }
    }

    // A bot made for this match starts on the next frame, and its start turns its AI off (GolfPlayer.ResetAll).
    private IEnumerator EnableBotAIAfterItsStart(GolfPlayer bot, ownership_info data)
    {
        yield return null;
        if (bot != null)
        {
            bot.EnableBotAI(data.level, (int)data.player_id, data.hole_id, data.record_id);
        }
    }

    #endregion
}
