/*
 * Callbacks from a video provider: caching finished, with whether a video is available; playback
 * started and stopped; and the final VideoPlayResult.
 */
using Mit_VideoAds.Utils;

namespace Mit_VideoAds.VideoAdsDelegates
{
    public interface VideoAdsFlowDelegate
    {
        void OnVideoCacheFinished(bool videoIsAvailable);
        void OnVideoStarted();
        void OnVideoStopped();
        void OnVideoResult(VideoPlayResult result);

    }
}
