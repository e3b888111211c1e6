/*
 * Abstract base for shown notifications. OnShow stores the payload and invalidates
 * FriendsRemoteNotifications data, OnHide hands that same payload to the NotificationsManager
 * singleton, and OnChangeTimeOut edits its timeout.
 */
using UnityEngine;

namespace GolfNotification
{
	public abstract class Notification : MonoBehaviour
	{
		protected NotificationData notificationData;

		public virtual void OnShow (NotificationData notificationData)
		{
			this.notificationData = notificationData;
			FriendsRemoteNotifications.InvalidateData ();
		}

		public virtual void OnHide ()
		{
			NotificationsManager.Instance.OnNotificationEnd (notificationData);
		}

		/// <summary>
		/// Throws a NullReferenceException if OnShow has not stored a payload yet.
		/// </summary>
		public virtual void OnChangeTimeOut (float newTimeout)
		{
			notificationData.Timeout = newTimeout;
		}
	}
}
