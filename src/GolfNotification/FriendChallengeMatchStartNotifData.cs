/*
 * Payload for a challenge-match-start notification with room and sender ids that are fixed after
 * construction; the constructor sets the type, and priority defaults to 0 and timeout to -1.
 */
using UnityEngine;

namespace GolfNotification
{
public class FriendChallengeMatchStartNotifData : NotificationData 
{
    public string RoomId { get; private set;}
    public string SenderId { get;private set; }

    public FriendChallengeMatchStartNotifData (string roomId, string senderId, int priority = 0, float timeout = -1)
	{
		Type = NotificationType.ChallengeMatchStart;
        RoomId = roomId;
        SenderId = senderId;
		Priority = priority;
		Timeout = timeout;
	}
}
}
