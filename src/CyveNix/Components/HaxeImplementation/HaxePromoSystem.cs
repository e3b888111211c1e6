using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using UnityEngine;
using CyveNix.FoundationData;
using Dalvitix_ServicesUtils;

namespace CyveNix.Components.HaxeImplementation
{
	/// <summary>
	/// The promo system over one configuration file:
	/// &lt;promotions&gt;&lt;offer id start kill startTime endTime duration repeat popup customGfx dismissEvent bundle&gt;
	/// with &lt;badge priority cooldown timer/&gt;, &lt;action type parameter success failure/&gt;, &lt;kill products all/&gt;,
	/// &lt;replace product with/&gt; and &lt;notification type text seconds/&gt; children.
	/// A promo starts on one of its start events (or "&lt;id&gt;_START_EVENT", or by itself inside its time window
	/// when it has no start event), lives for its duration and at most until its end time, and ends earlier
	/// on a kill event ("&lt;id&gt;_KILL_EVENT") or when the products that kill it are bought.
	/// </summary>
	public class HaxePromoSystem : PromoSystem
	{
		private const string StartEventSuffix = "_START_EVENT";
		private const string KillEventSuffix = "_KILL_EVENT";

		private class Offer
		{
			public PromoDefinition Definition;
			public List<string> StartEvents = new List<string>();
			public List<string> KillEvents = new List<string>();
			public double StartTime, EndTime, Duration;
			public bool Repeatable;
			public List<PromoNotification> Notifications = new List<PromoNotification>();

			public bool Active, Killed, PopupPending;
			public int TimesActivated;
			public double ActivatedAt, EndsAt;
			public List<string> BoughtProducts = new List<string>();

			public string Id { get { return Definition.PromoId; } }
		}

		private string promoSystemId;
		private PromoActionDelegate actionDelegate;
		private PromoPersistenceDelegate persistenceDelegate;
		private PromoDataAccess dataAccess;
		private PromoAbTestData abTestData = new PromoAbTestData();
		private List<Offer> offers = new List<Offer>();
		private double now;

		public HaxePromoSystem(string promoSystemId, string configuration, PromoActionDelegate actionDelegate,
			PromoPersistenceDelegate persistenceDelegate, PromoDataAccess dataAccess)
		{
			this.promoSystemId = promoSystemId;
			this.actionDelegate = actionDelegate;
			this.persistenceDelegate = persistenceDelegate;
			this.dataAccess = dataAccess;
			actionDelegate.SetEventTrigger(TriggerEvent);
			dataAccess.SetAbTestData(abTestData);
			now = UnixTimeStampUtil.Convert(DateTime.Now);

			ParseConfiguration(configuration);
			LoadState();
		}

		private void ParseConfiguration(string configuration)
		{
			if (string.IsNullOrEmpty(configuration))
			{
				return;
			}

			XElement root = XDocument.Parse(configuration).Root;
			foreach (XElement element in root.Elements("offer"))
			{
				string id = Attr(element, "id");
				PromoDefinition definition = new PromoDefinition(id, Attr(element, "bundle"));
				Offer offer = new Offer { Definition = definition };
				offer.StartEvents = List(Attr(element, "start"));
				offer.KillEvents = List(Attr(element, "kill"));
				offer.StartTime = Time(Attr(element, "startTime"));
				offer.EndTime = Time(Attr(element, "endTime"));
				offer.Duration = Number(Attr(element, "duration"));
				offer.Repeatable = Attr(element, "repeat") == "true";
				definition.SetPopupVisibility(Attr(element, "popup") != "false");
				definition.SetUseCustomGfxPopup(Attr(element, "customGfx") == "true");
				definition.SetPopupDismissEvent(Attr(element, "dismissEvent"));

				XElement badge = element.Element("badge");
				if (badge != null)
				{
					definition.SetBadgeProperties((int)Number(Attr(badge, "priority")), (float)Number(Attr(badge, "cooldown")), Attr(badge, "timer") == "true");
				}

				int actionIndex = 0;
				foreach (XElement action in element.Elements("action"))
				{
					string actionId = id + "_action" + (actionIndex > 0 ? "_" + actionIndex : string.Empty);
					string type = Attr(action, "type"), parameter = Attr(action, "parameter");
					List<string> success = List(Attr(action, "success")), failure = List(Attr(action, "failure"));
					definition.SetPopupAction(actionId, () => type, () => parameter, () => success, () => failure);
					actionIndex++;
				}

				XElement kill = element.Element("kill");
				if (kill != null)
				{
					definition.SetProductsThatKill(List(Attr(kill, "products")), Attr(kill, "all") == "true");
				}

				Dictionary<string, string> replacements = new Dictionary<string, string>();
				foreach (XElement replace in element.Elements("replace"))
				{
					replacements[Attr(replace, "product")] = Attr(replace, "with");
				}
				definition.SetStoreReplacements(replacements);

				foreach (XElement notification in element.Elements("notification"))
				{
					PromoNotification.NotificationType type;
					if (Enum.TryParse(Attr(notification, "type"), out type))
					{
						offer.Notifications.Add(new PromoNotification(Attr(notification, "text"), (int)Number(Attr(notification, "seconds")), type));
					}
				}

				offers.Add(offer);
			}
		}

		private static string Attr(XElement element, string name)
		{
			XAttribute attribute = element.Attribute(name);
			return attribute == null ? string.Empty : attribute.Value.Trim();
		}

		private static List<string> List(string value)
		{
			List<string> result = new List<string>();
			foreach (string item in value.Split(','))
			{
				if (item.Trim().Length > 0)
				{
					result.Add(item.Trim());
				}
			}
			return result;
		}

		private static double Number(string value)
		{
			double result;
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
		}

		private static double Time(string value)
		{
			DateTime date;
			if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date))
			{
				return UnixTimeStampUtil.Convert(date);
			}
			return Number(value);
		}

		private Offer Find(string promoId)
		{
			return offers.Find(o => o.Id == promoId);
		}

		private bool IsAlive(Offer offer)
		{
			return offer.Active && !offer.Killed && (offer.EndsAt <= 0 || now < offer.EndsAt);
		}

		private bool IsInTimeWindow(Offer offer)
		{
			return (offer.StartTime <= 0 || now >= offer.StartTime) && (offer.EndTime <= 0 || now < offer.EndTime);
		}

		private bool CanStart(Offer offer)
		{
			return !IsAlive(offer) && (offer.Repeatable || offer.TimesActivated == 0) && IsInTimeWindow(offer);
		}

		private bool PlayerOwnsProductsThatKill(Offer offer)
		{
			List<string> products = offer.Definition.ProductsThatKill;
			if (products.Count == 0)
			{
				return false;
			}
			bool needsAll = offer.Definition.NeedsAllProductsToKill;
			int owned = products.FindAll(dataAccess.PlayerOwnsProduct).Count;
			return needsAll ? owned == products.Count : owned > 0;
		}

		private void Start(Offer offer)
		{
			if (!CanStart(offer) || PlayerOwnsProductsThatKill(offer))
			{
				return;
			}

			offer.Active = true;
			offer.Killed = false;
			offer.TimesActivated++;
			offer.ActivatedAt = now;
			offer.BoughtProducts.Clear();
			offer.EndsAt = offer.Duration > 0 ? now + offer.Duration : 0;
			if (offer.EndTime > 0 && (offer.EndsAt <= 0 || offer.EndsAt > offer.EndTime))
			{
				offer.EndsAt = offer.EndTime;
			}
			offer.PopupPending = offer.Definition.PopupIsVisible;
		}

		private void Kill(Offer offer)
		{
			offer.Killed = true;
			offer.Active = false;
			offer.PopupPending = false;
		}

		public void SetCurrentTimestamp(double timestamp)
		{
			now = timestamp;
			foreach (Offer offer in offers)
			{
				if (offer.Active && !IsAlive(offer))
				{
					offer.Active = false;
					offer.PopupPending = false;
				}
				if (offer.StartEvents.Count == 0 && offer.StartTime > 0 && CanStart(offer))
				{
					Start(offer);
				}
			}
		}

		public List<PromoDefinition> GetAlivePromos()
		{
			return offers.FindAll(IsAlive).ConvertAll(o => o.Definition);
		}

		public void TriggerEvent(string eventName)
		{
			if (string.IsNullOrEmpty(eventName))
			{
				return;
			}

			foreach (Offer offer in offers)
			{
				if (IsAlive(offer) && (offer.KillEvents.Contains(eventName) || eventName == offer.Id + KillEventSuffix))
				{
					Kill(offer);
				}
				else if (offer.StartEvents.Contains(eventName) || eventName == offer.Id + StartEventSuffix)
				{
					Start(offer);
				}
			}
		}

		public void OnPurchaseFinished(string productId, bool success)
		{
			foreach (PromoDefinition.PopupAction action in new List<PromoDefinition.PopupAction>(actionDelegate.LoadSavedActions()))
			{
				if (action.Type == ActionTypes.InApp && action.Parameter == productId)
				{
					actionDelegate.TriggerActionEvents(action, success);
				}
			}

			if (!success)
			{
				return;
			}

			foreach (Offer offer in offers)
			{
				List<string> products = offer.Definition.ProductsThatKill;
				if (!IsAlive(offer) || !products.Contains(productId))
				{
					continue;
				}
				if (!offer.BoughtProducts.Contains(productId))
				{
					offer.BoughtProducts.Add(productId);
				}
				if (!offer.Definition.NeedsAllProductsToKill || offer.BoughtProducts.Count == products.Count)
				{
					Kill(offer);
				}
			}
			SaveState();
		}

		public void ActivateOfferPopup(string promoId)
		{
			Offer offer = Find(promoId);
			if (offer != null)
			{
				offer.PopupPending = false;
			}
		}

		public void OnPromoPopupAction(string promoId, int actionIndex)
		{
			Offer offer = Find(promoId);
			if (offer == null)
			{
				return;
			}

			offer.PopupPending = false;
			PromoDefinition.PopupAction action = offer.Definition.GetPopupAction(actionIndex);
			if (!string.IsNullOrEmpty(action.Type))
			{
				actionDelegate.RunAction(action);
			}
		}

		public void OnPromoPopupDismissed(string promoId)
		{
			Offer offer = Find(promoId);
			if (offer == null)
			{
				return;
			}

			offer.PopupPending = false;
			TriggerEvent(offer.Definition.PopupDismissEvent);
		}

		public void ClearAbTests()
		{
			abTestData.ClearAbTests();
		}

		public void AddAbTest(string testId, string groupId)
		{
			abTestData.AddAbTest(testId, groupId);
		}

		public void TriggerAbTestEvents()
		{
			Dictionary<string, string> eventsByKey = dataAccess.GetPromoAbTestEventsFromConfiguration();
			foreach (KeyValuePair<string, string> test in new Dictionary<string, string>(abTestData.GetCurrentAbTests()))
			{
				string key = PromoAbTestData.BuildEventKey(test.Key, test.Value);
				if (eventsByKey != null && eventsByKey.ContainsKey(key) && !abTestData.GetSentEvents().Contains(key))
				{
					abTestData.OnAbTestEventSent(test.Key, test.Value);
					TriggerEvent(eventsByKey[key]);
				}
			}
		}

		public List<PromoNotification> GetNotifications(PromoNotification.NotificationType type)
		{
			List<PromoNotification> result = new List<PromoNotification>();
			foreach (Offer offer in offers)
			{
				foreach (PromoNotification notification in offer.Notifications.FindAll(n => n.Type == type))
				{
					double delay = -1;
					if (type == PromoNotification.NotificationType.CloseToBegin && !IsAlive(offer) && offer.StartTime > now)
					{
						delay = offer.StartTime - now - notification.SecondsDelay;
					}
					else if (type == PromoNotification.NotificationType.Active && IsAlive(offer))
					{
						delay = notification.SecondsDelay;
					}
					else if (type == PromoNotification.NotificationType.CloseToEnd && IsAlive(offer) && offer.EndsAt > 0)
					{
						delay = offer.EndsAt - now - notification.SecondsDelay;
					}

					if (delay >= 0)
					{
						result.Add(new PromoNotification(notification.TextTag, (int)delay, type));
					}
				}
			}
			return result;
		}

		public string GetBundleIdForPromo(string promoId)
		{
			Offer offer = Find(promoId);
			return offer == null ? string.Empty : offer.Definition.BundleId;
		}

		public double GetBadgeRemainingTime(string promoId)
		{
			Offer offer = Find(promoId);
			if (offer == null || !IsAlive(offer) || offer.EndsAt <= 0)
			{
				return 0;
			}
			return (offer.EndsAt - now) * 1000.0;
		}

		public bool HasBeenDefinedPromoWithId(string promoId)
		{
			return Find(promoId) != null;
		}

		public bool CanTriggerStartEvent(string promoId)
		{
			Offer offer = Find(promoId);
			return offer != null && CanStart(offer);
		}

		public string GetNextShowablePromoPopup()
		{
			Offer offer = offers.Find(o => IsAlive(o) && o.PopupPending);
			return offer == null ? string.Empty : offer.Id;
		}

		//
		// Saved state: one line per promo, "id|activated|killed|popupPending|timesActivated|activatedAt|endsAt|bought products".
		//
		public void SaveState()
		{
			StringBuilder data = new StringBuilder();
			foreach (Offer offer in offers)
			{
				data.Append(string.Join("|", offer.Id, offer.Active ? 1 : 0, offer.Killed ? 1 : 0, offer.PopupPending ? 1 : 0, offer.TimesActivated,
					offer.ActivatedAt.ToString("R", CultureInfo.InvariantCulture), offer.EndsAt.ToString("R", CultureInfo.InvariantCulture),
					string.Join(",", offer.BoughtProducts))).Append('\n');
			}
			persistenceDelegate.SaveData(data.ToString());
		}

		private void LoadState()
		{
			string data = persistenceDelegate.LoadData();
			if (string.IsNullOrEmpty(data))
			{
				return;
			}

			foreach (string line in data.Split('\n'))
			{
				string[] fields = line.Split('|');
				Offer offer = fields.Length == 8 ? Find(fields[0]) : null;
				if (offer == null)
				{
					continue;
				}
				offer.Active = fields[1] == "1";
				offer.Killed = fields[2] == "1";
				offer.PopupPending = fields[3] == "1";
				offer.TimesActivated = (int)Number(fields[4]);
				offer.ActivatedAt = Number(fields[5]);
				offer.EndsAt = Number(fields[6]);
				offer.BoughtProducts = List(fields[7]);
			}
		}

		public void CheatLogState()
		{
			foreach (Offer offer in offers)
			{
				Debug.Log(string.Format("[{0}] promo {1}: alive {2}, killed {3}, popup pending {4}, activations {5}, remaining {6:0}s",
					promoSystemId, offer.Id, IsAlive(offer), offer.Killed, offer.PopupPending, offer.TimesActivated, GetBadgeRemainingTime(offer.Id) * 0.001));
			}
		}
	}
}
