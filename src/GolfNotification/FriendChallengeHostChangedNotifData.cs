/*
 * Payload for a host-changed notification that holds the previous host id, which only the
 * constructor can set; priority defaults to 0 and timeout to -1.
 */
using UnityEngine;

namespace GolfNotification
{
public class FriendChallengeHostChangedNotifData : NotificationData 
{
	public string PreviousHostId { get; private set;}

	public FriendChallengeHostChangedNotifData (string previousHostId, int priority = 0, float timeout = -1)
	{
		Type = NotificationType.ChallengeHostChanged;
		PreviousHostId = previousHostId;
		Priority = priority;
		Timeout = timeout;
	}
}
}
