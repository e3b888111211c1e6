using System;
using UnityEngine;

namespace Dalvitix_GooglePlayServices
{
    // Google Play Games services. This machine has no Google Play services: sign-in fails and every
    // call answers at once as the services do when the player is signed out.
    public class GooglePlayServicesManager
    {
        private static readonly GooglePlayServicesManager instance = new GooglePlayServicesManager();

        public static GooglePlayServicesManager Instance { get { return instance; } }

        public bool IsLoggedIn { get; private set; }

        public void Init()
        {
            Debug.Log("[GooglePlay] services not available on this device");
        }

        public void LogIn(Action<bool> callback)
        {
            IsLoggedIn = false;
            Answer(callback, false);
        }

        public void ShowAchievementsUI(Action onDismissed)
        {
            if (onDismissed != null)
            {
                onDismissed();
            }
        }

        public void ShowLeaderboardsUI(Action onDismissed)
        {
            ShowAchievementsUI(onDismissed);
        }

        public void RevealAchievement(string achievementId, Action<bool> callback)
        {
            Answer(callback, IsLoggedIn);
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            Answer(callback, IsLoggedIn);
        }

        public void ProgressAchievement(string achievementId, int steps, Action<bool> callback)
        {
            Answer(callback, IsLoggedIn);
        }

        public void ReportScore(string leaderboardId, long score, Action<bool> callback)
        {
            Answer(callback, IsLoggedIn);
        }

        private static void Answer(Action<bool> callback, bool result)
        {
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
