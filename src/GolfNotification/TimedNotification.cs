using UnityEngine;
using UnityEngine.UI;

namespace GolfNotification
{
	// A toast: shows its text and hides when its time-out runs out (a negative time-out waits for the player).
	public abstract class TimedNotification : Notification
	{
		[SerializeField]
		protected Text tfMessage;

		private float shownTime;

		public override void OnShow (NotificationData notificationData)
		{
			base.OnShow (notificationData);
			shownTime = 0f;
			tfMessage.text = BuildMessage ();
		}

		protected abstract string BuildMessage ();

		protected static string Localized (string key, string name)
		{
			return LocalizationManager.Instance.GetLocaleString (key).Replace ("$n", name);
		}

		protected virtual void Update ()
		{
			if (notificationData == null || notificationData.Timeout < 0f) {
				return;
			}

			shownTime += Time.deltaTime;
			if (shownTime >= notificationData.Timeout) {
				Close ();
			}
		}

		protected void Close ()
		{
			if (notificationData == null) {
				return;
			}

			NotificationData closed = notificationData;
			gameObject.SetActive (false);
			OnHide ();
			if (notificationData == closed) {
				notificationData = null;
			}
		}
	}
}
