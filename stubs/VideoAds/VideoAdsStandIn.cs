// Stands in for the rewarded-video ad network's SDK. No ad network is reached: a video is always
// available, and playing one reports it started, stopped and watched to its end
// (FinishedSuccessfully), or skipped when Skip is set (GOLF_AD_SKIP=1, or a test).
using System;
using Mit_ServicesUtils;
using Mit_VideoAds.Implementations;
using Mit_VideoAds.Utils;
using Mit_VideoAds.VideoAdsDelegates;

public class VideoAdsStandInImplementation : VideoAdsImplementation
{
    public static bool Skip = Environment.GetEnvironmentVariable("GOLF_AD_SKIP") == "1";
    public static int VideosPlayed;

    private VideoAdsFlowDelegate flow;
    private bool targetedAdsConsent;

    public void PreInit()
    {
    }

    public void Initialize()
    {
        if (flow != null)
        {
            flow.OnVideoCacheFinished(true);
        }
    }

    public void SetVideoFlowDelegate(VideoAdsFlowDelegate flowDelegate)
    {
        flow = flowDelegate;
    }

    public bool IsVideoAvailable(string placement)
    {
        return true;
    }

    public void CacheVideo(GenericParameters extraParams)
    {
        flow.OnVideoCacheFinished(true);
    }

    public void PlayVideo()
    {
        PlayVideo(new GenericParameters());
    }

    public void PlayVideo(GenericParameters extraParams)
    {
        VideosPlayed++;
        flow.OnVideoStarted();
        flow.OnVideoStopped();
        flow.OnVideoResult(Skip ? VideoPlayResult.Skipped : VideoPlayResult.FinishedSuccessfully);
    }

    public void SetTargetedAdsConsentState(bool adConsentIsGiven)
    {
        targetedAdsConsent = adConsentIsGiven;
    }
}
