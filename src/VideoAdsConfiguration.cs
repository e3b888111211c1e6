/*
 * Holds the video-ads settings from session state and the two placement configurations built from
 * them. Each call to OnDataFromSessionStateReceived replaces both configurations with fresh
 * instances and recomputes the two flags. When data is present, it then passes each placement its
 * own section.
 */
using golf;

public class VideoAdsConfiguration
{
    bool videoAdsAreEnabled;
    bool justInterstitialsAreEnabled;
    public InterstitialPlacementConfiguration interstitialConfig;
    public ProgressivePlacementConfiguration progressivePrizeConfig;

    public VideoAdsConfiguration()
    {
        // Both configurations exist from construction, so callers can read them before any session
        // data arrives.
        interstitialConfig = new InterstitialPlacementConfiguration();
        progressivePrizeConfig = new ProgressivePlacementConfiguration();
    }

    public bool VideoAdsAreEnabled
    {
        get { return videoAdsAreEnabled; }
    }

    public bool JustInterstitialsAreEnabled
    {
        get { return justInterstitialsAreEnabled; }
    }

    public void OnDataFromSessionStateReceived(video_ads video_ads_data)
    {
        //reset configs
        interstitialConfig = new InterstitialPlacementConfiguration();
        progressivePrizeConfig = new ProgressivePlacementConfiguration();

        // The flags are computed before the null check, so null data clears both of them to false.
        videoAdsAreEnabled = AreVideoAdsEnabled(video_ads_data);
        justInterstitialsAreEnabled = AreJustInterstitialsEnabled(video_ads_data);

        if(video_ads_data == null)
        {
            return;
        }
        interstitialConfig.OnDataFromSessionStateReceived(video_ads_data.video_interstitial_data);
        // The progressive configuration treats a null section as disabled.
        progressivePrizeConfig.OnDataFromSessionStateReceived(video_ads_data.video_progressive_reward_data);
    }

    private bool AreVideoAdsEnabled(golf.video_ads video_ads_data)
    {
        if(video_ads_data == null)
        {
            return false;
        }

        bool progressiveDataWasReceived = video_ads_data.video_progressive_reward_data != null;
        bool interstitialDataWasReceived = video_ads_data.video_interstitial_data != null;
        bool thereIsAtLeastOneAdsConfiguration = progressiveDataWasReceived || interstitialDataWasReceived;

        return thereIsAtLeastOneAdsConfiguration;
    }

    private bool AreJustInterstitialsEnabled(golf.video_ads video_ads_data)
    {
        if(video_ads_data == null)
        {
            return false;
        }

        bool hasInterstitials = video_ads_data.video_interstitial_data != null;
        bool hasProgressiveReward = video_ads_data.video_progressive_reward_data != null;

        // When both sections are present this gives false, while VideoAdsAreEnabled gives true.
        return hasInterstitials && hasProgressiveReward == false;
    }
}
