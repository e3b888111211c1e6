/*
 * Shows one terrain's clubs as a grid inside a scrolling list, creating item views only for rows
 * that fall inside the scroller's visible band. OnCreate filters and sorts the clubs, sizes the
 * section to fit every row, and records the scroller's top and bottom in world space. OnShow and
 * OnRefreshData then run OnScroll, which returns off-screen views to the tabs page's shared club
 * pool and places visible ones through InstantiateClubsItem. Grid slots use 1-based indices while
 * allItemData is 0-based, so a slot index is the data index plus one. Clicks on items equip or
 * upgrade clubs through the managers and ask the tabs page to refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICustomizationClubsSectionSimple : UIScrollableArea
{
	[SerializeField] private Text tfSectionName;
	[SerializeField] private UIClubItem UIClubItemPrefab;
	[SerializeField] private Transform itemsContainer;
    [SerializeField] private RectTransform titleContainer;
    [SerializeField] private RectTransform footerContainer;
	
	[Header("Disposition Settings")]
	[SerializeField] private Vector2 spacing = new Vector2(35, 40);
	[SerializeField] private float baseXDistance = 90;
	[SerializeField] private float baseYDistance = 30;
	[SerializeField] private int columnCount = 3;

	private TerrainType myTerrainType;
	private UIRoyaleScroller scrollerReference;
    private RectTransform myRectTransform;
    private Vector3 elementSize;
    private UICustomizationTabsPage customizationTabsPage;
    /// <summary>
    /// World-space y of the scroller's top and bottom edges, set in OnCreate; IsOut compares item
    /// positions against them.
    /// </summary>
    private float startPosY;
    private float endPosY;

	/// <summary>
	/// Clubs of myTerrainType sorted by descending UI sorting value; an item's grid index is its
	/// position here plus one.
	/// </summary>
	private List<Club> allItemData = new List<Club>();
	private List<UIClubItem> itemPrefabList = new List<UIClubItem>();
    /// <summary>
    /// Scratch list reused by OnScroll so items are not removed from itemPrefabList while it is
    /// being iterated.
    /// </summary>
    private List<UIClubItem> toRemove = new List<UIClubItem>();
    
    public override void OnCreate(object data, UIRoyaleScroller royaleScrollerReference)
    {
        scrollAnchor = 1f;
        scrollerReference = royaleScrollerReference;
		// With null data the method returns before the terrain, club list, section size and scroll
		// bounds are set.
		if(data == null)
			return;
		myTerrainType = (TerrainType) data;

        customizationTabsPage = UIManager.Instance.Get<UICustomizationTabsPage>();
        // Subscribed so an upgrade of the equipped club, raised by the tabs page, reaches matching
        // visible items through EquippedClubUpgraded.
        customizationTabsPage.OnEquippedClubUpgrade += EquippedClubUpgraded;

		InitData();
        
        myRectTransform = GetComponent<RectTransform>();

        RectTransform prefabRectTransform = UIClubItemPrefab.GetComponent<RectTransform>();
        elementSize = prefabRectTransform.sizeDelta;

        // Ceiling division: 7 clubs in 3 columns gives (7 + 2) / 3 = 3 rows, so the height is 2
        // gaps of spacing.y plus 3 item heights plus the title and footer heights.
        var rowCount = ((allItemData.Count + columnCount - 1) / columnCount);
        var spacingHeight = (spacing.y * (rowCount - 1));
        var sectionHeight = spacingHeight + (rowCount * elementSize.y) + titleContainer.sizeDelta.y + footerContainer.sizeDelta.y;
        myRectTransform.sizeDelta = new Vector2(myRectTransform.sizeDelta.x, sectionHeight);

		tfSectionName.text = LocalizationManager.Instance.GetLocaleString("terrain_" + myTerrainType.ToString().ToLower() + "_tier");

        
        // The scroller rect's top and bottom are converted from its local space to world y so they
        // can be compared with the item points that IsOut converts.
        RectTransform scrollerRect = scrollerReference.GetComponent<RectTransform>();
        startPosY = scrollerRect.rect.yMax;
        endPosY = scrollerRect.rect.yMin;
        endPosY = scrollerRect.TransformPoint(new Vector3(0, endPosY, 0)).y;
        startPosY = scrollerRect.TransformPoint(new Vector3(0, startPosY, 0)).y;
	}

    public override void OnDestroying()
    {
        itemPrefabList.Clear();
    }

    public override void OnHide()
    {
        // Hands every placed view back to the shared pool owned by the tabs page.
        for (int i = 0; i < itemPrefabList.Count; i++)
        {
            customizationTabsPage.clubPool.ReleaseItem(itemPrefabList[i]);
        }
        itemPrefabList.Clear();
	}

	public override bool OnInstantiate(int phase)
	{
		// No views are built in phases here; they appear only when OnShow or OnScroll runs.
		return true;
    }

    public override void OnRefreshData(object data)
    {
        // Rebuilds the same filtered, sorted list as InitData from the manager's current clubs.
        List<Club> clubs = Manager<ClubsManager>.Instance.GetClubList();
        allItemData.Clear();
        for (int i = 0; i < clubs.Count; i++)
        {
            if(clubs[i].Config.Terrain == myTerrainType)
                allItemData.Add(clubs[i]);
        }
        allItemData.Sort((x, y) => -x.GetUISortingValue().CompareTo(y.GetUISortingValue()));

        tfSectionName.text = LocalizationManager.Instance.GetLocaleString("terrain_" + myTerrainType.ToString().ToLower() + "_tier");

        // All views are released so that OnScroll recreates the visible ones in the new order.
        for (int i = 0; i < itemPrefabList.Count; i++)
        {
            customizationTabsPage.clubPool.ReleaseItem(itemPrefabList[i]);
        }
        itemPrefabList.Clear();

        OnScroll(0, 0);
    }

    public override void OnScroll(float from, float to)
    {
        // First pass: collect and release views whose grid row now lies outside the scroller band.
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
            customizationTabsPage.clubPool.ReleaseItem(toRemove[i]);
        }
        // Instantiate items
        int firstBoundary = 1;
        // Finds the first grid index whose row is visible; if none is, firstBoundary stays 1 and
        // the first InstantiateClubsItem call returns true at its IsOut check, creating nothing.
        for (int i = 1; i <= allItemData.Count; i++)
        {
            if (!IsOut(GetItemPositionByIndex(i).y))
            {
                firstBoundary = i;
                break;
            }
        }
        // Walks data indices from the first visible one until InstantiateClubsItem reports the end
        // of the data or a slot below the band.
        while (!InstantiateClubsItem(firstBoundary - 1))
        {
            firstBoundary++;
        }
    }

    public override bool OnShow(int phase = 0, bool fromAbove = true)
    {
        OnScroll(0, 0);
		return true;
	}

    /// <summary>
    /// phase is the 0-based data index and the returned bool means stop; a slot that already has a
    /// view is skipped without creating another.
    /// </summary>
    private bool InstantiateClubsItem(int phase)
    {
        if (phase >= allItemData.Count)
            return true;
        int it = phase + 1;
        if (IsAlreadyIn(it))
            return phase >= allItemData.Count - 1;
        Vector2 position = GetItemPositionByIndex(it);
        if (IsOut(position.y))
            return true;

        UIClubItem instance = customizationTabsPage.clubPool.GetItemFromPool();
        // The pool is shared through the tabs page, so the view is moved under this section's
        // container and its scale is reset to one after reparenting.
        instance.transform.SetParent(itemsContainer);
        instance.Setup(allItemData[phase], false, false);
        // Handlers are cleared before subscribing so a recycled view raises only this section's
        // callbacks, not ones left from earlier use.
        instance.OnClick = null;
        instance.OnUpgradeClick = null;
        instance.OnClick += OnClubReleased;
        instance.OnUpgradeClick += ClubUpgraded;
        instance.IndexInScroller = it;
        RectTransform rectTransformInstance = instance.GetComponent<RectTransform>();
        rectTransformInstance.localScale = Vector3.one;
        instance.transform.SetAsLastSibling();
        // A top-left anchor and pivot make anchoredPosition the offset from the section's top-left
        // corner, matching the negative y from GetItemPositionByIndex.
        rectTransformInstance.anchorMin = new Vector2(0, 1);
        rectTransformInstance.anchorMax = new Vector2(0, 1);
        rectTransformInstance.pivot = new Vector2(0, 1);
        rectTransformInstance.anchoredPosition = position;

        itemPrefabList.Add(instance);

        return phase >= allItemData.Count - 1;
    }

    private void InitData()
    {
		List<Club> clubs = Manager<ClubsManager>.Instance.GetClubList();
		for (int i = 0; i < clubs.Count; i++)
		{
			if(clubs[i].Config.Terrain == myTerrainType)
				allItemData.Add(clubs[i]);
		}

		// Negating the comparison sorts in descending order of GetUISortingValue.
		allItemData.Sort((x, y) => -x.GetUISortingValue().CompareTo(y.GetUISortingValue()));
    }

    void OnClubReleased(UIClubItem ClubItemReleased)
	{
		Manager<ClubsManager>.Instance.EquipClub(ClubItemReleased.ClubObj.Config.Id);
        PlayerData.Instance.UserProducts.UpdateNewItems(ClubItemReleased.ClubObj.ID);

		// The clicked view and every placed view are set up again so each reflects the newly
		// equipped club.
		ClubItemReleased.Setup(ClubItemReleased.ClubObj, false, false);
		for (int i = 0; i < itemPrefabList.Count; i++)
		{
			itemPrefabList[i].Setup(itemPrefabList[i].ClubObj, false, false);
		}

        customizationTabsPage.RequestCounterUpdate(UICustomizationTabsPage.CustomizationTabs.Clubs);
        customizationTabsPage.RequestEquippedClubUpdate();
    }

    private void ClubUpgraded(UIClubItem obj)
    {
        customizationTabsPage.RequestCounterUpdate(UICustomizationTabsPage.CustomizationTabs.Clubs);
        customizationTabsPage.RequestEquippedClubUpgrade(obj);
    }

    /// <summary>
    /// Maps a 1-based grid index to a 1-based row and column, where a remainder of 0 means the last
    /// column. With 3 columns, index 4 gives row ceil(4/3) = 2 and column 1, so x = baseXDistance
    /// and y = -baseYDistance - (elementSize.y + spacing.y); index 3 gives row 1, column 3.
    /// </summary>
    private Vector2 GetItemPositionByIndex(int index)
    {
        int row = Mathf.CeilToInt(index / (float)columnCount);
        int col = index % columnCount;
        if(col == 0) col = columnCount;
        
        float yPos = -baseYDistance - (elementSize.y + spacing.y) * (row - 1);
        float xPos = baseXDistance + (elementSize.x + spacing.x) * (col - 1);

        return new Vector2(xPos, yPos);
    }

    private bool IsOut(float anchoredPosY)
    {
        // The y is treated as a local point of this section and converted to world y; it counts as
        // inside when it lies between the scroller's bottom minus 0.5 and its top plus 3.5.
        float yPos = myRectTransform.TransformPoint(new Vector3(0, anchoredPosY, 0)).y;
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

    private void EquippedClubUpgraded(UIClubItem clubItem)
    {
        for (int i = 0; i < itemPrefabList.Count; i++)
        {
            // Matched by club ID rather than by view, so any placed view of the upgraded club is
            // signalled.
            if(itemPrefabList[i].ClubObj.ID == clubItem.ClubObj.ID)
            {
                itemPrefabList[i].Signal_UpgradeClubRemote();
            }
        }
    }
}
