/*
 * Contract for triggering the events of a PromoDefinition.PopupAction and for persisting popup
 * actions, which can be loaded as a list, saved or deleted one at a time.
 */
using System.Collections.Generic;
using CyveNix.FoundationData;

namespace CyveNix.Components
{
    public interface PromoActionDelegateListener
    {
        void TriggerActionEvents(PromoDefinition.PopupAction action, bool p);
        List<PromoDefinition.PopupAction> LoadSavedActions();
        void SaveAction(PromoDefinition.PopupAction action);
        void DeleteAction(PromoDefinition.PopupAction action);
    }
}
