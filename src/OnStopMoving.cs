/*
 * Sends and receives STOP_MOVING messages over TCP. Send reports a player's resting position
 * unless the first gameplay tutorial or a lucky shot is in progress. Receive parses the position
 * and moves the matching remote, non-bot player straight to it.
 */
using System.Globalization;
using UnityEngine;
using golf;

public class OnStopMoving : BaseCallbackHandler
{
    #region Constructors

    public OnStopMoving()
    {
        RegisterEvent(req.type_enum.STOP_MOVING, Receive);
    }

    #endregion

    #region Public Methods

    public static void Send(string playerId, string position)
    {
        if (TutorialManager.Instance.IsInState(typeof(FirstGameplayTutorial)))
        {
            return;
        }

        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingLuckyShot)
        {
            return;
        }

        if (GolfNetworkManager.Instance != null)
        {
            // The packet id is the time since startup in whole milliseconds; Time.time 12.3456
            // gives 12346.
            var packet_id = Mathf.RoundToInt(Time.time * 1000);
            var stop_moving_data = new stop_moving();
            stop_moving_data.packet_id = (uint) packet_id;
            stop_moving_data.match_id = uint.Parse(playerId);
            // The position is expected as three numbers joined by underscores, matching the split
            // done in Receive.
            stop_moving_data.position = position;

            var req = new req();
            req.type = req.type_enum.STOP_MOVING;
            req.stop_moving_data = stop_moving_data;

            GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
        }
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        var data = e.response.stop_moving_data;
        // The invariant culture makes '.' the decimal separator on every device locale;
        // "1.5_0_-2.25" gives (1.5, 0, -2.25).
        var x = float.Parse(data.position.Split('_')[0], CultureInfo.InvariantCulture);
        var y = float.Parse(data.position.Split('_')[1], CultureInfo.InvariantCulture);
        var z = float.Parse(data.position.Split('_')[2], CultureInfo.InvariantCulture);

        var position = new Vector3(x, y, z);
        var playerId = data.match_id;
        // Echoes of this client's own stop are ignored, since the local player is already in
        // place.
        if (playerId == GolfNetworkManager.Instance.ClientID)
        {
            return;
        }

        var kPlayer = GameManager.Instance.GetPlayerById(playerId);
        if (kPlayer == null)
        {
            return;
        }

        // Messages for bot players are ignored, so no stop position from this message is applied
        // to them.
        if (kPlayer.IsBot())
        {
            return;
        }

        if (kPlayer != null)
        {
            kPlayer.MoveInstantly(position, false);
        }
    }

    #endregion
}
