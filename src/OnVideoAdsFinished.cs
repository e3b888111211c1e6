/*
 * Tells the server over TCP that a video ad has ended by sending the given token in an end
 * request. No response is handled here.
 */
using UnityEngine;

public class OnVideoAdsFinished : BaseCallbackHandler
{
	public OnVideoAdsFinished()
	{
	}
		
	#region Send
	public static void Send(string token)
	{
		golf.req message = new golf.req ();
		message.type = golf.req.type_enum.video_ads_end_request;
		golf.video_ads_end_request new_data = new golf.video_ads_end_request ();
		new_data.token = token;
		message.video_ads_end_request_data = new_data;

		GolfNetworkManager.Instance.SendRequest (
			NetworkManager.ConnectionType.Tcp,
			message);
	}  
	#endregion

}
