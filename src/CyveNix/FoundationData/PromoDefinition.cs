/*
 * Stores one promotion's fixed configuration: its ids, badge settings, popup flags, popup actions
 * keyed by id, a dismiss event, the ProductsThatKill list with its flag, and store replacements.
 * Values are filled in through the Set methods after construction and read back through
 * properties. Missing badges and actions come back as fresh null-object instances, so readers get
 * zero or empty values instead of null. Popup actions hold delegates rather than strings, so their
 * type, parameter and event lists are evaluated each time they are read, and ActionEvents is
 * reachable only through a PopupAction.
 */
using System;
using System.Collections.Generic;

namespace CyveNix.FoundationData
{
	/// <summary>
	/// Holds the static definition for a promotion, which includes the badge settings, possible popup actions
	/// and the events it needs to trigger.
	/// </summary>
	public class PromoDefinition
	{
		/// <summary>
		/// Popup action values are read through these delegates on each access rather than being
		/// fixed when the definition is built.
		/// </summary>
		public delegate string StringGetter();
		public delegate List<string> StringListGetter();
		
		private string promoId;
		private string bundleId;
		private bool hasBadge;
		private bool popupIsVisible;
		private bool useCustomPopupGfx;
		
		/// <summary>
		/// Stays the zero-valued NullBadge until SetBadgeProperties replaces it; HasBadge tells the
		/// two apart.
		/// </summary>
		private Badge badge = Badge.NullBadge;
		
		/// <summary>
		/// Keyed by the id given to SetPopupAction; GetPopupAction only finds entries whose id
		/// follows the promoId + "_action" pattern.
		/// </summary>
		private Dictionary<string, PopupAction> popupActionsByActionId = 
			new Dictionary<string, PopupAction>();
		
		private string popupDismissEvent = string.Empty;
		
		private List<string> productsThatKill = 
			new List<string>();

		private bool needsAllProductsToKill;
		
		private Dictionary<string, string> storeReplacements = 
			new Dictionary<string, string>();
		
		public PromoDefinition(string promoId, string bundleId)
		{
			this.promoId = promoId;
			// Null and empty both become string.Empty; other ids are lower-cased with the
			// invariant culture, e.g. "Summer_Pack" becomes "summer_pack".
			this.bundleId = string.IsNullOrEmpty(bundleId) ? string.Empty : bundleId.ToLowerInvariant();
		}
		
		public string PromoId
		{
			get
			{
				return promoId;
			}
		}
		
		public string BundleId
		{
			get
			{
				return bundleId;
			}
		}
		
		public bool HasBadge
		{
			get
			{
				return hasBadge;
			}
		}
		
		public bool PopupIsVisible
		{
			get
			{
				return popupIsVisible;
			}
		}
		
		public bool UseCustomPopupGfx
		{
			get
			{
				return useCustomPopupGfx;
			}
		}
		
		public string PopupDismissEvent
		{
			get
			{
				return popupDismissEvent;
			}
		}
		
		public List<string> ProductsThatKill
		{
			get
			{
				return productsThatKill;
			}
		}
		
		public bool NeedsAllProductsToKill
		{
			get
			{
				return needsAllProductsToKill;
			}
		}
		
		public Dictionary<string, string> StoreReplacements
		{
			get
			{
				return storeReplacements;
			}
		}
		
		public void SetBadgeProperties(int priority, float cycleCooldown, bool hasVisibleTimer)
		{
			// hasBadge is set to true only here, and nothing in this class sets it back to false.
			hasBadge = true;
			badge = new Badge(priority, cycleCooldown, hasVisibleTimer);
		}
		
		public Badge GetBadge()
		{
			return badge;
		}
		
		public void SetPopupVisibility(bool popupIsVisible)
		{
			this.popupIsVisible = popupIsVisible;
		}
		
		public void SetUseCustomGfxPopup(bool useCustomPopupGfx)
		{
			this.useCustomPopupGfx = useCustomPopupGfx;
		}
		
		public void SetPopupDismissEvent(string eventName)
		{
			popupDismissEvent = eventName;
		}
		
		public void SetPopupAction(string actionId, StringGetter actionTypeGetter, StringGetter actionParameterGetter, StringListGetter successEventsGetter, StringListGetter failureEventsGetter)
		{
			// A duplicate action id is ignored, so the first registration wins and the later
			// getters are dropped.
			if(popupActionsByActionId.ContainsKey(actionId))
			{
				return;
			}
			
			PopupAction action = new PopupAction(promoId, actionId, actionTypeGetter, actionParameterGetter);
			// Null getters are skipped so the ActionEvents defaults, which return empty lists,
			// stay in place.
			if(successEventsGetter != null)
			{
				action.SetSuccessEventsGetter(successEventsGetter);
			}
			
			if(failureEventsGetter != null)
			{
				action.SetFailureEventsGetter(failureEventsGetter);
			}
			
			popupActionsByActionId.Add(actionId, action);
		}
		
		public PopupAction GetPopupAction(int actionIndex)
		{
			// Index 0 or any negative index maps to "<promoId>_action"; a positive index is
			// appended, e.g. promoId "spring" with index 2 looks up "spring_action_2".
			string id = promoId + "_action";
			if(actionIndex > 0)
			{
				id = id + "_" + actionIndex;
			}
			
			if(popupActionsByActionId.ContainsKey(id))
			{
				return popupActionsByActionId[id];
			}
			// Unknown ids yield a new NullAction whose Type and Parameter are empty strings and
			// whose event lists are empty.
			return PopupAction.NullAction;
		}
		
		public void SetProductsThatKill(List<string> productsThatKill, bool needsAllProductsToKill)
		{
			// The caller's list is stored as is, so later changes to it show through
			// ProductsThatKill.
			this.productsThatKill = productsThatKill;
			this.needsAllProductsToKill = needsAllProductsToKill;
		}
		
		public void SetStoreReplacements(Dictionary<string, string> replacements)
		{
			// Unlike SetProductsThatKill, this copies the dictionary, so the caller's later edits
			// do not reach this definition.
			this.storeReplacements = new Dictionary<string, string>(replacements);
		}
		
		public static PromoDefinition NullObjectPromoDefinition
		{
			get
			{
				// Each access builds a new instance with empty promo and bundle ids.
				return new PromoDefinition(string.Empty, string.Empty);
			}
		}
		
		public class Badge
		{
			private int priority;
			private float cycleCooldown;
			private bool hasVisibleTimer;
			
			public Badge(int priority, float cycleCooldown, bool hasVisibleTimer)
			{
				this.priority = priority;
				this.cycleCooldown = cycleCooldown;
				this.hasVisibleTimer = hasVisibleTimer;
			}
			
			public int Priority
			{
				get
				{
					return priority;
				}
			}
			
			public float CycleCooldown
			{
				get
				{
					return cycleCooldown;
				}
			}
			
			public bool HasVisibleTimer
			{
				get
				{
					return hasVisibleTimer;
				}
			}
			
			public static Badge NullBadge
			{
				get
				{
					return new Badge(0, 0f, false);
				}
			}
		}
		
		public class PopupAction
		{
			private string actionId;
			private string promoId;
			private StringGetter typeGetter;
			private StringGetter parameterGetter;
			
			private ActionEvents events;
			
			public PopupAction(string promoId, string actionId, StringGetter typeGetter, StringGetter parameterGetter)
			{
				this.actionId = actionId;
				this.promoId = promoId;
				this.typeGetter = typeGetter;
				this.parameterGetter = parameterGetter;
				events = new ActionEvents();
			}

            /// <summary>
            /// Used by NullAction; both getters return string.Empty.
            /// </summary>
            private PopupAction() : this(string.Empty, string.Empty, () => string.Empty, () => string.Empty)
            {
            }

            public bool EventsIsNull()
			{
				return events == null;
			}
			
			public string Id
			{
				get
				{
					return actionId;
				}
			}

			public string PromoId
			{
				get
				{
					return promoId;
				}
			}
			
			public string Type
			{
				get
				{
					// The getter runs on every read, so the value reflects whatever the delegate
					// reads at that moment.
					return typeGetter();
				}
			}
			
			public string Parameter
			{
				get
				{
					return parameterGetter();
				}
			}
			
			public List<string> SuccessEvents
			{
				get
				{
					return events.SuccessEvents;
				}
			}
			
			public List<string> FailureEvents
			{
				get
				{
					return events.FailureEvents;
				}
			}
			
			public void SetSuccessEventsGetter(StringListGetter successEventsGetter)
			{
				events.SetSuccessEventsGetter(successEventsGetter);
			}
			
			public void SetFailureEventsGetter(StringListGetter failureEventsGetter)
			{
				events.SetFailureEventsGetter(failureEventsGetter);
			}
			
			public static PopupAction NullAction
			{
				get
				{
					return new PopupAction();
				}
			}
		}
		
		private class ActionEvents
		{
			private StringListGetter successEventsGetter;
			private StringListGetter failureEventsGetter;
			
			public ActionEvents()
			{
				// Defaults return a new empty list on each call until the Set methods replace
				// them.
				successEventsGetter = () => { return new List<string>(); };
				failureEventsGetter = () => { return new List<string>(); };
			}
			
			public List<string> SuccessEvents
			{
				get
				{
					// A missing getter or one returning null yields a fresh empty list; otherwise
					// the getter is invoked a second time and that result is returned.
					if(successEventsGetter == null)
					{
						return new List<string>();
					}
					else if(successEventsGetter() == null)
					{
						return new List<string>();
					}
					return successEventsGetter();
				}
			}
			
			public List<string> FailureEvents
			{
				get
				{
					if(failureEventsGetter == null)
					{
						return new List<string>();
					}
					else if(failureEventsGetter() == null)
					{
						return new List<string>();
					}
					return failureEventsGetter();
				}
			}
			
			public void SetSuccessEventsGetter(StringListGetter successEventsGetter)
			{
				this.successEventsGetter = successEventsGetter;
			}
			
			public void SetFailureEventsGetter(StringListGetter failureEventsGetter)
			{
				this.failureEventsGetter = failureEventsGetter;
			}
		}
	}
}
