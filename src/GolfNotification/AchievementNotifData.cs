/*
 * A notification payload subclass that adds no fields beyond the shared type, priority and
 * timeout.
 */
using UnityEngine;

namespace GolfNotification
{
public class AchievementNotifData : NotificationData 
{

}

}
