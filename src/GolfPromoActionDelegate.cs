using UnityEngine;
using CyveNix;
using CyveNix.Components;
using CyveNix.FoundationData;

/// <summary>
/// Runs a promo popup's action: store purchases wait for the purchase result, the others end at once.
/// </summary>
public class GolfPromoActionDelegate : PromoActionDelegate
{
    protected override ActionResult ExecuteAction(PromoDefinition.PopupAction action)
    {
        switch (action.Type)
        {
            case ActionTypes.InApp:
                if (!GolfInApps.Instance.IsProductAvailable(action.Parameter))
                {
                    return ActionResult.Failure;
                }
                GolfInApps.Instance.PurchaseProduct(action.Parameter);
                return ActionResult.Delayed;
            case ActionTypes.SoftPurchase:
                OnPurchaseProduct.Request(action.Parameter, 1, false);
                return ActionResult.Success;
            case ActionTypes.Url:
            case ActionTypes.Store:
            case ActionTypes.Redirect:
                Application.OpenURL(action.Parameter);
                return ActionResult.Success;
            case ActionTypes.Dismiss:
                return ActionResult.Success;
            default:
                return ActionResult.Failure;
        }
    }
}
