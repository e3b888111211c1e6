/*
 * Upgrades a guest account with a Facebook token. Send stores the caller's callback in a static
 * field and sends the request over TCP. The registered handler then reports whether the server
 * returned SUCCESS and clears the callback.
 */
using System;

public class OnUpgradeGuest : BaseCallbackHandler
{
	public OnUpgradeGuest()
	{
		RegisterEvent(
			golf.req.type_enum.upgrade_guest_data_response,
			new NetworkEventHandler.EventHandler(
				Receive
			)
		);
	}

	/// <summary>
	/// Holds a single pending callback. A second Send before the response arrives replaces the
	/// first, so only the latest caller is told.
	/// </summary>
	private static Action<bool> receiveCallback = null;
	#region Receive

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		golf.upgrade_guest_result result =
			e.response.upgrade_guest_response_data;

        bool success = result.result == golf.upgrade_guest_result.result_enum.SUCCESS;
        
        if ( receiveCallback != null )
            receiveCallback(success);

        // Cleared after each response, so a later response with no new Send calls nothing.
        receiveCallback = null;
	}
    #endregion

    #region Send
    public static void Send(string facebookAccessToken, Action<bool> callback)
	{
        receiveCallback = callback;

		golf.upgrade_guest data =
			new golf.upgrade_guest();
		
		data.facebook_token = facebookAccessToken;

		golf.req message = new golf.req();
		message.type = golf.req.type_enum.upgrade_guest_data_request;
		message.upgrade_guest_request_data = data;
		GolfNetworkManager.Instance.SendRequest(
			NetworkManager.ConnectionType.Tcp,
			message);
	}
    #endregion
}
