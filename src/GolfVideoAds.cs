using golf;
using Mit_ServicesUtils;
using Mit_VideoAds.Implementations;
using Mit_VideoAds.Utils;
using Mit_VideoAds.VideoAdsDelegates;
using TorroLor.MUGOlf;
using UnityEngine;

/// <summary>
/// The game's rewarded videos: the video-ads configuration from the session, the progressive
/// reward's state and cooldown, and the flow token request -> video -> video end sent to the server,
/// which answers with the reward.
/// </summary>
public class GolfVideoAds : MonoBehaviour, VideoAdsFlowDelegate
{
    public static GolfVideoAds Instance;

    public bool serverCallbackReceived;

    private readonly VideoAdsConfiguration config = new VideoAdsConfiguration();
    private VideoAdsImplementation ads;
    private string currentToken;
    private bool isPlaying;
    private bool videoAvailable;

    public bool InterstitialWasShownAfterLastMatch { get; private set; }

    void Awake()
    {
        Instance = this;
        ads = new VideoAdsStandInImplementation();
        ads.SetVideoFlowDelegate(this);
        ads.PreInit();
        ads.Initialize();
    }

    public VideoAdsConfiguration GetVideoAdsConfig()
    {
        return config;
    }

    public void OnDataFromSessionStateReceived(video_ads data)
    {
        config.OnDataFromSessionStateReceived(data);
    }

    public video_progressive ProgressiveVideoAdsCurrent
    {
        get { return config.progressivePrizeConfig.Data; }
    }

    public video_progressive ProgressiveVideoAdsPrevious
    {
        get { return config.progressivePrizeConfig.PrevData; }
    }

    public bool ShouldShowVideoButtonForProgressiveRewards
    {
        get { return config.VideoAdsAreEnabled && config.progressivePrizeConfig.IsEnabled && videoAvailable && ads.IsVideoAvailable("progressiveReward"); }
    }

    // The prize the next progressive video gives, when a video can be watched for one now (else null).
    public item_won NextProgressivePrize
    {
        get
        {
            video_progressive data = ProgressiveVideoAdsCurrent;
            bool available = ShouldShowVideoButtonForProgressiveRewards && data != null
                && data.prize_index >= 1 && data.prize_index <= data.prize_list.Count && data.given_items.Count != data.prize_list.Count;
            return available ? data.prize_list[data.prize_index - 1] : null;
        }
    }

    // Seconds until the progressive rewards start again (-1: no cooldown running).
    public float ProgressiveVideoAdsCooldown
    {
        get { return config.progressivePrizeConfig.GetResetTime(); }
    }

    // Asks the server for a video token; the video plays when the token arrives (ShowRewardedVideo).
    public void RequestRewardedVideo()
    {
        if (isPlaying || !ShouldShowVideoButtonForProgressiveRewards)
        {
            return;
        }
        serverCallbackReceived = false;
        OnVideoAdsToken.Send(PlayerData.Instance.Id);
    }

    public void ShowRewardedVideo(string token)
    {
        currentToken = token;
        isPlaying = true;
        GenericParameters parameters = new GenericParameters();
        parameters["token"] = token;
        ads.PlayVideo(parameters);
    }

    #region Video flow
    public void OnVideoCacheFinished(bool videoIsAvailable)
    {
        videoAvailable = videoIsAvailable;
    }

    public void OnVideoStarted()
    {
        AudioListener.pause = true;
    }

    public void OnVideoStopped()
    {
        AudioListener.pause = false;
    }

    public void OnVideoResult(VideoPlayResult result)
    {
        isPlaying = false;
        if (result == VideoPlayResult.FinishedSuccessfully)
        {
            UIManager.Instance.Show<UIWaitingPopup>();
            OnVideoAdsFinished.Send(currentToken);
        }
        else
        {
            GolfAnalytics.Instance.OnVideoAdsWatched("progressiveReward", result.ToString());
            if (UIManager.Instance.Get<UIFreeCoinsPopup>().isActiveAndEnabled)
            {
                UIManager.Instance.Get<UIFreeCoinsPopup>().ProgressiveRewardFail();
            }
        }
        currentToken = null;
    }
    #endregion
}
