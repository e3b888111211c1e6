/*
 * Asks the server for a video ad token for the given sid and shows a rewarded video with that
 * token when the response arrives. Send and the Receive handler registered in the constructor form
 * the request and response pair.
 */
using System;
using UnityEngine;

public class OnVideoAdsToken : BaseCallbackHandler
{
    public OnVideoAdsToken()
    {
        RegisterEvent(
            golf.req.type_enum.video_ads_token_response_data,
            new NetworkEventHandler.EventHandler(
                Receive
            )
        );
    }

    #region Send
    public static void Send(string sid)
    {
        golf.req message = new golf.req();
        message.type = golf.req.type_enum.video_ads_token_request_data;
        golf.video_ads_token_request new_data = new golf.video_ads_token_request();
        new_data.sid = sid;
        message.video_ads_token_request_data = new_data;

        GolfNetworkManager.Instance.SendRequest(
            NetworkManager.ConnectionType.Tcp,
            message);
    }

    #endregion

    #region Receive

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        golf.video_ads_token_response data =
            e.response.video_ads_token_response_data;

        string tokenAds = data.token;
        // The video is shown only when the ads singleton exists and the token is non-empty;
        // otherwise the response is dropped.
        if (GolfVideoAds.Instance != null && !string.IsNullOrEmpty(tokenAds))
        {
            GolfVideoAds.Instance.ShowRewardedVideo(tokenAds);
        }
    }

    #endregion
}
