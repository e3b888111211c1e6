/*
 * Host-side delegate that the promotion system client relies on for work outside its core:
 * performing actions, prices and descriptions, visibility checks, localization, badges, user data,
 * and building popups and buttons. Every method except getCurrentUserId receives an
 * IPromotionSystemBase, so one delegate can serve several promotion systems and tell their
 * requests apart. Action methods return PromotionActionDelegateReturnType instead of void, which
 * gives the host a typed result for each action it carries out.
 */
using norronor.promotionsystem.core.interfaces;

namespace norronor.promotionsystem.client.interfaces
{
    public interface IPromotionSystemClientDelegate : haxe.lang.IHxObject
    {
        /// <summary>
        /// Redirect targets come with untyped custom parameters, so the host interprets them for
        /// each target.
        /// </summary>
        norronor.promotionsystem.core.interfaces.PromotionActionDelegateReturnType redirectToTarget(string target, object customParams, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Success and failure events arrive as separate arrays, and each array has its own
        /// on-first-event flag, which travels with it unchanged.
        /// </summary>
        norronor.promotionsystem.core.interfaces.PromotionActionDelegateReturnType makePurchase(string transactionId, string offerId, global::haxe.root.Array<object> successEvents, bool successOnFirstEvent, global::haxe.root.Array<object> failureEvents, bool failureOnFirstEvent, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Reference and promotional prices are fetched separately for each transaction, both as
        /// strings, and each takes a priceMayBeOutdated flag.
        /// </summary>
        string getReferencePriceForTransaction(string transactionId, bool priceMayBeOutdated, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        string getPromotionalPriceForTransaction(string transactionId, bool priceMayBeOutdated, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        string getDescriptionForTransaction(string transactionId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Product descriptions take both the product id and the transaction id, while transaction
        /// descriptions take only the transaction id.
        /// </summary>
        string getDescriptionForProduct(string productId, string transactionId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Each amount comes in two forms, a summed string and an Array&lt;int&gt;, for reference
        /// and promotional values alike.
        /// </summary>
        string getReferenceSumAmountForProduct(string productId, string transactionId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        global::haxe.root.Array<int> getReferenceAmountForProduct(string productId, string transactionId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        string getPromotionalSumAmountForProduct(string productId, string transactionId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        global::haxe.root.Array<int> getPromotionalAmountForProduct(string productId, string transactionId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Visibility is checked at three levels: the offer, its popup, which also receives an
        /// isAuto flag, and its badge.
        /// </summary>
        bool canShowOffer(string offerId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        bool canShowOfferPopup(string offerId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system, bool isAuto);

        bool canShowOfferBadge(string offerId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Opening a store page or a browser returns the same result type as the other actions.
        /// </summary>
        norronor.promotionsystem.core.interfaces.PromotionActionDelegateReturnType openStoreWithAppId(string appId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        norronor.promotionsystem.core.interfaces.PromotionActionDelegateReturnType openBrowserWithURL(string url, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        void promoActionTriggered(string actionKey, string offerId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        void badgeButtonPressed(string offerId, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        void promoCloseTriggeredForSystem(norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Localization covers both resource names and text tags, returning strings.
        /// </summary>
        string getLocalizedResourceForResource(string resource, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        string getLocalizedTextForTag(string tag, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Turns a double timestamp into a display string.
        /// </summary>
        string getFormatedStringForTimeStamp(double timestamp, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Returns a per-system badge cycle cooldown as a double.
        /// </summary>
        double getDefaultBadgeCycleCooldownForSystem(norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        void hideCurrentBadgeForSystem(norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Showing and hiding badges are split: show takes an IPromotionButton, while hide takes
        /// only the system.
        /// </summary>
        void showBadge(global::norronor.promotionsystem.client.interfaces.IPromotionButton badge, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// Resolves a JSON query string to a string value.
        /// </summary>
        string getValueForJSONQuery(string jsonQuery, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        string getCurrentUserId();

        /// <summary>
        /// Product ownership and installed apps are both checked against an untyped Array, with a
        /// needAllProducts flag for each.
        /// </summary>
        bool userOwnsProductsInList(global::haxe.root.Array<object> productList, bool needAllProducts, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        bool userHasAppsInstalled(global::haxe.root.Array<object> appList, bool needAllProducts, norronor.promotionsystem.core.interfaces.IPromotionSystemBase system);

        /// <summary>
        /// The host builds the popup, which also receives the IPromotionSystemClient.
        /// </summary>
        global::norronor.promotionsystem.client.interfaces.IPromotionPopup getPopupForOffer(string offerId, global::norronor.promotionsystem.client.interfaces.IPromotionSystemClient client, norronor.promotionsystem.core.interfaces.IPromotionSystemBase promoSystem);

        /// <summary>
        /// The host builds the badge button from the offer, its BadgeInfo and a haxe Function
        /// callback.
        /// </summary>
        global::norronor.promotionsystem.client.interfaces.IPromotionButton getPromoButtonForOffer(global::norronor.promotionsystem.core.model.vo.PromotionOffer offer, global::norronor.promotionsystem.core.model.vo.BadgeInfo badgeInfo, global::haxe.lang.Function callback, norronor.promotionsystem.core.interfaces.IPromotionSystemBase promoSystem);
    }
}
