/*
 * Popup contract whose only member returns the string id of its offer.
 */
namespace norronor.promotionsystem.client.interfaces
{
    public interface IPromotionPopup : haxe.lang.IHxObject
    {
        string getOfferId();
    }
}
