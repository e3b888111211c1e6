/*
 * Keeps at most one page current among the system's active objects and swaps pages in two steps.
 * When a different page is already current, Show hides it through UIManager, records it as
 * PreviousPage, parks the new page in followingPage and waits for the old page's HideEnd event.
 * OnSwapPageOnHiding then shows the parked page and raises PageChanged. ReturnToPreviousPage
 * reopens the recorded page, or UIMain when none is recorded.
 */
using UnityEngine;
using TorroLor.MUGOlf;

public class UIPageSystem : UISystem<UIPage>
{
    // Fields
    public UIPage CurrentPage;
    public event UIPageSystem.PageChangedDelegate PageChanged;
    public UIPage PreviousPage;
    private UIPage followingPage;

    // Methods
    public override void Hide(UIObject obj)
    {
        activeObjects.Remove(obj);
        // Pages are matched by name, not by reference, so any object sharing the current page's
        // name also clears CurrentPage.
        if (CurrentPage != null && obj.name == CurrentPage.name)
        {
            CurrentPage = null;
        }
        obj.PlayHideSound();
        obj.Hide(obj);
    }

    public override void HideAll<T>()
    {
        if (CurrentPage != null)
        {
            activeObjects.Remove(CurrentPage);
            CurrentPage.HideAll<UIPage>();
        }
        if (PreviousPage != null)
        {
            activeObjects.Remove(PreviousPage);
            PreviousPage.HideAll<UIPage>();
        }
        CurrentPage = null;
        PreviousPage = null;
    }

    public override K Hide<K>()
    {
        K page = Get<K>();
        if (CurrentPage != null && page.name == CurrentPage.name)
        {
            CurrentPage = null;
        }
        activeObjects.Remove(page);
        page.PlayHideSound();
        return page.Hide<K>();
    }

    private void OnSwapPageOnHiding(UIObject uiObject)
    {
        // Runs once per swap: it unsubscribes itself first, so a later hide of the same page does
        // not reopen the parked page.
        uiObject.HideEnd -= OnSwapPageOnHiding;
        CurrentPage = followingPage;
        if (!activeObjects.Contains(CurrentPage))
        {
            activeObjects.Add(CurrentPage);
        }
        CurrentPage.PlayShowSound();
        CurrentPage.Show<UIPage>();
        followingPage = null;
        if (PageChanged != null)
        {
            PageChanged(CurrentPage);
        }
    }

    public void ReturnToPreviousPage()
    {
        if (PreviousPage == null)
        {
            UIManager.Instance.Show<UIMain>();
        }
        else
        {
            UIManager.Instance.Show<UIPage>(PreviousPage);
            // Cleared after the show call, so a second return with no newer swap in between opens
            // UIMain.
            PreviousPage = null;
        }
    }

    public override void Show(UIObject obj)
    {
        if (CurrentPage != null && obj != CurrentPage)
        {
            activeObjects.Remove(CurrentPage);
            // Subscribing before the hide call makes sure the handler is attached when HideEnd
            // fires, which is what finishes the swap.
            CurrentPage.HideEnd += OnSwapPageOnHiding;
            followingPage = obj as UIPage;
            PreviousPage = CurrentPage;
            UIManager.Instance.Hide<UIPage>(CurrentPage);
        }
        else if (CurrentPage == null)
        {
            obj.PlayShowSound();
            if (!activeObjects.Contains(obj))
            {
                activeObjects.Add(obj);
            }
            obj.Show(obj);
            CurrentPage = obj as UIPage;
            if (PageChanged != null)
            {
                PageChanged(CurrentPage);
            }
        }
        else
        {
            // Reached only when obj is already the current page: any parked swap target is dropped
            // and the page is shown again without raising PageChanged.
            followingPage = null;
            if (!activeObjects.Contains(obj))
            {
                activeObjects.Add(obj);
            }
            CurrentPage.PlayShowSound();
            obj.Show(obj);
            CurrentPage = obj as UIPage;
        }
    }

    public override K Show<K>()
    {
        K page = Get<K>();
        Show((UIObject)page);
        return page;
    }

    // Nested Types
    public delegate void PageChangedDelegate(UIObject current);
}
