/*
 * Enumerates how a user responded to friend-status and room-invite notifications.
 */
namespace GolfAnalyticsUtils.EventsData
{
	public enum FriendStatusNotificationInteraction
	{
		Seen
		,Dismissed
		,Clicked
	}

	public enum RoomInviteNotificationInteraction
	{
		Accepted
		,Declined
		,Later
		,TimedOut
	}
}
