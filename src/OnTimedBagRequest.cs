/*
 * Handles timed bags held in numbered slots. Three static senders each wrap a slot index in their
 * own request type inside a golf.req and send it over TCP. The constructor registers three
 * handlers that pass the matching responses to BoxesManager. Starting a timer, opening a bag and
 * opening a bag for a product each form a request and response pair. Nothing here links a response
 * to the request that caused it, so that matching rests with BoxesManager.
 */
using System;

public class OnTimedBagRequest : BaseCallbackHandler
{
	public OnTimedBagRequest()
	{
		// The three registrations pair each response type with the handler of the same action
		// further down.
		RegisterEvent(
			golf.req.type_enum.start_timed_bag_for_slot_response,
			new NetworkEventHandler.EventHandler(
                ReceiveStartTimed
                )
			);
		
		RegisterEvent (
			golf.req.type_enum.open_timed_bag_for_slot_response,
			new NetworkEventHandler.EventHandler(
				ReceiveOpenTimed
			)
		);
		
		RegisterEvent (
			golf.req.type_enum.open_timed_bag_for_product_response,
			new NetworkEventHandler.EventHandler(
				ReceiveOpenTimedForCash
			)
		);
	}
	
	public static void SendStartTimer(
		int SlotIndex)
	{
		golf.start_timed_bag_for_slot_request data =
			new golf.start_timed_bag_for_slot_request();
		
		// The slot index is copied as given, and no range check is made here.
		data.slot = SlotIndex;
		
		golf.req requestMessage = new golf.req();
		requestMessage.type = golf.req.type_enum.start_timed_bag_for_slot_request;
		requestMessage.start_timed_bag_for_slot_request_field = data;
		
		GolfNetworkManager.Instance.SendRequest(
			NetworkManager.ConnectionType.Tcp,
			requestMessage);
	}
	
	public static void SendOpenBag(
		int SlotIndex)
	{
		golf.open_timed_bag_for_slot_request data =
			new golf.open_timed_bag_for_slot_request();
		
		data.slot = SlotIndex;
		
		golf.req requestMessage = new golf.req();
		requestMessage.type = golf.req.type_enum.open_timed_bag_for_slot_request;
		requestMessage.open_timed_bag_for_slot_request_field = data;
		
		GolfNetworkManager.Instance.SendRequest(
			NetworkManager.ConnectionType.Tcp,
			requestMessage);
	}
	
	/// <summary>
	/// Uses the product variant of the open request, whose response ReceiveOpenTimedForCash passes
	/// on as a waiting-box response.
	/// </summary>
	public static void SendOpenBagForCash(
		int SlotIndex)
	{
		golf.open_timed_bag_for_product_request data =
			new golf.open_timed_bag_for_product_request();
		
		data.slot = SlotIndex;
		
		golf.req requestMessage = new golf.req();
		requestMessage.type = golf.req.type_enum.open_timed_bag_for_product_request;
		requestMessage.open_timed_bag_for_product_request_field = data;
		
		GolfNetworkManager.Instance.SendRequest(
			NetworkManager.ConnectionType.Tcp,
			requestMessage);
	}
	#region Receive
	
	private void ReceiveStartTimed(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		golf.start_timed_bag_for_slot_response data =
			e.response.start_timed_bag_for_slot_response_field;
		
		// The response field is read without a null check and handed on whole, leaving its
		// handling to BoxesManager.
		Manager<BoxesManager>.Get().ReceivedStartTimedBoxResponse(data);
	}
	
	private void ReceiveOpenTimed(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		golf.open_timed_bag_for_slot_response data =
			e.response.open_timed_bag_for_slot_response_field;
		
		Manager<BoxesManager>.Get().ReceivedOpenTimedBoxResponse(data);
	}
	
	private void ReceiveOpenTimedForCash(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		golf.open_timed_bag_for_product_response data =
			e.response.open_timed_bag_for_product_response_field;
		
		Manager<BoxesManager>.Get().ReceivedOpenWaitingTimedBoxResponse(data);
	}
	
	#endregion
}
