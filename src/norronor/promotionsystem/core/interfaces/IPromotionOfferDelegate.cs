/*
 * Receives offer events from the promotion core: showing and hiding an offer's popup, activating
 * and deactivating the offer, and applying or reverting its store changes.
 */
using norronor.promotionsystem.core.model.vo;

namespace norronor.promotionsystem.core.interfaces
{
    public interface IPromotionOfferDelegate : haxe.lang.IHxObject
    {
        /// <summary>
        /// Showing a popup passes a prioritize flag along with the offer.
        /// </summary>
        void showOfferPopUp(global::norronor.promotionsystem.core.model.vo.PromotionOffer offer, bool prioritize);

        void hideOfferPopUp(global::norronor.promotionsystem.core.model.vo.PromotionOffer offer);

        void offerActivated(global::norronor.promotionsystem.core.model.vo.PromotionOffer offer);

        void offerDeactivated(global::norronor.promotionsystem.core.model.vo.PromotionOffer offer);

        /// <summary>
        /// Both store-change methods take the offer and an untyped Array of changes.
        /// </summary>
        void activateStoreChanges(global::norronor.promotionsystem.core.model.vo.PromotionOffer offer, global::haxe.root.Array<object> storeChanges);

        void deactivateStoreChanges(global::norronor.promotionsystem.core.model.vo.PromotionOffer offer, global::haxe.root.Array<object> storeChanges);
    }
}
