/*
 * Shows customization items of one equipment group as a grid inside a scrolling list, building
 * item views only for rows inside the scroller's visible band. OnCreate fetches and sorts the
 * group's items, sizes the section to fit all rows, creates this section's own view pool under the
 * items container, and records the scroller's top and bottom in world space. OnScroll, reached
 * from OnShow and OnRefreshData, returns off-screen views to the pool and places visible ones
 * through InstantiateItem, which OnInstantiate also calls per phase. Clicking an item equips it,
 * synchronizes with the server and asks the tabs page to refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniGolf.UI;

public class UICustomizationEquipmentSectionSimple : UIScrollableArea
{
	[SerializeField] private Text tfSectionName;
	[SerializeField] private UICustomizationItem UIItemPrefab;
	[SerializeField] private Transform itemsContainer;
    [SerializeField] private RectTransform titleContainer;
    [SerializeField] private RectTransform footerContainer;
	
	[Header("Disposition Settings")]
	[SerializeField] private Vector2 spacing = new Vector2(35, 40);
	[SerializeField] private float baseXDistance = 90;
	[SerializeField] private float baseYDistance = 30;
	[SerializeField] private int columnCount = 3;

	private CharacterCustomizationModelSO.EquipmentUIGroups myType;
	private UIRoyaleScroller scrollerReference;
	/// <summary>
	/// Owned by this section and created in OnCreate with itemsContainer, so placing a view needs
	/// no reparenting.
	/// </summary>
	private QueuePool<UICustomizationItem> equipPool;
    private RectTransform myRectTransform;
    private Vector3 elementSize;
    private UICustomizationTabsPage customizationTabsPage;
    private float startPosY;
    private float endPosY;

	/// <summary>
	/// Items of myType sorted by descending UI sorting value; the data index plus one gives the
	/// grid index.
	/// </summary>
	private List<CustomizationItemData> allItemData = new List<CustomizationItemData>();
	private List<UICustomizationItem> itemPrefabList = new List<UICustomizationItem>();
    /// <summary>
    /// Scratch list so OnScroll doesn't remove from itemPrefabList while iterating it.
    /// </summary>
    private List<UICustomizationItem> toRemove = new List<UICustomizationItem>();
    
    public override void OnCreate(object data, UIRoyaleScroller royaleScrollerReference)
    {
        scrollAnchor = 1f;
        scrollerReference = royaleScrollerReference;
		// With null data the method returns before the group, item list, section size, pool and
		// scroll bounds are set.
		if(data == null)
			return;
		myType = (CharacterCustomizationModelSO.EquipmentUIGroups) data;
        
        customizationTabsPage = UIManager.Instance.Get<UICustomizationTabsPage>();
		InitData();

        
        myRectTransform = GetComponent<RectTransform>();

        RectTransform prefabRectTransform = UIItemPrefab.GetComponent<RectTransform>();
        elementSize = prefabRectTransform.sizeDelta;

        // Ceiling division: 5 items in 3 columns gives (5 + 2) / 3 = 2 rows, so the height is one
        // gap of spacing.y, two item heights, and the title and footer heights.
        var rowCount = ((allItemData.Count + columnCount - 1) / columnCount);
        var spacingHeight = (spacing.y * (rowCount - 1));
        var sectionHeight = spacingHeight + (rowCount * elementSize.y) + titleContainer.sizeDelta.y + footerContainer.sizeDelta.y;
        myRectTransform.sizeDelta = new Vector2(myRectTransform.sizeDelta.x, sectionHeight);

		tfSectionName.text = LocalizationManager.Instance.GetLocaleString("customizations_category_" + myType.ToString().ToLower());

		// Created only when absent, so a repeated OnCreate keeps the existing pool.
		if(equipPool == null)
			equipPool = new QueuePool<UICustomizationItem>(UIItemPrefab, itemsContainer, 0);
        
        RectTransform scrollerRect = scrollerReference.GetComponent<RectTransform>();
        startPosY = scrollerRect.rect.yMax;
        endPosY = scrollerRect.rect.yMin;
        endPosY = scrollerRect.TransformPoint(new Vector3(0, endPosY, 0)).y;
        startPosY = scrollerRect.TransformPoint(new Vector3(0, startPosY, 0)).y;
	}

    public override void OnDestroying()
    {
        // Views still placed in the grid are destroyed here instead of being returned to the pool.
        for (int i = 0; i < itemPrefabList.Count; i++)
        {
            GameObject obj = itemPrefabList[i].gameObject;
            Destroy(obj);
        }
        itemPrefabList.Clear();
    }

    public override void OnHide()
    {
        for (int i = 0; i < itemPrefabList.Count; i++)
        {
            equipPool.ReleaseItem(itemPrefabList[i]);
        }
        itemPrefabList.Clear();
	}

	public override bool OnInstantiate(int phase)
	{
        // Places the item at this 0-based data index and returns true when the caller should stop:
        // past the end, below the visible band, or at the last item.
        return InstantiateItem(phase);
    }

    public override void OnRefreshData(object data)
    {
        // Only re-sorts the list fetched in OnCreate; no items are fetched again. The views are
        // then released and rebuilt by OnScroll in the new order.
        allItemData.Sort((x, y) => -x.GetUISortingValue().CompareTo(y.GetUISortingValue()));

        tfSectionName.text = LocalizationManager.Instance.GetLocaleString("customizations_category_" + myType.ToString().ToLower());

        for (int i = 0; i < itemPrefabList.Count; i++)
        {
            equipPool.ReleaseItem(itemPrefabList[i]);
        }
        itemPrefabList.Clear();

        OnScroll(0, 0);
    }

    public override void OnScroll(float from, float to)
    {
        toRemove.Clear();
        for (int i = 0; i < itemPrefabList.Count; i++)
        {
            if (IsOut(GetItemPositionByIndex(itemPrefabList[i].IndexInScroller).y))
            {
                toRemove.Add(itemPrefabList[i]);
            }
        }
        for (int i = 0; i < toRemove.Count; i++)
        {
            itemPrefabList.Remove(toRemove[i]);
            equipPool.ReleaseItem(toRemove[i]);
        }
        // Instantiate items
        int firstBoundary = 1;
        // Finds the first visible grid index; it defaults to 1 when no row is visible, and then
        // InstantiateItem returns true at its IsOut check without creating anything.
        for (int i = 1; i <= allItemData.Count; i++)
        {
            if (!IsOut(GetItemPositionByIndex(i).y))
            {
                firstBoundary = i;
                break;
            }
        }
        while (!InstantiateItem(firstBoundary - 1))
        {
            firstBoundary++;
        }
    }

    public override bool OnShow(int phase = 0, bool fromAbove = true)
    {
        OnScroll(0, 0);
		return true;
	}

	private bool InstantiateItem(int phase)
	{
        if (phase >= allItemData.Count)
            return true;
        int it = phase + 1;
        // A slot that already has a view is skipped, and the loop goes on unless this is the last
        // item.
        if (IsAlreadyIn(it))
            return phase >= allItemData.Count - 1;
        Vector2 position = GetItemPositionByIndex(it);
        // Returning true at the first slot outside the band ends OnScroll's loop, since later
        // indices lie in the same row or below it.
        if (IsOut(position.y))
            return true;

        UICustomizationItem instance = equipPool.GetItemFromPool();
        instance.Setup(allItemData[phase], null);
        // Handlers are cleared first so a recycled view calls only ItemReleased, once.
        instance.OnClick = null;
        instance.OnClick += ItemReleased;
        instance.IndexInScroller = it;
        RectTransform rectTransformInstance = instance.GetComponent<RectTransform>();
        instance.transform.SetAsLastSibling();
        rectTransformInstance.anchorMin = new Vector2(0, 1);
        rectTransformInstance.anchorMax = new Vector2(0, 1);
        rectTransformInstance.pivot = new Vector2(0, 1);
        rectTransformInstance.anchoredPosition = position;

        itemPrefabList.Add(instance);

        return phase >= allItemData.Count - 1;
    }

    private void InitData()
    {
		// Replaces the list with the manager's filtered items for myType, then sorts them in
		// descending order of GetUISortingValue.
		allItemData = Manager<CharacterCustomizationManager>.Get().GetFilteredItems(CharacterFilterFlag.Ball, myType, false, false, false);
		allItemData.Sort((x, y) => -x.GetUISortingValue().CompareTo(y.GetUISortingValue()));
    }

    private Vector2 GetItemPositionByIndex(int index)
    {
        // Same 1-based mapping as the clubs section: with 3 columns, index 6 gives row 2 and
        // remainder 0, which becomes column 3.
        int row = Mathf.CeilToInt(index / (float)columnCount);
        int col = index % columnCount;
        if(col == 0) col = columnCount;
        
        float yPos = -baseYDistance - (elementSize.y + spacing.y) * (row - 1);
        float xPos = baseXDistance + (elementSize.x + spacing.x) * (col - 1);

        return new Vector2(xPos, yPos);
    }

    private bool IsOut(float anchoredPosY)
    {
        float yPos = myRectTransform.TransformPoint(new Vector3(0, anchoredPosY, 0)).y;
        // Inside means the section-local y, converted to world y, lies between the scroller's
        // bottom minus 0.5 and its top plus 3.5.
        return !(yPos >= endPosY - 0.5f && yPos <= startPosY + 3.5f);
    }

    private bool IsAlreadyIn(int index)
    {
        for (int i = 0; i < itemPrefabList.Count; i++)
        {
            if (itemPrefabList[i].IndexInScroller == index)
                return true;
        }
        return false;
    }

    public void ItemReleased(UICustomizationItem itemConfig)
	{
		// Equips the clicked item and synchronizes the player's customization data with the server
		// before the views are refreshed.
		Manager<PlayerCustomizationDataManager>.Get().Equip(1, itemConfig.ItemData.ID);
		Manager<PlayerCustomizationDataManager>.Get().SynchServer();


		// Each placed view refreshes its status so all of them show the new equip state.
		for (int i = 0; i < itemPrefabList.Count; i++)
		{
			itemPrefabList[i].SetupStatus();
		}
        
        PlayerData.Instance.UserProducts.UpdateNewItems(itemConfig.ItemData.ID);

        // Updates the Effects tab counter and the equipped-items display on the tabs page.
        customizationTabsPage.RequestCounterUpdate(UICustomizationTabsPage.CustomizationTabs.Effects);
        customizationTabsPage.RequestEquippedItemsUpdate();
    }
}
