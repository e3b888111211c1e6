/*
 * Shared base for notification payloads: a type tag, an integer priority and a float timeout.
 */
using System;
using UnityEngine;

namespace GolfNotification
{
public abstract class NotificationData 
{
    public NotificationType Type;
    public int Priority;
    public float Timeout;
}
}
