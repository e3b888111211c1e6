using LorreLio.Implementations;
using UnityEngine;

namespace LorreLio
{
    // The game's facade over the platform's achievements and leaderboards service.
    public class GolfSocialPlatformManager
    {
        private static GolfSocialPlatformManager instance;
        private readonly GameSocialPlatformImplementation implementation;

        private GolfSocialPlatformManager()
        {
            GameObject go = new GameObject("GameSocialPlatform");
            Object.DontDestroyOnLoad(go);
            implementation = go.AddComponent<AndroidGameSocialPlatformImplementation>();
            implementation.Init();
        }

        public static GolfSocialPlatformManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GolfSocialPlatformManager();
                }

                return instance;
            }
        }

        public void ShowAchievementsUI()
        {
            if (implementation.IsLoggedIn)
            {
                implementation.ShowAchievementsUI(null);
                return;
            }

            implementation.LogIn(loggedIn =>
            {
                if (loggedIn)
                {
                    implementation.ShowAchievementsUI(null);
                }
            });
        }

        public void UnlockAchievement(string achievementId)
        {
            if (implementation.IsLoggedIn)
            {
                implementation.UnlockAchievement(achievementId, null);
            }
        }
    }
}
