/*
 * Tells the server whether to run its connection timeout. The enable and disable methods first
 * record the choice in a static flag that callers can read back, then wrap a timeout-state message
 * in a golf.req and send it over TCP. Sending is skipped unless the login session has started, so
 * the flag can change locally without the server being told.
 */
using UnityEngine;

public class OnTimeOutState : BaseCallbackHandler
{
    public OnTimeOutState()
    {
    }

    #region Send
    /// <summary>
    /// Starts true, so the property reports enabled until the first disable call.
    /// </summary>
    private static bool connectionTimeoutIsEnabled = true;

    public static bool ConnectionTimeoutIsEnabled
    {
        get
        {
            return connectionTimeoutIsEnabled;
        }
    }

    public static void EnableConnectionTimeout()
    {
        connectionTimeoutIsEnabled = true;
        Send(
            new golf.game_timeout_state
            {
                timer_state = golf.game_timeout_state.time_enum.TIME_ON,
                game_state = golf.game_timeout_state.game_state_enum.GAME_IDLE
            });
    }
    public static void DisableConnectionTimeout()
    {
        connectionTimeoutIsEnabled = false;
        Send(
            new golf.game_timeout_state
            {
                timer_state = golf.game_timeout_state.time_enum.TIME_OFF,
                game_state = golf.game_timeout_state.game_state_enum.GAME_PLAYING
            });
    }

    private static void Send( golf.game_timeout_state state )
    {
        // Returns without sending when no session is active, but the flag set by the caller stays
        // changed either way.
        if ( LoginManager.Instance.GetState() != LoginManager.State.SessionStarted )
            return;

        golf.req message = new golf.req();
        message.type = golf.req.type_enum.game_timeout_data_request;
        message.game_timeout_data = state;

        GolfNetworkManager.Instance.SendRequest(
            NetworkManager.ConnectionType.Tcp,
            message);
    }
    #endregion
}
