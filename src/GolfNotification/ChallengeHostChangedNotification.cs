namespace GolfNotification
{
	public class ChallengeHostChangedNotification : TimedNotification
	{
		protected override string BuildMessage ()
		{
			return Localized ("friends_challenge_host_changed", UIPlayerInfoItem.FindPlayerName (FriendsManager.Instance.Challenges.RoomHostId));
		}
	}
}
