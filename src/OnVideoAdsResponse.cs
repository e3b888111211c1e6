/*
 * Handles two video-ad server replies and sends the request that resets the progressive reward.
 * The constructor registers Receive for the reset reply and VideoAdsResponse for the ad-watch
 * result. Send flags the progressive config as resetting. Receive loads fresh reward data on a
 * successful progressive reply and refreshes whichever popup is open. VideoAdsResponse stores the
 * server's cooldown and reward data, keeping the old data as previous. It then hands the reward to
 * the open shop or free-coins popup, or credits the currency directly.
 */
using System;
using UnityEngine;
using TorroLor.MUGOlf;

public class OnVideoAdsResponse : BaseCallbackHandler
{
	public OnVideoAdsResponse()
	{
		RegisterEvent(
			golf.req.type_enum.video_ads_reset_progressive_response_data,
			new NetworkEventHandler.EventHandler(
				Receive
			)
		);
		
		RegisterEvent(
			golf.req.type_enum.video_ads_response_data,
			new NetworkEventHandler.EventHandler(
				VideoAdsResponse
			)
		);
	}


	private void VideoAdsResponse(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e){
		// This flag is set before the result is checked, so it is raised even when a failure makes
		// the method return early.
		GolfVideoAds.Instance.serverCallbackReceived = true;
		UIManager.Instance.Hide<UIWaitingPopup> ();
		golf.video_ads_response serverResult = e.response.video_ads_response_data;
		// On failure no reward data changes. The open popups are told, and the method returns
		// before the analytics calls.
		if (serverResult.result != golf.video_ads_response.video_result_id.video_success) {
			if (UIManager.Instance.Get<UIFreeCoinsPopup> ().isActiveAndEnabled) {
				UIManager.Instance.Get<UIFreeCoinsPopup> ().ProgressiveRewardFail ();
			}
			if (UIManager.Instance.Get<UIShopPopup> ().isActiveAndEnabled) {
				GolfDailyDealsManager.GetInstance.UpdateFreeRewardItem(true);
			}
			return;
		}
		//Update Data
		int cooldownFromServer = serverResult.video_ads_data.video_progressive_reward_data.cooldown;
		GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.ResetCooldownFromServer(cooldownFromServer);
		// PrevData has to be copied before Data is overwritten, or the earlier reward state is
		// lost.
		GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.PrevData = GolfVideoAds.Instance.GetVideoAdsConfig ().progressivePrizeConfig.Data;
		GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.Data = serverResult.video_ads_data.video_progressive_reward_data;
		//We add the reward to the player, the server always gives positives quantities
		if (UIManager.Instance.Get<UIShopPopup> ().isActiveAndEnabled) {
			GolfDailyDealsManager.GetInstance.UpdateFreeRewardItem(true);
		} else if (UIManager.Instance.Get<UIFreeCoinsPopup> ().isActiveAndEnabled) {
			UIManager.Instance.Get<UIFreeCoinsPopup> ().ProgressiveRewardSuccess ();
		} else {
			// prize_index is read as one-based, so a value of 3 reads prize_list[2]. An index of
			// 0, or one past the list end, credits nothing. Items that are neither hard nor soft
			// currency are also skipped.
			int index = GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_index-1;
			if(index >= 0 && index < GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_list.Count ){
				if (ProductIdsMapper.ProductIsHardCurrency (GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_list [index].items_id)) {
					PlayerData.Instance.CurrenciesData.AddHardCurrency (GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_list [index].quantity);
				} else if (ProductIdsMapper.ProductIsSoftCurrency (GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_list [index].items_id)) {
					PlayerData.Instance.CurrenciesData.AddSoftCurrency (GolfVideoAds.Instance.ProgressiveVideoAdsPrevious.prize_list [index].quantity);
				}
			}
		}
		// The analytics and Adjust hooks are null-checked because either singleton may be absent.
		if (GolfAnalytics.Instance != null) {
			GolfAnalytics.Instance.OnVideoAdsWatched (serverResult.placement.ToString(), "success");
		}
		if (GolfAdjust.Instance != null) {
			GolfAdjust.Instance.OnVideoAdsWatched ();
		}
	}

		
	#region Send
	public static void Send(string placement)
	{
		golf.video_ads_reset_progressive_request new_data = new golf.video_ads_reset_progressive_request ();
		// Only the exact string "progressiveReward" sets a placement. Any other string leaves the
		// request's placement field at its default.
		if (placement.Equals ("progressiveReward")) {
			new_data.placement = golf.video_ads_reset_progressive_request.placement_id.placement_progressiveReward;
		} 
		golf.req message = new golf.req ();
		message.type = golf.req.type_enum.video_ads_reset_progressive_request;
		message.video_ads_reset_progressive_request_data = new_data;
		GolfNetworkManager.Instance.SendRequest (
			NetworkManager.ConnectionType.Tcp,
			message);
		// The resetting flag is raised after the request has been handed to the network manager.
		GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.IsResetting = true;
	}  
	#endregion

	#region Receive
	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		//Update Data
		golf.video_ads_reset_progressive_response serverResult =
			e.response.video_ads_reset_progressive_response_data;

		// Replies for other placements, and failed results, fall through with no effect.
		if (serverResult.placement == golf.video_ads_reset_progressive_response.placement_id.placement_progressiveReward) {
			if (serverResult.result == golf.video_ads_reset_progressive_response.video_result_id.video_success) {
				GolfVideoAds.Instance.GetVideoAdsConfig ().progressivePrizeConfig.OnDataFromSessionStateReceived ( serverResult.video_ads_data.video_progressive_reward_data );
				// The free-coins popup takes priority over the shop. Here the shop's free item is
				// updated with false, while the ad-watch path passes true.
				if( UIManager.Instance.Get<UIFreeCoinsPopup> ().isActiveAndEnabled ){
					UIManager.Instance.Get<UIFreeCoinsPopup> ().RefreshProgressiveRewards();
				} else 
				if (UIManager.Instance.Get<UIShopPopup> ().isActiveAndEnabled) {
					GolfDailyDealsManager.GetInstance.UpdateFreeRewardItem(false);
				}
				if (GolfAnalytics.Instance != null) {
					GolfAnalytics.Instance.OnVideoAdsProgressiveAction();
				}
				return;
			}
		}
	}
    #endregion
}
