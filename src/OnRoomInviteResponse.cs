/*
 * Sends the local player's answer to a room invite and reports the server's verdict to one stored
 * callback. Send records the callback, starts a configurable timeout when accepting, and sends the
 * room_invite_response over TCP. The verdict arrives through Receive, which OnRoomResponse calls;
 * Receive stops the timer and reports Success or Fail. If the timer fires first, the nested
 * listener reports TimeOut instead. All state is static, so only one callback is pending at a
 * time, and a later Send replaces an earlier one.
 */
using golf;
using Mit_ServicesUtils.TimeOut;
using UnityEngine;

public class OnRoomInviteResponse : BaseCallbackHandler
{
    #region Constants

    /// <summary>
    /// The TimeOut instance and the listener share this id, so the listener reacts only to this
    /// timer.
    /// </summary>
    private const string TIMEOUT_ID = "roomInviteResponseTimeOut";

    #endregion

    #region Static and Const Fields

    private static TimeOut responseTimeOut = null;
    private static RoomInviteResponseTimeOutListener timeOutListener;
    private static System.Action<Response> receiveCallback;

    #endregion

    #region Constructors

    public OnRoomInviteResponse()
    {
    }

    #endregion

    #region Public Methods

    public static void Send(string roomId, bool accept, System.Action<Response> callback)
    {
        // The callback is stored even when it is null, which clears any callback left by an
        // earlier Send.
        receiveCallback = callback;

        var response = new room_invite_response();
        response.accept = accept;
        response.room_pid = roomId;
        response.user_id = PlayerData.Instance.CoreDetails.Id;

        // Declines and sends without a callback start no timer, so only an accepted invite with a
        // waiting caller can time out.
        if (accept && callback != null)
        {
            SetupResponseTimeOut();
        }

        var req = new req();
        req.type = req.type_enum.ROOM_INVITE_RESPONSE;
        req.room_invite_response_data = response;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region TimeOut Methods

    private static void SetupResponseTimeOut()
    {
        var generalConfigs = ConfigurationManager.Instance.GeneralConfigs;
        var enabled = generalConfigs.GetBoolValue("roomInviteResponseTimeOutEnabled", false);
        // Both values come from general configs: the timer stays off unless the flag is set, and
        // the duration defaults to 5 seconds.
        var seconds = generalConfigs.GetFloatValue("roomInviteResponseTimeOutSeconds", 5);

        if (enabled)
        {
            // The listener must exist before TimeOutLazyInit, because the TimeOut is bound to a
            // listener only once, when it is created.
            TimeOutListenerLazyInit();
            TimeOutLazyInit();
            // The seconds are reapplied on every start, so a changed config value applies to the
            // next accepted invite even though the TimeOut is reused.
            responseTimeOut.SetTimeOutSeconds(seconds);
            responseTimeOut.StartTimeOut();
        }
    }

    private static void TimeOutListenerLazyInit()
    {
        if (timeOutListener == null)
        {
            timeOutListener = new RoomInviteResponseTimeOutListener();
        }
    }

    private static void TimeOutLazyInit()
    {
        if (responseTimeOut == null)
        {
            responseTimeOut = new TimeOut(TIMEOUT_ID);
            responseTimeOut.SetComponent(GameManager.Instance);
            responseTimeOut.SetTimeOutListener(timeOutListener);
        }
    }

    internal static void OnTimeOut()
    {
        TriggerReceiveCallback(Response.TimeOut);
    }

    #endregion

    #region Receive Response Methods

    public static void Receive(bool success)
    {
        // Stopping the timer first keeps it from also reporting TimeOut after the server's answer.
        StopResponseTimeOut();
        TriggerReceiveCallback(success ? Response.Success : Response.Fail);
    }

    private static void StopResponseTimeOut()
    {
        if (responseTimeOut != null)
        {
            responseTimeOut.StopTimeOut();
        }
    }

    private static void TriggerReceiveCallback(Response response)
    {
        if (receiveCallback != null)
        {
            receiveCallback(response);
        }

        // The callback is cleared after it runs, so each Send gets at most one report, and a
        // server reply that comes after a timeout finds no callback.
        receiveCallback = null;
    }

    #endregion

    #region Nested Type: RoomInviteResponseTimeOutListener

    private class RoomInviteResponseTimeOutListener : TimeOutListener
    {
        #region Public Methods

        public void OnTimeOut(string timeoutId)
        {
            if (timeoutId.Equals(TIMEOUT_ID))
            {
                OnRoomInviteResponse.OnTimeOut();
            }
        }

        #endregion
    }

    #endregion

    #region Nested Type: Response

    public enum Response
    {
        Success,
        Fail,
        TimeOut
    }

    #endregion
}
