/*
 * Payload for a friend-online notification that holds the user id and whether it came from a
 * remote notification, both read-only after construction; priority defaults to 0 and timeout to
 * -1.
 */
using UnityEngine;

namespace GolfNotification
{
public class FriendOnlineNotifData : NotificationData 
{
	public string UserId { get; private set;}
	public bool IsComingFromRemoteNotification { get; private set; }

	public FriendOnlineNotifData (string userId, bool isComingFromRemoteNotification, int priority = 0, float timeout = -1)
	{
		Type = NotificationType.FriendOnline;
		UserId = userId;
		IsComingFromRemoteNotification = isComingFromRemoteNotification;
		Priority = priority;
		Timeout = timeout;
	}
}
}
