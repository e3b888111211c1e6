namespace GolfNotification
{
	// A friend's invitation to their room: accept joins it, decline refuses it.
	public class FriendChallengeNotification : TimedNotification
	{
		private FriendsChallengesRequestData Request { get { return ((FriendChallengeNotifData)notificationData).Data; } }

		protected override string BuildMessage ()
		{
			return Localized ("friends_challenge_invite", UIPlayerInfoItem.FindPlayerName (Request.HostId));
		}

		public void Signal_OnAcceptRelease ()
		{
			Answer (true);
		}

		public void Signal_OnDeclineRelease ()
		{
			Answer (false);
		}

		private void Answer (bool accept)
		{
			var request = Request;
			Close ();
			var invite = new RoomInviteData (request.RoomId, request.HostId, request.SenderId);
			FriendsManager.Instance.Challenges.AnswerInvite (invite, accept, response => {
				if (response == OnRoomInviteResponse.Response.Success) {
					UIManager.Instance.Show<UIRoomPage> ();
				} else {
					UIManager.Instance.Get<UIFeedbackMessage> ().Setup ("friends_challenge_room_not_available", true);
					UIManager.Instance.Show<UIFeedbackMessage> ();
				}
			});
		}
	}
}
