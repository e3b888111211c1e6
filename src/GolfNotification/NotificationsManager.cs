/*
 * Shows at most one on-screen notification at a time, keeping the rest in a queue ordered by
 * priority. Awake maps each NotificationType to one Notification view and hides every view.
 * Callers add entries with EnqueueNotification, and each view reports back through
 * OnNotificationEnd, which picks the next entry. Priority 5 or higher hides a current notification
 * below 5 so the new one can be shown. Shop and lucky-shot particles are stopped while a
 * notification is visible and shop particles are replayed when it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TorroLor.MUGOlf;

namespace GolfNotification
{
	public class NotificationsManager : UISharedObject
	{
		/// <summary>
		/// Set in Awake, so it is null until this component has awoken.
		/// </summary>
		public static NotificationsManager Instance;

		[SerializeField]
		public List<GameObjectData> NotificationGameObjectsList;
		/// <summary>
		/// Kept in ascending priority order, so the last element is the next one shown.
		/// </summary>
		public List<NotificationData> PendingNotifications;
		/// <summary>
		/// Null when nothing is showing, which lets EnqueueNotification and OnNotificationEnd start
		/// the next entry.
		/// </summary>
		public NotificationData CurrentNotification;
		Dictionary<NotificationType, Notification> notificationGameObjectsByType;

		protected override void Awake ()
		{
			base.Awake ();

			Instance = this;
			PendingNotifications = new List<NotificationData> ();

			notificationGameObjectsByType = new Dictionary<NotificationType, Notification> ();
			for (int i = 0, l = NotificationGameObjectsList.Count; i < l; i++) {
				var type = NotificationGameObjectsList [i].type;
				var gameObject = NotificationGameObjectsList [i].notificationGameObject;
				gameObject.gameObject.SetActive (false);
				// If a type appears twice in the inspector list, the first view wins and later
				// ones stay hidden and unused.
				if (!notificationGameObjectsByType.ContainsKey (type)) {
					notificationGameObjectsByType.Add (type, gameObject);
				}
			}
		}

		public void EnqueueNotification (NotificationData data)
		{
			AddNotificationToQueue (data);

			// A new entry at priority 5 or higher hides a current one below 5. The new entry is
			// shown only when CurrentNotification becomes null again.
			if (data.Priority >= 5 && CurrentNotification != null && CurrentNotification.Priority < 5) { // only if exist another notification with less or equal priority show immediately this higher priority
				notificationGameObjectsByType [CurrentNotification.Type].OnHide ();
			}

			if (CurrentNotification == null)
				ShowNextNotification ();
		}

		public void RemoveNotification (NotificationData data)
		{
			// Clearing the current entry hides its view, but this method does not call
			// ShowNextNotification itself.
			if (CurrentNotification == data) {
				var currentType = CurrentNotification.Type;
				CurrentNotification = null;
				notificationGameObjectsByType [currentType].gameObject.SetActive (false);
				notificationGameObjectsByType [currentType].OnHide ();
			} else {
				PendingNotifications.Remove (data);
			}
		}

		public void RemoveNotificationsOfType (NotificationType type)
		{
			if (CurrentNotification != null && CurrentNotification.Type == type) {
				// The current entry is not cleared here: a zero timeout is passed to its view, and
				// it is expected to end through its own path.
				notificationGameObjectsByType [CurrentNotification.Type].OnChangeTimeOut (0);
			}

			// Iterates backwards so RemoveAt does not shift entries that have not been checked
			// yet.
			for (int i = PendingNotifications.Count - 1; i >= 0; i--) {
				if (PendingNotifications [i].Type == type) {
					PendingNotifications.RemoveAt (i);
				}
			}
		}

		public bool IsShowingNotificationOfType (NotificationType type)
		{
			return CurrentNotification != null && CurrentNotification.Type == type;
		}

		public void OnNotificationEnd (NotificationData data)
		{
			if (CurrentNotification != null && notificationGameObjectsByType.ContainsKey (CurrentNotification.Type)) {
				notificationGameObjectsByType [CurrentNotification.Type].gameObject.SetActive (false);
			}

			// Replays shop particles that ShowNextNotification stopped when the notification
			// appeared.
			if (UIManager.Instance.IsActiveInScene<UIShopPopup> () || UIManager.Instance.IsActiveInScene<UIShopPage> ())
				Manager<UIParticlesManager>.Instance.PlayAllParticles (ParticleType.Shop);

			// An end reported by any entry other than the current one hides the view but does not
			// advance the queue.
			if (CurrentNotification == null || CurrentNotification == data) {
				CurrentNotification = null;
				ShowNextNotification ();
			}
		}

		void ShowNextNotification ()
		{
			if (PendingNotifications.Count > 0) {
				CurrentNotification = PendingNotifications [PendingNotifications.Count - 1];
				PendingNotifications.Remove (CurrentNotification);

				// Activates only the view for the current type and deactivates all others, so only
				// one view is visible.
				foreach (var element in notificationGameObjectsByType) {
					NotificationType type = element.Key;
					Notification notification = element.Value;

					if (type == CurrentNotification.Type) {
						notification.gameObject.SetActive (true);
						if (UIManager.Instance.IsActiveInScene<UIShopPopup> () || UIManager.Instance.IsActiveInScene<UIShopPage> ())
							Manager<UIParticlesManager>.Instance.StopAllParticles (ParticleType.Shop, true);
						if (UIManager.Instance.IsActiveInScene<UILuckyShotInGamePage>())
							Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.LuckyShot, true);
						notification.OnShow (CurrentNotification);
					} else {
						notification.gameObject.SetActive (false);
					}
				}
			}
		}

		void AddNotificationToQueue (NotificationData data)
		{
			if (PendingNotifications.Count == 0) {
				PendingNotifications.Add (data);
			} else {
				int position = PendingNotifications.Count;
				for (int i = 0; i < PendingNotifications.Count; i++) {
					// Inserts before the first entry whose priority is equal or higher. For
					// example, with [A(3)], adding B(3) gives [B, A], so A is shown first and
					// equal priorities come out oldest first.
					if (data.Priority <= PendingNotifications [i].Priority) {
						position = i;
						break;
					}
				}
				PendingNotifications.Insert (position, data);
			}
		}

		/// <summary>
		/// Inspector pairing of a type with its view; Awake reads it into the lookup dictionary.
		/// </summary>
		[Serializable]
		public class GameObjectData
		{
			public NotificationType type;
			public Notification notificationGameObject;
		}
	}
}
