/*
 * Lists notification kinds; Achievement is pinned to 0 and the rest follow 1 through 5.
 */
namespace GolfNotification
{
	public enum NotificationType
	{
		Achievement = 0,
		FriendChallange,
		FriendOnline,
		ChallangeSent,
		ChallengeMatchStart,
		ChallengeHostChanged
	}
}
