/*
 * Forwards in-app purchase validation requests to the server over TCP and passes each result back
 * to the validator component on the GolfInApps object.
 */
using Mit_InApps.Validation.Implementations;
using System;
using UnityEngine;

public class OnValidateTransaction : BaseCallbackHandler
{
	public OnValidateTransaction()
	{
		RegisterEvent(
			golf.req.type_enum.validate_transaction_response,
			new NetworkEventHandler.EventHandler(Receive)
		);
	}

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		golf.validate_transaction_result result = 
			e.response.validate_transaction_response_data;

		GolfServerInappValidator requester =
			GolfInApps.Instance.gameObject.GetComponent<GolfServerInappValidator>();

		// If that object has no GolfServerInappValidator component, the result is dropped.
		if (requester != null)
		{
			requester.OnGolfServerInappValidationResult(result);
		}
	}

	public static void Request(golf.validate_transaction validationMessage)
	{
		// A null message is ignored and nothing is sent.
		if (validationMessage == null)
			return;

		golf.req message = new golf.req();
		message.type = golf.req.type_enum.validate_transaction_request;
		message.validate_transaction_request_data = validationMessage;

		GolfNetworkManager.Instance.SendRequest(
			NetworkManager.ConnectionType.Tcp,
			message);
	}
}
