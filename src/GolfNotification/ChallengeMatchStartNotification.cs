namespace GolfNotification
{
	// The room's host starts the match: join it or stay out.
	public class ChallengeMatchStartNotification : TimedNotification
	{
		protected override string BuildMessage ()
		{
			return Localized ("friends_challenge_match_start", UIPlayerInfoItem.FindPlayerName (((FriendChallengeMatchStartNotifData)notificationData).SenderId));
		}

		public void Signal_OnAcceptRelease ()
		{
			Close ();
			OnRoomStartMatchResponse.Send (true);
		}

		public void Signal_OnDeclineRelease ()
		{
			Close ();
			OnRoomStartMatchResponse.Send (false);
		}
	}
}
