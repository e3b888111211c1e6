/*
 * Immutable value holding one notification's text tag, delay and NotificationType, all set once in
 * the constructor and exposed read-only.
 */
using System;

namespace CyveNix.FoundationData
{
	/// <summary>
	/// Holds the properties for a notification tag defined in the xml configuration.
	/// </summary>
	public class PromoNotification
	{
		/// <summary>
		/// GetNotifications in the container selects notifications by one of these values.
		/// </summary>
		public enum NotificationType 
		{
			CloseToBegin,
			Active,
			CloseToEnd
		};
		
		private string textTag;
		private int secondsDelay;
		private NotificationType type;
		
		public PromoNotification(string textTag, int secondsDelay, NotificationType type)
		{
			this.textTag = textTag;
			this.secondsDelay = secondsDelay;
			this.type = type;
		}
		
		public string TextTag
		{
			get
			{
				return textTag;
			}
		}
		
		public int SecondsDelay
		{
			get
			{
				return secondsDelay;
			}
		}
		
		public NotificationType Type
		{
			get
			{
				return type;
			}
		}
	}
}
