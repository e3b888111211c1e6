/*
 * Notified by offer id when an offer is activated or deactivated, and when its popup is added to
 * or removed from the queue.
 */
namespace norronor.promotionsystem.core.interfaces
{
    public interface IPromotionSystemDelegate : haxe.lang.IHxObject
    {
        void offerWasActivated(string offerId);

        void offerWasDeactivated(string offerId);

        void offerPopUpAddedToQueue(string offerId);

        void offerPopUpRemovedFromQueue(string offerId);
    }
}
