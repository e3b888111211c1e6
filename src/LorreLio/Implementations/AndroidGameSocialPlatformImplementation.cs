/*
 * Android implementation of the social platform interface that forwards login, achievement and
 * leaderboard calls unchanged to the GooglePlayServicesManager singleton, passing the callbacks
 * straight through. IsLoggedIn reads the manager's state on every access rather than storing it.
 * The only conversion is the achievement progress value, which is floored to an integer. Resuming
 * the application does nothing here.
 */
using System;
using UnityEngine;

namespace LorreLio.Implementations {
	public class AndroidGameSocialPlatformImplementation : MonoBehaviour, GameSocialPlatformImplementation {
	    
	    private const bool LOGS_ARE_ENABLED = false;

	    public bool IsLoggedIn { get { return Dalvitix_GooglePlayServices.GooglePlayServicesManager.Instance.IsLoggedIn; } }

	    public void Init() {
	        Dalvitix_GooglePlayServices.GooglePlayServicesManager.Instance.Init();
	    }

	    public void LogIn(Action<bool> callback) {
	        Dalvitix_GooglePlayServices.GooglePlayServicesManager.Instance.LogIn(callback);
	    }

	    public void OnApplicationResumed() {
	    }

	    public void ShowAchievementsUI(Action onDismissedCallback) {
	        Dalvitix_GooglePlayServices.GooglePlayServicesManager.Instance.ShowAchievementsUI(onDismissedCallback);
	    }

		public void RevealAchievement(string achievementId, Action<bool> callback) {
			Dalvitix_GooglePlayServices.GooglePlayServicesManager.Instance.RevealAchievement(achievementId, callback);
		}

	    public void UnlockAchievement(string achievementId, Action<bool> callback) {
	        Dalvitix_GooglePlayServices.GooglePlayServicesManager.Instance.UnlockAchievement(achievementId, callback);
	    }

	    public void ProgressAchievement(string achievementId, float value, Action<bool> callback) {
	        // Floors the float before passing it on, so 2.7 becomes 2 and -0.5 becomes -1.
	        Dalvitix_GooglePlayServices.GooglePlayServicesManager.Instance.ProgressAchievement(achievementId, Mathf.FloorToInt(value), callback);
	    }

	    public void ShowLeaderboardsUI(Action onDismissedCallback) {
	        Dalvitix_GooglePlayServices.GooglePlayServicesManager.Instance.ShowLeaderboardsUI (onDismissedCallback);
	    }

	    public void ReportScore(string leaderboardId, long score, Action<bool> callback) {
	        Dalvitix_GooglePlayServices.GooglePlayServicesManager.Instance.ReportScore(leaderboardId, score, callback);
	    }

	    /// <summary>
	    /// Calls to Log are compiled in only when UNITY_EDITOR or ZALLENO is defined, and even then
	    /// its body does nothing.
	    /// </summary>
	    [System.Diagnostics.Conditional("UNITY_EDITOR")]
	    [System.Diagnostics.Conditional("ZALLENO")]
	    private static void Log(string logStr) {}
	}
}
