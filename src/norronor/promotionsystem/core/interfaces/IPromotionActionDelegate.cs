/*
 * Carries out typed promotion actions, given PopupActionParametersVO and separate success and
 * failure event arrays, each with its own on-first-event flag.
 */
using norronor.promotionsystem.core.model.vo;

namespace norronor.promotionsystem.core.interfaces
{
    public interface IPromotionActionDelegate : haxe.lang.IHxObject
    {
        /// <summary>
        /// executeAction returns a PromotionActionDelegateReturnType, whereas getActionType takes
        /// the same arguments and returns nothing.
        /// </summary>
        norronor.promotionsystem.core.interfaces.PromotionActionDelegateReturnType executeAction(string type, global::norronor.promotionsystem.core.model.vo.PopupActionParametersVO parameters, global::haxe.root.Array<object> successEvents, bool successOnFirstEvent, global::haxe.root.Array<object> failureEvents, bool failureOnFirstEvent);

        void getActionType(string type, global::norronor.promotionsystem.core.model.vo.PopupActionParametersVO parameters, global::haxe.root.Array<object> successEvents, bool successOnFirstEvent, global::haxe.root.Array<object> failureEvents, bool failureOnFirstEvent);
    }
}
