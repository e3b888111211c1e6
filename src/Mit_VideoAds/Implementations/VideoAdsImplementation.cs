/*
 * Contract for a video ad provider: PreInit and Initialize set it up, a VideoAdsFlowDelegate
 * receives cache, start, stop and result events, and callers check for, cache and play videos.
 */
using Mit_VideoAds.VideoAdsDelegates;
using Mit_ServicesUtils;

namespace Mit_VideoAds.Implementations
{
    public interface VideoAdsImplementation
    {
        // Service level implementations
        void PreInit();
        void Initialize();

        void SetVideoFlowDelegate(VideoAdsFlowDelegate flowDelegate);

        // Public service API
        bool IsVideoAvailable(string placement);
        void CacheVideo(GenericParameters extraParams);
        void PlayVideo();
        void PlayVideo(GenericParameters extraParams);
        void SetTargetedAdsConsentState (bool adConsentIsGiven);
    }

}
