/*
 * Popup information is set up in one call from an image, button text, dismiss and kill event
 * strings, and PopupCustomData.
 */
namespace norronor.promotionsystem.client.interfaces
{
    public interface IPromotionPopupInfo : haxe.lang.IHxObject
    {
        void initWithImage(string image, string buttonText, string dismissEvent, string killEvent, global::norronor.promotionsystem.core.model.vo.PopupCustomData customData);
    }
}
