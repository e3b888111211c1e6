/*
 * Implements GameSocialPlatformImplementation as a MonoBehaviour that never contacts any service.
 * It always reports being logged in, and every method that takes a callback invokes it
 * synchronously if it is non-null: result callbacks receive true, and dismissal callbacks run at
 * once.
 */
using System;
using UnityEngine;

namespace LorreLio.Implementations
{
	public class FakeGameSocialPlatformImplementation : MonoBehaviour, GameSocialPlatformImplementation
	{
		/// <summary>
		/// Constant true, so callers that check login before achievement or leaderboard calls never
		/// take the logged-out path.
		/// </summary>
		public bool IsLoggedIn { get { return true; } }

		public void Init() { }
		/// <summary>
		/// The callback runs before LogIn returns, so callers must not depend on code after the
		/// call running first.
		/// </summary>
		public void LogIn(Action<bool> callback) { if (callback != null) callback.Invoke(true); }
		public void OnApplicationResumed() { }
		public void ShowAchievementsUI(Action onDismissedCallback) { if (onDismissedCallback != null) onDismissedCallback.Invoke(); }
		public void RevealAchievement(string achievementId, Action<bool> callback) { if (callback != null) callback.Invoke(true); }
		public void UnlockAchievement(string achievementId, Action<bool> callback) { if (callback != null) callback.Invoke(true); }
		public void ProgressAchievement(string achievementId, float value, Action<bool> callback) { if (callback != null) callback.Invoke(true); }
		public void ShowLeaderboardsUI(Action onDismissedCallback) { if (onDismissedCallback != null) onDismissedCallback.Invoke(); }
		public void ReportScore(string leaderboardId, long score, Action<bool> callback) { if (callback != null) callback.Invoke(true); }
	}
}
