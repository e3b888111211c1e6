/*
 * Wraps the Unity Ads service: it initializes with a game id and a test-mode flag, checks for and
 * plays videos with or without a placement, and takes start and stop actions and a result
 * callback.
 */
using System;
using Mit_VideoAds.Utils;

namespace Mit_UnityAds.Implementations
{
    public interface UnityAdsImplementation
    {
        // Service level implementations
        void Initialize(string gameId, bool testModeEnabled);

        bool IsVideoAvailable();
        bool IsVideoAvailable(string placement);
        void PlayVideo(string gamerSid);
        void PlayVideo(string placement, string gamerSid);
        void SetVideoPlayActions(Action startAction, Action stopAction);
        void SetVideoPlayCallback(Action<VideoPlayResult> callback);
        /// <summary>
        /// Passes the player's consent to targeted ads.
        /// </summary>
        void SetTargetedAdsConsentState (bool adConsentIsGiven);
    }

}
