/*
 * Payload that wraps friend challenge request data and a postponed flag, both fixed once
 * constructed; the type is set to FriendChallange, priority defaults to 0 and timeout to -1.
 */
using UnityEngine;

namespace GolfNotification
{
public class FriendChallengeNotifData : NotificationData 
{
	public FriendsChallengesRequestData Data { get; private set;}
	public bool WasPostponed { get; private set;}

	public FriendChallengeNotifData (FriendsChallengesRequestData data, bool wasPostponed, int priority = 0, float timeout = -1)
	{
		Type = NotificationType.FriendChallange;
		Data = data;
		WasPostponed = wasPostponed;
		Priority = priority;
		Timeout = timeout;
	}
}
}
