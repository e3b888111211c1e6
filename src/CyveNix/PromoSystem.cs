using System.Collections.Generic;
using CyveNix.FoundationData;

namespace CyveNix
{
	/// <summary>
	/// The evaluator of one promo system's configuration: which promos are alive at the current time,
	/// the events that start and kill them, their popups, badges, notifications and saved state.
	/// </summary>
	public interface PromoSystem
	{
		void SetCurrentTimestamp(double timestamp);
		List<PromoDefinition> GetAlivePromos();
		void SaveState();
		void TriggerEvent(string eventName);
		void OnPurchaseFinished(string productId, bool success);
		void ActivateOfferPopup(string promoId);
		void OnPromoPopupAction(string promoId, int actionIndex);
		void OnPromoPopupDismissed(string promoId);
		void ClearAbTests();
		void AddAbTest(string testId, string groupId);
		void TriggerAbTestEvents();
		List<PromoNotification> GetNotifications(PromoNotification.NotificationType type);
		string GetBundleIdForPromo(string promoId);
		double GetBadgeRemainingTime(string promoId);
		bool HasBeenDefinedPromoWithId(string promoId);
		bool CanTriggerStartEvent(string promoId);
		string GetNextShowablePromoPopup();
	}
}
