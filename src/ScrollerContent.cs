/*
 * Drives a recycled list view in which a fixed pool of item objects, held by the scroller
 * controller, stands in for any number of entries. FillScroller starts a coroutine that measures
 * how many items fit in the viewport, creates any missing pool items over several frames, and then
 * hands the entry count to the controller. Initialize subscribes Signal_OnActualItemChanged to the
 * controller's index-changed event, and it moves pool items from one end of the pool to the other
 * and gives each its new entry index. The fillingScroller flag blocks that handler during a fill,
 * and prevActualItemIdx is reset to -1 so the first signal after a fill lays out the whole pool.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScrollerContent<T> : MonoBehaviour
{
    public delegate void OnSetupItemDelegate(GameObject item, int idx);

    public OnSetupItemDelegate OnSetupItem;

    public GameObject itemPrefab;

    [SerializeField]
    private ScrollerController scrollerController;

    [SerializeField]
    private int scrollerPlus = 4;

    private int howManyItemsOnScroller = -1;
    private System.Collections.Generic.List<T> scrollerEntries;
    private bool disactivateItemsOutOfScrollBackup;

    public float HowManyItemsOnScreen
    {
        get
        {
            if (!initialized)
                Initialize();

            return howManyItemsOnScreen;
        }
    }

    private float howManyItemsOnScreen = 0;

    public bool FillingScroller
    {
        get { return fillingScroller; }
    }

    private bool fillingScroller = false;

    // signal: scroller actual item id has changed
    public void Signal_OnActualItemChanged(int idx)
    {
        if (fillingScroller)
            return;

        // First signal after a fill: every pool slot i gets entry idx + i - scrollerPlus. With 5
        // items on screen and scrollerPlus 4 the pool holds 13, so idx 10 fills entries 6 to 18.
        if (prevActualItemIdx < 0)
        {
            for (var i = 0; i < howManyItemsOnScroller; i += 1)
            {
                var itemIdx = i;
                var newIdx = (idx + i) - scrollerPlus;

                var go = scrollerController.GetItemFromPool(itemIdx, false);
                SetupScrollerObject(go, newIdx);
            }
        }
        else if (prevActualItemIdx > idx)
        {
            // Scrolling back: the last pool item moves to the front once per step and gets the
            // entry just above the current range. From 10 to 8 it sets entries 10-0-4-1 = 5, then
            // 4, giving the range 4 to 16.
            var diff = prevActualItemIdx - idx;

            for (var i = 0; i < diff; i += 1)
            {
                var go = scrollerController.GetItemFromPool(howManyItemsOnScroller - 1, false);
                scrollerController.ItemsPool().RemoveAt(howManyItemsOnScroller - 1);
                scrollerController.ItemsPool().Insert(0, go);

                var newIdx = (prevActualItemIdx - i - scrollerPlus) - 1;
                SetupScrollerObject(go, newIdx);
            }
        }
        else if (idx > prevActualItemIdx)
        {
            // Scrolling forward: the first pool item moves to the end once per step and gets the
            // entry just past the range. From 10 to 12 it sets entries 10+0+5+4 = 19, then 20,
            // giving the range 8 to 20.
            var diff = idx - prevActualItemIdx;

            for (var i = 0; i < diff; i += 1)
            {
                var go = scrollerController.GetItemFromPool(0, false);

                scrollerController.ItemsPool().RemoveAt(0);
                scrollerController.ItemsPool().Add(go);

                var newIdx = prevActualItemIdx + i + (int)howManyItemsOnScreen + scrollerPlus;
                SetupScrollerObject(go, newIdx);
            }
        }

        prevActualItemIdx = idx;
    }

    private void SetupScrollerObject(GameObject go, int index)
    {
        // Indices outside the entry list park the item at the position for index -5 and skip
        // OnSetupItem, so pool slots past either end of the list stay off screen.
        if (index < 0 || index >= scrollerEntries.Count)
        {
            // position outside visible area
            go.transform.localPosition = scrollerController.IdxToLocalPosition(-5);
            return;
        }


        go.transform.localPosition = scrollerController.IdxToLocalPosition(index);
        // OnSetupItem is called without a null check, so it must be assigned before any in-range
        // entry is laid out.
        OnSetupItem(go, index);
    }

    private bool initialized = false;

    private void Initialize()
    {
        if (!initialized)
        {
            disactivateItemsOutOfScrollBackup = scrollerController.disactivateItemsOutOfScroll;

            var corners = new Vector3[4];
            var rt = scrollerController.GetComponent<RectTransform>();
            rt.GetWorldCorners(corners);

            // World corners run clockwise from bottom-left, so corners 1 and 0 give the
            // world-space height. Dividing by the canvas parent scale turns it into canvas units.
            var height = (corners[1].y - corners[0].y);
            var scale = UIManager.Instance.CanvasForeground.parent.localScale.y;

            // Viewport height over item pitch, truncated: 1000 units with item size 90 and spacing
            // 10 gives 10 items on screen.
            howManyItemsOnScreen = height / scale / (scrollerController.itemSize + scrollerController.itemsSpace);
            howManyItemsOnScreen = (int)howManyItemsOnScreen;

            scrollerControllerHeight = (height * 0.5f) / scale;

            // The handler is registered by its name as a string, so this has to match the method
            // name.
            scrollerController.onActualItemIdxChanged.AddTarget(gameObject, "Signal_OnActualItemChanged");
            initialized = true;
        }
    }

    private float scrollerControllerHeight;

    public void FillScroller(System.Collections.Generic.List<T> _scrollerEntries, int actualItemIdx = 0)
    {
        this.scrollerEntries = _scrollerEntries;

        StopFillScrollerCoroutine();

        this.fillScrollerCoroutine = StartCoroutine(FillScrollerCoroutine(scrollerEntries, actualItemIdx));
    }

    private System.Collections.IEnumerator FillScrollerCoroutine(System.Collections.Generic.List<T> scrollerEntries, int actualItemIdx)
    {
        if (!initialized)
        {
            Initialize();
        }

        fillingScroller = true;
        scrollerController.snappingOn = false;
        // Snapping and out-of-scroll deactivation are switched off, and the content is hidden,
        // while the pool is rebuilt. They are turned back on once the loop ends.
        scrollerController.disactivateItemsOutOfScroll = false;
        scrollerController.scrollerContent.SetActive(false);

        scrollerController.offset = (int)(scrollerControllerHeight - (scrollerController.itemSize * 0.5f));

        prevActualItemIdx = -1;

        yield return null;

        int howMany = scrollerEntries.Count;
        int howManyChild = scrollerController.ItemsPoolSize();

        // The pool covers the visible items plus a margin of scrollerPlus items on each side.
        howManyItemsOnScroller = (int)howManyItemsOnScreen + scrollerPlus + scrollerPlus;

        int totScrollerEntries = scrollerEntries.Count;
        int tot = Mathf.Max(howManyItemsOnScroller, totScrollerEntries);

        int itemsCount = 0;
        int cc = 0;
        for (int i = 0; i < tot; i++)
        {
            itemsCount ++;

            if (i < howManyItemsOnScroller)
            {
                // The pool only grows: items already in it are reused, and new ones are created
                // only for the slots beyond its current size.
                if (i >= howManyChild)
                {
                    GameObject item = GameObject.Instantiate(itemPrefab.gameObject, scrollerController.transform.localPosition, Quaternion.identity);
                    item.name = "item" + itemsCount;
                    item.transform.SetParent(scrollerController.scrollerContent.GetComponent<RectTransform>(), false);

                    RectTransform rt = item.GetComponent<RectTransform>();
                    rt.anchoredPosition = new Vector2();

                    rt.localScale = Vector3.one;
                    rt.sizeDelta = new Vector2(rt.sizeDelta.x, scrollerController.itemSize);
                    cc++;
                }
            }

            // After more than 12 new items it yields a frame, which spreads the instantiation cost
            // over several frames.
            if (i < howMany - 1 && cc > 12)
            {
                yield return null;
                cc = 0;
            }
        }
        scrollerController.scrollerContent.SetActive(howMany > 0);
        scrollerController.snappingOn = true;

        scrollerController.disactivateItemsOutOfScroll = disactivateItemsOutOfScrollBackup;
        scrollerController.Init(howMany);

        fillingScroller = false;
        if (itemsCount > 0)
        {
            // A starting index outside the entry list falls back to entry 0.
            scrollerController.SetScrollActualItemIdx(actualItemIdx < howMany && actualItemIdx >= 0 ? actualItemIdx : 0);
        }
        fillScrollerCoroutine = null;
    }

    private Coroutine fillScrollerCoroutine;

    private int prevActualItemIdx = -1;

    /// <summary>
    /// Stopping mid-fill restores the backed-up deactivation flag, clears fillingScroller and shows
    /// the content again, so the controller is not left in its filling state.
    /// </summary>
    public void StopFillScrollerCoroutine()
    {
        if (fillScrollerCoroutine != null)
        {
            StopCoroutine(fillScrollerCoroutine);
            fillScrollerCoroutine = null;
            fillingScroller = false;
            scrollerController.disactivateItemsOutOfScroll = disactivateItemsOutOfScrollBackup;
            scrollerController.scrollerContent.SetActive(true);
        }
    }

    private void OnDisable()
    {
        // Stops a fill that is still running when the component is disabled.
        this.StopFillScrollerCoroutine();
    }
}
