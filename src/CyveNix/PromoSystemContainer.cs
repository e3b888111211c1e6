using System;
using System.Collections.Generic;
using CyveNix;
using CyveNix.Components;
using CyveNix.FoundationData;
using Dalvitix_ServicesUtils;

namespace CyveNix
{
	/// <summary>
	/// This is the main interface for the Promotion System. To create a new service,
	/// you need to inherit this class, pass the platform specific download mechanism
	/// in PromoBundlesDownloader, and pass the platform specific action delegate,
	/// that allows generic actions, but is up for customization as required by the developer.
	/// 
	/// This class also handles the activation and deactivation of promo bundles.
	/// </summary>
	public abstract class PromoSystemContainer : PromoLifecycleListener
	{
		private PromoSystemContainerListener listener;
		private PromoSystem promoSystem;
		private PromoSystemLifecycle promoSystemLifecycle;
		private PromoBundlesInstantiation bundlesInstantiation;
		
		protected string promoSystemId;
		protected string configurationString;
		
		protected PromoActionDelegate actionDelegate;
		protected PromoPersistenceDelegate persistenceDelegate;
		protected PromoDataAccess dataAccess;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CyveNix.PromoSystemContainer"/> class.
		/// </summary>
		/// <param name="configuration">Configuration.</param>
		/// <param name="listener">Listener.</param>
		/// <param name="bundlesDownloader">Bundles downloader.</param>
		protected PromoSystemContainer(PromoSystemManager.RawConfigurationData configuration, 
			PromoSystemContainerListener listener, PromoBundlesDownloader bundlesDownloader)
		{
			promoSystemId = configuration.promoSystemId;
			configurationString = configuration.configString;
			
			this.listener = listener;
			// promoSystem stays null until InitializePromoSystem. Any member that uses it throws
			// NullReferenceException before then.
			promoSystemLifecycle = new PromoSystemLifecycle(bundlesDownloader);
			
			// These abstract factories run from the base constructor, before the derived
			// constructor body. Overrides must not depend on fields that the derived constructor
			// sets.
			actionDelegate = CreateNewActionDelegateInstance();
			persistenceDelegate = CreateNewPersistenceDelegateInstance();
			dataAccess = CreateNewDataAccessInstance();
			bundlesInstantiation = CreateNewBundlesInstantiation();
		}
		
		/// <summary>
		/// Initializes the promo system, and initializes the update loop system.
		/// </summary>
		public void InitializePromoSystem()
		{
			promoSystem = CreateNewPromoSystemInstance();
			// The lifecycle is reset and saved actions are loaded before the new system is
			// attached. Initialize then runs last with the current timestamp.
			promoSystemLifecycle.Reset();
			actionDelegate.LoadSavedActions();
			promoSystemLifecycle.SetPromoSystem(promoSystem);
			
			promoSystemLifecycle.AddActivationListener(this);
			promoSystemLifecycle.Initialize(UnixTimeStampUtil.Convert(DateTime.Now));
		}
		
		/// <summary>
		/// Updates the configuration of the promotion system from a given xml string.
		/// </summary>
		public void UpdateConfiguration(string configurationString)
		{
			// This only stores the string. The running promo system is not rebuilt by this call.
			this.configurationString = configurationString;
		}
		
		/// <summary>
		/// Resets this part of the plugin, and the persistence.
		/// </summary>
		public void Reset()
		{
			// Only clears state. promoSystem keeps its current instance.
			bundlesInstantiation.Reset();
			promoSystemLifecycle.Reset();
			persistenceDelegate.Reset();
		}

		/// <summary>
		/// Saves the state of the persisted data that the system is using,
		/// through the promo system instance.
		/// </summary>
		public void SaveState()
		{
			promoSystem.SaveState();
		}
		
		/// <summary>
		/// Restarts the promo system, which is useful, when developer has changed the configuration file, 
		/// that says indices for the active promotions.
		/// </summary>
		public void RestartPromoSystem()
		{
			promoSystem = CreateNewPromoSystemInstance();
			// The lifecycle gets the new instance and the current timestamp together. Update and
			// initialization use the same time conversion.
			promoSystemLifecycle.RestartWithNewPromoSystem(promoSystem, UnixTimeStampUtil.Convert(DateTime.Now));
		}
		
		/// <summary>
		/// Updates the promo system. Not to be called by the developer.
		/// </summary>
		public void Update()
		{
			promoSystemLifecycle.Update(UnixTimeStampUtil.Convert(DateTime.Now));
		}
		
		/// <summary>
		/// Triggers the event by its name.
		/// </summary>
		public void TriggerPromotionEvent(string eventName)
		{
			promoSystem.TriggerEvent(eventName);
		}
		
		/// <summary>
		/// Called by the IAP requester, for applying conditional killing when an in-app
		/// purchase is successfull.
		/// </summary>
		public void OnPurchaseFinished(string productId, bool success)
		{
			promoSystem.OnPurchaseFinished(productId, success);
		}
		
		/// <summary>
		/// Raises the promo popup shown event. This is triggered by the popup itself, because
		/// at times only popup, has the knowledge if the promo is actually triggered.
		/// 
		/// Not to be called by the developer.
		/// </summary>
		/// <param name="promoId">Promo identifier.</param>
		public void OnPromoPopupShown(string promoId)
		{
			// When the popup is shown, we want to trigger the popup event for that promotion
			if(promoSystemLifecycle.IsPromoActive(promoId))
			{
				// Popup callbacks for promos the lifecycle does not consider active are ignored.
				promoSystem.ActivateOfferPopup(promoId);
			}
		}
		
		/// <summary>
		/// Callback called through the platform specific promo popup, when a popup 
		/// action is triggered.
		/// </summary>
		public void OnPromoPopupAction(string promoId, int actionIndex)
		{
			if(promoSystemLifecycle.IsPromoActive(promoId))
			{
				promoSystem.OnPromoPopupAction(promoId, actionIndex);
			}
		}
		
		/// <summary>
		/// Callback for the platform specific dialog system, when a promo popup has been dismissed.
		/// </summary>
		public void OnPromoPopupDismissed(string promoId)
		{
			// When popup is dismissed, we need to set it to not have a popup, and save the state
			if(promoSystemLifecycle.IsPromoActive(promoId))
			{
				promoSystem.OnPromoPopupDismissed(promoId);
				// State is saved right after the dismissal so it is persisted without waiting for
				// a later SaveState call.
				promoSystem.SaveState();
			}
		}
		
		/// <summary>
		/// Clears the Ab tests.
		/// </summary>
		public void ClearAbTests()
		{
			promoSystem.ClearAbTests();
		}
		
		/// <summary>
		/// Adds a A/B Test.
		/// </summary>
		public void AddAbTest(string testId, string groupId)
		{
			promoSystem.AddAbTest(testId, groupId);
		}
		
		/// <summary>
		/// Triggers the A/B Test Events.
		/// </summary>
		public void TriggerAbTestEvents()
		{
			promoSystem.TriggerAbTestEvents();
		}
		
		/// <summary>
		/// When a promo is activated, we send the promo system id, promo id and bundle data to the 
		/// bundles instantiator, which creates a new bundle of for the promo, and pass the container
		/// to the underlying platform specific listener.
		/// </summary>
		void PromoLifecycleListener.NotifyActivation(string promoId, object bundleData)
		{
			// The bundle instance is created before the platform listener hears of the activation.
			bundlesInstantiation.OnPromoActivated(promoSystemId, promoId, GetBundleIdForPromo(promoId), bundleData);
			listener.NotifyActivation(promoSystemId, promoId);
		}
		
		/// <summary>
		/// When a promo is deactivated, we send the promo system id and promo id to the bundles instantiator
		/// which then destroys the bundle instance. After this is done, we call pass the deactivation to the platform
		/// specific listener.
		/// </summary>
		void PromoLifecycleListener.NotifyDeactivation(string promoId)
		{
			// The bundle instance is destroyed before the platform listener hears of the
			// deactivation.
			bundlesInstantiation.OnPromoDeactivated(promoSystemId, promoId);
			listener.NotifyDeactivation(promoSystemId, promoId);
		}
		
		public List<PromoNotification> GetNotifications(PromoNotification.NotificationType type)
		{
			return promoSystem.GetNotifications(type);
		}
		
		/// <summary>
		/// Gets the bundle identifier that will be assigned to a promo.
		/// The bundle id is not assigned when the promo is defined in the xml.
		/// </summary>
		public string GetBundleIdForPromo(string promoId)
		{
			return promoSystem.GetBundleIdForPromo(promoId);
		}
		
		/// <summary>
		/// Gets whether a promo has enabled the display of a popup.
		/// </summary>
		public bool PromoHasVisibilePopup(string promoId)
		{
			PromoDefinition definition = promoSystemLifecycle.GetPromoDefinition(promoId);
			return definition.PopupIsVisible;
		}
		
		/// <summary>
		/// Gets whether a promo has enabled the usage of a custom gfx popup.
		/// </summary>
		public bool PromoHasCustomGfxPopup(string promoId)
		{
			PromoDefinition definition = promoSystemLifecycle.GetPromoDefinition(promoId);
			return definition.UseCustomPopupGfx;
		}
		
		/// <summary>
		/// Gets whether the badge has a visible timer for this promotion.
		/// </summary>
		public bool GetBadgeHasVisibleTimerForPromo(string promoId)
		{
			PromoDefinition definition = promoSystemLifecycle.GetPromoDefinition(promoId);
			return definition.GetBadge().HasVisibleTimer;
		}
		
		/// <summary>
		/// Gets the remaining time that in the badge is shown for a promo.
		/// </summary>
		public float GetBadgeRemainingTimeForPromo(string promoId)
		{
			if(GetBadgeHasVisibleTimerForPromo(promoId))
			{
				// The promo system's remaining time is scaled by 0.001. For example, 90500 becomes
				// 90.5.
				return (float)promoSystem.GetBadgeRemainingTime(promoId) * .001f;
			}
			// -1 signals that the badge shows no timer.
			return -1;
		}
		
		/// <summary>
		/// Gets the in app product id for promo. Short hand convenience method that calls the
		/// overloaded method with the 0 index for the popup action (assumed default value).
		/// </summary>
		public string GetInappProductIdForPromo(string promoId)
		{
			// Index 0 resolves to the action id without a numeric suffix, "<promoId>_action".
			return GetInappProductIdForPromo(promoId, 0);
		}
		
		/// <summary>
		/// Gets the in app product identifier for promo and the given action index.
		/// </summary>
		public string GetInappProductIdForPromo(string promoId, int actionIndex)
		{
			PromoDefinition.PopupAction action = promoSystemLifecycle.GetPromoDefinition(promoId).GetPopupAction(actionIndex);
			// The match is exact and case-sensitive. A missing action is a NullAction with an
			// empty Type, so it yields string.Empty.
			if(action.Type.Equals("in_app_purchase"))
			{
				return action.Parameter;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Gets the badge priority and cooldown values for a promo.
		/// </summary>
		public void GetBadgeInfo(string promoId, out int priority, out float cooldown)
		{
			PromoDefinition.Badge badge = promoSystemLifecycle.GetPromoDefinition(promoId).GetBadge();
			priority = badge.Priority;
			cooldown = badge.CycleCooldown;
		}

		/// <summary>
		/// Gets the number of active promos.
		/// </summary>
		public int GetNumActivePromos()
		{
			return promoSystemLifecycle.GetNumActivePromos();
		}
		
		/// <summary>
		/// Gets the list of Id's of active promos.
		/// </summary>
		public List<string> GetActivePromosIds()
		{
			return promoSystemLifecycle.GetActivePromosIds();
		}
		
		/// <summary>
		/// Gets if the promo system has been defined with the supplied id.
		/// </summary>
		public bool HasBeenDefinedPromoWithId(string promoId)
		{
			return promoSystem.HasBeenDefinedPromoWithId(promoId);
		}
		
		/// <summary>
		/// Gets whether a promo can trigger it's start event next time it's started.
		/// </summary>
		public bool CanTriggerStartEvent(string promoId)
		{
			return promoSystem.CanTriggerStartEvent(promoId);
		}
		
		/// <summary>
		/// Gets the next promo that needs to show a popup. If no promo needs to show a popup at the
		/// moment of the call of this method, it returns string.Empty.
		/// </summary>
		/// <returns>The next showable promo popup.</returns>
		public string GetNextShowablePromoPopup()
		{
			string result = promoSystem.GetNextShowablePromoPopup();
			// A promo that the promo system offers but the lifecycle does not consider active is
			// reported as string.Empty.
			if(promoSystemLifecycle.IsPromoActive(result))
			{
				return result;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Gets the store replacements for promo id.
		/// </summary>
		public Dictionary<string, string> GetStoreReplacements(string promoId)
		{
			// Returns the definition's own dictionary, so changes made by the caller alter the
			// definition.
			return promoSystemLifecycle.GetPromoDefinition(promoId).StoreReplacements;
		}
		
		/// <summary>
		/// The cast throws InvalidCastException unless promoSystem is a HaxePromoSystem.
		/// </summary>
		public void CheatLogState()
		{
			((CyveNix.Components.HaxeImplementation.HaxePromoSystem)promoSystem).CheatLogState();
		}
		
		/// <summary>
		/// Create a new instance of the promo system. This is platform specific because sometimes
		/// it requires passing a promo system container (in the editor).
		/// </summary>
		protected abstract PromoSystem CreateNewPromoSystemInstance();
		
		/// <summary>
		/// Creates a new instance of the platform specific action delegate. This is platform specific
		/// because this is custom to each project.
		/// </summary>
		protected abstract PromoActionDelegate CreateNewActionDelegateInstance();
		
		/// <summary>
		/// Creates a new persistence delegate.
		/// </summary>
		protected abstract PromoPersistenceDelegate CreateNewPersistenceDelegateInstance();
		
		/// <summary>
		/// Creates a new data access instance.
		/// </summary>
		protected abstract PromoDataAccess CreateNewDataAccessInstance();
		
		/// <summary>
		/// Creates the bundles instantiation system
		/// </summary>
		protected abstract PromoBundlesInstantiation CreateNewBundlesInstantiation();
	}
}
