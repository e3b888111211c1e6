/*
 * Payload for a challenge-sent notification that carries a user id; priority defaults to 0 and
 * timeout to -1.
 */
using UnityEngine;

namespace GolfNotification
{
public class ChallengeSentNotifData : NotificationData 
{
	public string UserId;

	public ChallengeSentNotifData (string userId, int priority = 0, float timeout = -1)
		{
			Type = NotificationType.ChallangeSent;
			UserId = userId;
			Priority = priority;
			Timeout = timeout;
		}
}
}
