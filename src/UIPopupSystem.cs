/*
 * Keeps the open popups as a stack in activeObjects, with the last one shown as CurrentPopup, and
 * sets each popup's Offset to its base offset plus its position. Hide subscribes DeferredRemove to
 * the popup's HideEnd, so the popup stays in the stack until its hide transition ends. At that
 * point the offsets are renumbered and PopupShowed reports the new top popup.
 */
using UnityEngine;

public class UIPopupSystem : UISystem<UIPopup>
{
    // Properties
    public int ActivePopupsCount
    {
        get
        {
            return activeObjects.Count;
        }
    }

    public UIPopup CurrentPopup
    {
        get
        {
            if (ActivePopupsCount > 0)
            {
                return activeObjects[ActivePopupsCount - 1] as UIPopup;
            }
            return null;
        }
    }

    // Events
    public event UIPopupSystem.PopupShowedDelegate PopupShowed;

    // Methods
    private void DeferredRemove(UIObject uiObject)
    {
        // Removes itself so that each Hide call's subscription fires only once.
        uiObject.HideEnd -= DeferredRemove;
        activeObjects.Remove(uiObject);
        for (int i = 0; i < activeObjects.Count; i++)
        {
            UIObject popup = activeObjects[i];
            // Renumbered from zero: with three popups left, they get their base offsets plus 0, 1
            // and 2.
            popup.Offset = (int)popup.BaseOffset + i;
        }
        if (PopupShowed != null)
        {
            PopupShowed(CurrentPopup);
        }
    }

    public override void Hide(UIObject obj)
    {
        obj.HideEnd += DeferredRemove;
        obj.Hide(obj);
        obj.PlayHideSound();
    }

    public override void HideAll<T>()
    {
        for (int i = 0; i < activeObjects.Count; i++)
        {
            UIObject popup = activeObjects[i];
            if (popup is T)
            {
                activeObjects.Remove(popup);
                // Steps back because Remove shifted the next popup into this index.
                i--;
                popup.HideAll<T>();
            }
        }
        for (int i = 0; i < activeObjects.Count; i++)
        {
            UIObject popup = activeObjects[i];
            popup.Offset = (int)popup.BaseOffset + i;
        }
    }

    public override K Hide<K>()
    {
        K popup = Get<K>();
        popup.HideEnd += DeferredRemove;
        popup.Hide<K>();
        popup.PlayHideSound();
        return popup;
    }

    public override void Show(UIObject obj)
    {
        // A popup that is already visible is not shown or moved again, but PopupShowed still
        // fires.
        if (!obj.gameObject.activeInHierarchy)
        {
            if (!activeObjects.Contains(obj))
            {
                activeObjects.Add(obj);
            }
            obj.Show(obj);
            // Set after Show, which resets Offset to the base; the first popup shown gets base
            // plus 1, because it has already been added.
            obj.Offset = (int)obj.BaseOffset + ActivePopupsCount;
            obj.PlayShowSound();
        }
        if (PopupShowed != null)
        {
            PopupShowed(CurrentPopup);
        }
    }

    public override K Show<K>()
    {
        K popup = Get<K>();
        Show((UIObject)popup);
        return popup;
    }

    // Nested Types
    public delegate void PopupShowedDelegate(UIObject current);
}
