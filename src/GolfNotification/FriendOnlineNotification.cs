namespace GolfNotification
{
	public class FriendOnlineNotification : TimedNotification
	{
		private string UserId { get { return ((FriendOnlineNotifData)notificationData).UserId; } }

		protected override string BuildMessage ()
		{
			return Localized ("friends_notification_online", UIPlayerInfoItem.FindPlayerName (UserId));
		}

		public void Signal_OnChallengeRelease ()
		{
			string userId = UserId;
			Close ();
			if (FriendsManager.Instance.Challenges.CanInteractWithFriend (userId)) {
				FriendsManager.Instance.Challenges.Challenge (userId);
				UIManager.Instance.Show<UIRoomPage> ();
			}
		}
	}
}
