/*
 * Defines a social-platform backend: Init and LogIn, resume handling, achievement and leaderboard
 * screens, achievement reveal, unlock and progress, and score posting. Results of login and of
 * achievement and score calls arrive through Action<bool> callbacks, not return values.
 */
using System;


namespace LorreLio.Implementations
{
	public interface GameSocialPlatformImplementation
	{
		bool IsLoggedIn { get; }
		void Init();
		void LogIn(Action<bool> callback);
		void OnApplicationResumed();
		void ShowAchievementsUI(Action onDismissedCallback);
		void RevealAchievement(string achievementId, Action<bool> callback);
		void UnlockAchievement(string achievementId, Action<bool> callback);
		void ProgressAchievement(string achievementId, float value, Action<bool> callback);
		void ShowLeaderboardsUI(Action onDismissedCallback);
		void ReportScore(string leaderboardId, long score, Action<bool> callback);
	}
}
