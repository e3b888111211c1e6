/*
 * Sends a request to buy a shop deal and waits for the server's reply under a timeout. The
 * constructor creates the shared static TimeOut, with this instance as its listener, and
 * subscribes Receive, so Send needs an instance to exist first. Send stores one callback, restarts
 * the timer and sets IsWaitingForResponse. A reply stops the timer and reports the deal and
 * transaction ids, while a timeout or a disconnect drops the callback without calling it.
 */
using System;
using Mit_ServicesUtils.TimeOut;
using golf;

public class OnShopDealPurchaseRequest : BaseCallbackHandler, TimeOutListener
{
    #region  Structs

    public struct Response
    {
        #region Data

        public string dealId;
        public string transactionId;

        #endregion

        /// <summary>
        /// Builds the reply from the server's deal id and transaction id; this struct has no
        /// failure variant, so every reply is reported through Success.
        /// </summary>
        public static Response Success(shop_deal_response dealResponse)
        {
            return new Response {dealId = dealResponse.id, transactionId = dealResponse.transaction_id};
        }
    }

    #endregion

    #region Constructors

    public OnShopDealPurchaseRequest()
    {
        SetupTimeOut();
        RegisterEvent(req.type_enum.SHOP_DEAL_RESPONSE, Receive);
    }

    #endregion

    #region Static and Const Fields

    private static TimeOut timeout;

    #endregion

    private static Action<Response> receiveCallback = null;

    public static bool IsWaitingForResponse { get; private set; }

    #region TimeOut Methods

    private void SetupTimeOut()
    {
        // Each new instance replaces the static timer and becomes its listener, so timeouts go to
        // the latest instance.
        timeout = new TimeOut("OnShopDealPurchaseRequest");
        timeout.SetComponent(GolfNetworkManager.Instance);
        timeout.SetTimeOutListener(this);
        SetTimeOutSeconds();
    }

    private static void SetTimeOutSeconds()
    {
        var timeoutSeconds = ConfigurationManager.Instance.GeneralConfigs.GetFloatValue(
            "dealInappServerMessagesTimeoutSeconds", 5);
        timeout.SetTimeOutSeconds(timeoutSeconds);
    }

    #endregion

    #region Public Methods

    public static void Send(string id, Action<Response> callback)
    {
        receiveCallback = callback;
        // The duration is reread from config before each start and defaults to 5 seconds.
        SetTimeOutSeconds();
        timeout.StartTimeOut();
        IsWaitingForResponse = true;

        var request = new shop_deal_request {id = id};
        var req = new req();
        req.type = req.type_enum.SHOP_DEAL_REQUEST;
        req.shop_deal_request_data = request;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    #endregion

    #region Private Methods

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        IsWaitingForResponse = false;
        timeout.StopTimeOut();

        TriggerReceiveCallback(Response.Success(e.response.shop_deal_response_data));
    }

    private void TriggerReceiveCallback(Response response)
    {
        if (receiveCallback != null)
        {
            receiveCallback(response);
        }

        receiveCallback = null;
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// A disconnect clears the wait without calling the callback, so the caller gets no report for
    /// the interrupted purchase.
    /// </summary>
    public static void OnDisconnectReceived()
    {
        timeout.StopTimeOut();

        receiveCallback = null;
        IsWaitingForResponse = false;
    }

    #endregion

    #region TimeOutListener Methods

    public void OnTimeOut(string timeoutId)
    {
        // On timeout the pending callback is dropped without being called, and the client
        // disconnects and tries to log in again instead of reporting a failure.
        receiveCallback = null;
        IsWaitingForResponse = false;
        GolfNetworkManager.Instance.DisconnectFromServer(false, string.Empty);
        GolfNetworkManager.Instance.TryToLoginToServer(true);
    }

    #endregion
}
