/*
 * Drives the customization screen, which has a clubs tab and an effects tab. Each tab has a
 * scroller of areas: one per terrain type for clubs, and skins, ball trails and hole effects for
 * effects. Each tab also has a row of equipped slots that jump its scroller to an area. Showing
 * the page builds the area configurations in CreateScroller, wires events, fills the slots and
 * badges, selects openingTab and scrolls to AreaToBeShownAtStartUp or the first area; hiding
 * removes the slot subscriptions and resets both scrollers. Tab and slot handlers move the chosen
 * area first, and currentlyFirst, the hash of the shown area's name, makes repeat requests return
 * early. Update fades the selected section's scrollbar in while its content moves and out when it
 * rests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniGolf.UI;

public class UICustomizationTabsPage : UIPage
{
    /// <summary>
    /// Static, so it is shared by every instance; it turns false at the start of the first show and
    /// nothing here sets it back to true.
    /// </summary>
    public static bool FirstShow = true;

    /// <summary>
    /// Name of the scroller area to open on the next show; when non-empty, InvokeShowStart jumps to
    /// it through FakeScrollDelayed. The club area handlers, the clubs tab handler and the effects
    /// tab handler store the area they show here, so reopening the page returns to the last viewed
    /// area.
    /// </summary>
    public static string AreaToBeShownAtStartUp = string.Empty;

    /// <summary>
    /// One entry per tab, looked up by tabType through GetByTab; each entry holds that tab's
    /// scroller, container, badge and button pair.
    /// </summary>
    [SerializeField] private List<CustomizationSectionsData> sectionsData;

    [Header("Your Bag Section")]
    [SerializeField] private RectTransform TabsSelectorTransform;
    /// <summary>
    /// Equipped club slots indexed in parallel with clubTypes: slot i shows the club equipped for
    /// clubTypes[i], and Signal_EquippedClubReleased uses the same index for both lists.
    /// </summary>
    [SerializeField] private List<UIClubItem> EquippedClubs;
    [SerializeField] private GameObject EquippedClubsGO;
    /// <summary>
    /// Equipped item slots indexed in parallel with typeIds.
    /// </summary>
    [SerializeField] private List<UICustomizationItem> EquippedItems;
    [SerializeField] private GameObject EquippedItemsGo;
    [SerializeField] private UITextAutoFit[] clubsSlotTitles;
    [SerializeField] private UITextAutoFit[] itemsSlotTitles;
    [SerializeField] private Color SelectedColor = Color.white;
    [SerializeField] private Color UnSelectedColor = Color.white;
    [SerializeField] private Text ClubsText;
    [SerializeField] private Text BallsText;
    [SerializeField] private Text YourBagText;
    [SerializeField] private float EnterAnimationOffset = 150f;
    [SerializeField] private float EnterAnimationTime = 0.3f;
    [SerializeField] private UIClubItem UIClubItemPrefab;
    [SerializeField] private VerticalLayoutGroup layoutGroupClubs;
    [SerializeField] private VerticalLayoutGroup layoutGroupEffects;
    /// <summary>
    /// Resting heights of TabsSelectorTransform for the effects and clubs tabs;
    /// FakeEnterSectionAnimation starts from one of these plus an offset and settles back on it.
    /// </summary>
    [SerializeField] private float effects_height = 501.2f;
    [SerializeField] private float clubs_height = 351.2f;
    /// <summary>
    /// Spacing given to every scroller area configuration built in CreateScroller.
    /// </summary>
    private float spacing = 60;
    private UIFooter footer;
    private UIHeader header;
    /// <summary>
    /// Hash code of the name of the area now placed first in the active scroller; it is compared
    /// with the requested name's hash so that a repeat request does nothing.
    /// </summary>
    private int currentlyFirst;

    /// <summary>
    /// Type IDs matched against CustomizationItemData.Type.ID, one per entry of EquippedItems: slot
    /// 0 takes type 1, slot 1 type 5 and slot 2 type 6.
    /// </summary>
    private int[] typeIds = new int[] { 1, 5, 6 };

    /// <summary>
    /// Order of terrain types used both for the club scroller areas and for the equipped club
    /// slots; an int terrainType from a slot is an index into this list, not an enum value.
    /// </summary>
    private List<TerrainType> clubTypes = new List<TerrainType>()
    {
        TerrainType.Grass,
        TerrainType.Sand,
        TerrainType.Ice,
        TerrainType.Jungle
    };

    /// <summary>
    /// Size of TabsSelectorTransform captured in Start; only its x is reused, and the height is
    /// replaced per tab.
    /// </summary>
    private Vector2 initialTabSectionSize;

    public CustomizationTabs openingTab;

    /// <summary>
    /// Raised with the slot whose upgrade button was clicked, relayed by EquippedClubUpgraded.
    /// </summary>
    public Action<UIClubItem> OnEquippedClubUpgrade;

    /// <summary>
    /// Pool of club item views, created on the first show with this page's transform as parent.
    /// </summary>
    public QueuePool<UIClubItem> clubPool;

    /// <summary>
    /// Area configurations per tab, rebuilt on every CreateScroller call; the presence of a key
    /// marks that the tab's scroller has already received its first Configure call there.
    /// </summary>
    private Dictionary<CustomizationTabs, List<ScrollableAreaConfiguration>> scrollableConfigurationsByTab
        = new Dictionary<CustomizationTabs, List<ScrollableAreaConfiguration>>();

    /// <summary>
    /// Scrollbar group and scroll content of the selected section, filled by UpdateCachedScrollbar
    /// and read every frame by Update.
    /// </summary>
    private CanvasGroup cachedCanvasGroup;
    private RectTransform cachedScrollContent;
    private Vector2 previousPosition = Vector2.zero;
    private float alphaSpeed = 5;

    /// <summary>
    /// Localization keys for the club slot titles, matched by index with clubsSlotTitles;
    /// SetupTitles reads one key per title, so neither title array may be longer than its key
    /// array.
    /// </summary>
    private string[] displayedClubs = new string[]
    {
        "grass_terrain_type",
        "sand_terrain_type",
        "ice_terrain_type",
        "jungle_terrain_type"
    };
    private string[] displayedItems = new string[]
    {
        "customizations_category_ball",
        "customizations_category_trail",
        "customizations_category_hole"
    };

    protected override void InvokeShowStart()
    {
        FirstShow = false;
        base.InvokeShowStart();

        if (header == null)
        {
            header = UIManager.Instance.Get<UIHeader>();
        }
        UIManager.Instance.Show<UIHeader>();
        header.SetupLayout(UIHeader.Layout.ShowPageName);
        header.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("menu_customize"));

        if (clubPool == null)
        {
            clubPool = new QueuePool<UIClubItem>(UIClubItemPrefab, transform, 8);
        }

        CreateScroller();
        // Removing the handler before adding it keeps a single subscription across repeated shows,
        // since hiding does not remove it.
        Manager<ClubsManager>.Instance.OnClubDataUpdate -= OnClubUpgradeSuccessfully;
        Manager<ClubsManager>.Instance.OnClubDataUpdate += OnClubUpgradeSuccessfully;

        if (footer == null)
        {
            footer = UIManager.Instance.Get<UIFooter>();
        }
        if (!footer.gameObject.activeSelf)
        {
            UIManager.Instance.Show<UIFooter>();
        }
        footer.SelectButton(FooterButtonIds.CUSTOMIZATION);
        footer.HideFreeRewards();

        // These subscriptions are removed again in InvokeHideEnd; the two loops must stay paired,
        // or each show would add another handler per slot.
        for (int i = 0; i < EquippedClubs.Count; i++)
        {
            EquippedClubs[i].OnUpgradeClick += EquippedClubUpgraded;
        }

        ClubsText.text = LocalizationManager.Instance.GetLocaleString("equipment_category_clubs");
        BallsText.text = LocalizationManager.Instance.GetLocaleString("customizations_category_skins");
        YourBagText.text = LocalizationManager.Instance.GetLocaleString("customize_your_bag");

        // Both slot groups are filled before the tab is chosen, so whichever group becomes visible
        // is current.
        UpdateEquippedClubs();
        UpdateEquippedItems();

        SetupTitles();

        //GROUPS SETUP SECTION
        if(openingTab == CustomizationTabs.Clubs)
        {
            // Only the opening tab's slot group is shown; an openingTab of Skins or Trails matches
            // neither branch and leaves both groups and the label colors as they were.
            if(!EquippedClubsGO.activeSelf)
            {
                EquippedClubsGO.SetActive(true);
            }
            if(EquippedItemsGo.activeSelf)
            {
                EquippedItemsGo.SetActive(false);
            }
            ClubsText.color = SelectedColor;
            BallsText.color = UnSelectedColor;
        }
        else if(openingTab == CustomizationTabs.Effects)
        {
            if (EquippedClubsGO.activeSelf)
            {
                EquippedClubsGO.SetActive(false);
            }
            if (!EquippedItemsGo.activeSelf)
            {
                EquippedItemsGo.SetActive(true);
            }
            ClubsText.color = UnSelectedColor;
            BallsText.color = SelectedColor;
        }

        //TABS SETUP SECTION
        for (int i = 0; i < sectionsData.Count; i++)
        {
            // Every section is hidden and deselected first; only the opening tab's section is
            // enabled again below.
            sectionsData[i].container.SetActive(false);
            sectionsData[i].SetSelected(false);
        }

        ParseCountFeedback();

        // GetByTab falls back to the first entry of sectionsData when no entry has the requested
        // tab.
        CustomizationSectionsData section = GetByTab(openingTab);
        section.container.SetActive(true);
        section.SetSelected(true);

        //SCROLLER SetupSection
        if (!string.IsNullOrEmpty(AreaToBeShownAtStartUp))
        {
            // A stored area name takes priority: FakeScrollDelayed moves that area first and
            // animates, and the reset to the first area is skipped.
            StartCoroutine(FakeScrollDelayed());
        }
        else
        {
            // Without a stored area, the scroller shows its first area and currentlyFirst takes
            // that area's name hash, Grass for clubs and skins for effects, matching the first
            // configuration CreateScroller adds to each tab.
            section.royaleScrollerRef.SetAsFirstSibling(0);
            if (openingTab == CustomizationTabs.Clubs)
            {
                currentlyFirst = TerrainType.Grass.ToString().GetHashCode();
            }
            else if (openingTab == CustomizationTabs.Effects)
            {
                currentlyFirst = CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString().GetHashCode();
            }
        }

        //CUSTOMIZATION SEGMENT SELECTION
        TabsSelectorTransform.SetParent(section.royaleScrollerRef.MyScrollerContent);
        // The selector is reparented into the scroller content and placed first, ahead of the
        // areas; every area switch repeats SetAsFirstSibling after moving an area first, so the
        // selector stays at the top.
        TabsSelectorTransform.SetAsFirstSibling();

        //FORCE UPDATE SECTION
        if (string.IsNullOrEmpty(AreaToBeShownAtStartUp))
        {
            // The forced scroll waits a frame in DelayedForceScroll. Only the clubs branch selects
            // slot 0 and stores Grass as the area to restore, so the effects branch leaves
            // AreaToBeShownAtStartUp empty.
            if (openingTab == CustomizationTabs.Clubs)
            {
                StartCoroutine(DelayedForceScroll(section.royaleScrollerRef, TerrainType.Grass.ToString()));
                EquippedClubs[0].SetSelected(true);
                AreaToBeShownAtStartUp = TerrainType.Grass.ToString();
            }
            else if (openingTab == CustomizationTabs.Effects)
            {
                StartCoroutine(DelayedForceScroll(section.royaleScrollerRef, CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString()));
            }
        }

        GolfAnalytics.Instance.OnCustomizationEnter(openingTab);

        // The static animation counter starts from zero on every show.
        ResetAnimationCounter();
    }
    protected override void InvokeHideEnd()
    {
        for (int i = 0; i < EquippedClubs.Count; i++)
        {
            EquippedClubs[i].OnUpgradeClick -= EquippedClubUpgraded;
        }

        // Resets the first-area marker to Grass and moves both scrollers back to their first area,
        // so the next show starts from the top unless AreaToBeShownAtStartUp names another area.
        currentlyFirst = TerrainType.Grass.ToString().GetHashCode();
        PlayerData.Instance.UserProducts.FreeNewItems();

        GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.SetAsFirstSibling(0);
        GetByTab(CustomizationTabs.Effects).royaleScrollerRef.SetAsFirstSibling(0);

        base.InvokeHideEnd();
    }
    public override void PlayHideSound()
    {
        base.PlayHideSound();
    }
    /// <summary>
    /// Overrides without calling the base method, so opening this page plays no show sound.
    /// </summary>
    public override void PlayShowSound()
    { }

    /// <summary>
    /// Rebuilds the area lists of both tabs but pushes only the list of openingTab to its scroller:
    /// Configure the first time that tab's key is added, RefreshData afterwards. The other tab's
    /// scroller is configured later by its Release handler if its section was never selected, and
    /// the opening scroller's content is moved back to the origin.
    /// </summary>
    public void CreateScroller()
    {
        //Clubs
        bool firstInitialization = false;

        // Adding the key with a null placeholder records that the clubs list is being built for
        // the first time, so the scroller gets Configure rather than RefreshData.
        if (!scrollableConfigurationsByTab.ContainsKey(CustomizationTabs.Clubs))
        {
            scrollableConfigurationsByTab.Add(CustomizationTabs.Clubs,
                null);
            firstInitialization = true;
        }

        scrollableConfigurationsByTab[CustomizationTabs.Clubs] = new List<ScrollableAreaConfiguration>();
        // Adds one area per terrain type in clubTypes order (Grass, Sand, Ice, Jungle), each named
        // by the enum's string so it can later be addressed by name.
        for (int i = 0; i < clubTypes.Count; i++)
        {
            scrollableConfigurationsByTab[CustomizationTabs.Clubs].Add(
                new ScrollableAreaConfiguration()
                {
                    Prefab = GetByTab(CustomizationTabs.Clubs).scrollableAreaPrefab,
                    Name = clubTypes[i].ToString(),
                    Data = clubTypes[i],
                    Spacing = spacing
                });
        }
                
        if (openingTab == CustomizationTabs.Clubs)
        {
            if (firstInitialization)
            {
                GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.Configure(scrollableConfigurationsByTab[CustomizationTabs.Clubs]);
            }
            else
            {
                GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.RefreshData(scrollableConfigurationsByTab[CustomizationTabs.Clubs]);
            }            
            GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector2.zero;
        }        

        //Effects
        bool firstInitializationEffects = false;
        if (!scrollableConfigurationsByTab.ContainsKey(CustomizationTabs.Effects))
        {
            firstInitializationEffects = true;
            scrollableConfigurationsByTab.Add(CustomizationTabs.Effects,
                null);
        }

        scrollableConfigurationsByTab[CustomizationTabs.Effects] = new List<ScrollableAreaConfiguration>();

        // The effects tab holds three areas, with skins first; the skins area uses the Skins
        // section's prefab, while trails and hole effects use the Effects section's prefab.
        scrollableConfigurationsByTab[CustomizationTabs.Effects].Add(new ScrollableAreaConfiguration()
        {
            Prefab = GetByTab(CustomizationTabs.Skins).scrollableAreaPrefab,
            Name = CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString(),
            Data = CharacterCustomizationModelSO.EquipmentUIGroups.skins,
            Spacing = spacing
        }
        );
        scrollableConfigurationsByTab[CustomizationTabs.Effects].Add(new ScrollableAreaConfiguration()
        {
            Prefab = GetByTab(CustomizationTabs.Effects).scrollableAreaPrefab,
            Name = CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail.ToString(),
            Data = CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail,
            Spacing = spacing
        }
        );
        scrollableConfigurationsByTab[CustomizationTabs.Effects].Add(new ScrollableAreaConfiguration()
        {
            Prefab = GetByTab(CustomizationTabs.Effects).scrollableAreaPrefab,
            Name = CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect.ToString(),
            Data = CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect,
            Spacing = spacing
        }
        );
        if (openingTab == CustomizationTabs.Effects)
        {
            if (firstInitializationEffects)
            {
                GetByTab(CustomizationTabs.Effects).royaleScrollerRef.Configure(scrollableConfigurationsByTab[CustomizationTabs.Effects]);
            }
            else
            {
                GetByTab(CustomizationTabs.Effects).royaleScrollerRef.RefreshData(scrollableConfigurationsByTab[CustomizationTabs.Effects]);
            }           
            GetByTab(CustomizationTabs.Effects).royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector2.zero;
        }
    }
    /// <summary>
    /// Takes a slot index into clubTypes and EquippedClubs, so values outside 0 to 3 throw. Unless
    /// the area is already first, it highlights only the chosen slot. Once the clubs scroller is
    /// idle, it moves that area first, refreshes the data and plays the enter animation; while the
    /// scroller is still generating, Wait repeats this call after it turns idle.
    /// </summary>
    public void Signal_EquippedClubReleased(int terrainType)
    {
        string tabToBeShown = clubTypes[terrainType].ToString();
        // Example: when the Sand slot is tapped twice, the second call finds Sand's hash in
        // currentlyFirst and changes nothing.
        if (tabToBeShown.GetHashCode() == currentlyFirst)
        {
            return;
        }

        for (int i = 0; i < EquippedClubs.Count; i++)
        {
            EquippedClubs[i].SetSelected(false);
        }
        EquippedClubs[terrainType].SetSelected(true);

        if(GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.GetState() != GenerationState.Idle)
        {
            StartCoroutine(Wait(terrainType));
        }
        else
        {
            GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.SetAsFirstSibling(tabToBeShown);
            currentlyFirst = tabToBeShown.GetHashCode();

            TabsSelectorTransform.SetAsFirstSibling();

            GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.RefreshData(scrollableConfigurationsByTab[CustomizationTabs.Clubs]);

            // Stops every coroutine on this page, including any pending Wait or earlier animation,
            // before starting the new animation.
            StopAllCoroutines();
            StartCoroutine(FakeEnterSectionAnimation(EnterAnimationOffset));

            AreaToBeShownAtStartUp = tabToBeShown;
        }
    }

    /// <summary>
    /// Checks the clubs scroller at the end of each frame until it reports Idle, then repeats the
    /// request; a StopAllCoroutines call in another handler ends this wait without a retry.
    /// </summary>
    IEnumerator Wait(int terrainType)
    {
        while (GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.GetState() != GenerationState.Idle)
        {
            yield return new WaitForEndOfFrame();
        }

        Signal_EquippedClubReleased(terrainType);
    }

    /// <summary>
    /// Casts the number straight to EquipmentUIGroups, so the caller passes the enum's numeric
    /// value. Unlike the club variant, it does not wait for an idle scroller, changes no slot
    /// highlight and refreshes no data; it also reports the area to analytics as its
    /// CustomizationTabs equivalent.
    /// </summary>
    public void Signal_EquippedItemReleased(int equipmentType)
    {
        CharacterCustomizationModelSO.EquipmentUIGroups type = ((CharacterCustomizationModelSO.EquipmentUIGroups)equipmentType);
        string tabToBeShown = type.ToString();
        if (tabToBeShown.GetHashCode() == currentlyFirst)
        {
            return;
        }
        GetByTab(CustomizationTabs.Effects).royaleScrollerRef.SetAsFirstSibling(tabToBeShown);
        currentlyFirst = tabToBeShown.GetHashCode();

        TabsSelectorTransform.SetAsFirstSibling();

        GolfAnalytics.Instance.OnCustomizationEnter(ConvertGroupToCustomizationTabs(type));

        StopAllCoroutines();
        StartCoroutine(FakeEnterSectionAnimation(EnterAnimationOffset));

        AreaToBeShownAtStartUp = tabToBeShown;
    }

    /// <summary>
    /// Maps ballTrail to Trails, skins to Skins and holeEffect to Effects; any other group also
    /// reports Skins.
    /// </summary>
    private CustomizationTabs ConvertGroupToCustomizationTabs(CharacterCustomizationModelSO.EquipmentUIGroups equipmentType)
    {
        switch (equipmentType)
        {
            case CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail:
                return CustomizationTabs.Trails;
            case CharacterCustomizationModelSO.EquipmentUIGroups.skins:
                return CustomizationTabs.Skins;
            case CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect:
                return CustomizationTabs.Effects;
            default:
                return CustomizationTabs.Skins;
        }
    }

    /// <summary>
    /// Switches to the clubs tab: it hides the other sections, configures the clubs scroller on
    /// first use and resets it to the Grass area. It then moves the selector into the scroller
    /// content, swaps the slot groups and label colors, refreshes the slots and selects slot 0.
    /// </summary>
    public void Signal_ClubsRelease()
    {
        CustomizationSectionsData section = GetByTab(CustomizationTabs.Clubs);
        // IsSelected reads the selected button's active state, so tapping the tab that is already
        // active does nothing.
        if (section.IsSelected())
        {
            return;
        }

        ResetAnimationCounter();
        openingTab = CustomizationTabs.Clubs;

        ClubsText.color = SelectedColor;
        BallsText.color = UnSelectedColor;

        for (int i = 0; i < sectionsData.Count; i++)
        {
            if (!sectionsData[i].Equals(section))
            {
                sectionsData[i].container.SetActive(false);
                sectionsData[i].SetSelected(false);
            }
        }

        // Configure runs only when the section has never been selected; IsInitialized turns true
        // the first time SetSelected(true) is called on it.
        if (!section.IsInitialized())
        {
            section.royaleScrollerRef.Configure(scrollableConfigurationsByTab[CustomizationTabs.Clubs]);
        }
        section.royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector2.zero;
        section.royaleScrollerRef.SetAsFirstSibling(0);
        currentlyFirst = TerrainType.Grass.ToString().GetHashCode();
        section.container.SetActive(true);
        section.SetSelected(true);

        TabsSelectorTransform.SetParent(section.royaleScrollerRef.MyScrollerContent);
        TabsSelectorTransform.SetAsFirstSibling();
        StartCoroutine(DelayedForceScroll(section.royaleScrollerRef, TerrainType.Grass.ToString()));
        GolfAnalytics.Instance.OnCustomizationTabChange(CustomizationTabs.Clubs);

        if (!EquippedClubsGO.activeSelf)
        {
            EquippedClubsGO.SetActive(true);
        }
        if (EquippedItemsGo.activeSelf)
        {
            EquippedItemsGo.SetActive(false);
        }

        // Points Update's scrollbar fading at the clubs section, which was selected just above.
        UpdateCachedScrollbar();

        UpdateEquippedClubs();
        
        TabsSelectorTransform.sizeDelta = new Vector2(initialTabSectionSize.x, clubs_height);

        for (int i = 0; i < EquippedClubs.Count; i++)
        {
            EquippedClubs[i].SetSelected(false);
        }
        EquippedClubs[0].SetSelected(true);
        AreaToBeShownAtStartUp = TerrainType.Grass.ToString();

        StopAllCoroutines();
        TabsSelectorTransform.sizeDelta = new Vector2(initialTabSectionSize.x, clubs_height);
    }
    /// <summary>
    /// Mirrors Signal_ClubsRelease for the effects tab, resetting to the skins area and sizing the
    /// selector to effects_height. The header currency refresh runs before the early return, so it
    /// happens even when the tab is already selected; this handler does not reset the animation
    /// counter.
    /// </summary>
    public void Signal_EffectsRelease()
    {
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        CustomizationSectionsData section = GetByTab(CustomizationTabs.Effects);
        if (section.IsSelected())
        {
            return;
        }

        openingTab = CustomizationTabs.Effects;
        
        ClubsText.color = UnSelectedColor;
        BallsText.color = SelectedColor;

        for (int i = 0; i < sectionsData.Count; i++)
        {
            if (!sectionsData[i].Equals(section))
            {
                sectionsData[i].container.SetActive(false);
                sectionsData[i].SetSelected(false);
            }
        }

        if (!section.IsInitialized())
        {
            section.royaleScrollerRef.Configure(scrollableConfigurationsByTab[CustomizationTabs.Effects]);
        }
        section.royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector3.zero;
        section.royaleScrollerRef.SetAsFirstSibling(0);
        currentlyFirst = CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString().GetHashCode();
        section.container.SetActive(true);
        section.SetSelected(true);

        TabsSelectorTransform.SetParent(section.royaleScrollerRef.MyScrollerContent);
        TabsSelectorTransform.SetAsFirstSibling();
        StartCoroutine(DelayedForceScroll(section.royaleScrollerRef, CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString()));
        if (EquippedClubsGO.activeSelf)
        {
            EquippedClubsGO.SetActive(false);
        }
        if (!EquippedItemsGo.activeSelf)
        {
            EquippedItemsGo.SetActive(true);
        }
        // Analytics receives Skins, the tab of the area shown first, rather than Effects.
        GolfAnalytics.Instance.OnCustomizationTabChange(CustomizationTabs.Skins);
        AreaToBeShownAtStartUp = CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString();

        UpdateCachedScrollbar();
        UIManager.Instance.Get<UICurrencyFeedback>().StopFeedbackAnimation();
        
        UpdateEquippedItems();

        StopAllCoroutines();
        TabsSelectorTransform.sizeDelta = new Vector2(initialTabSectionSize.x, effects_height);
    }

    /// <summary>
    /// Refreshes the badge of one tab; Skins and Trails get no update here. The clubs count here is
    /// the possible upgrade count alone, while ParseCountFeedback also adds new club products.
    /// </summary>
    public void RequestCounterUpdate(CustomizationTabs tab)
    {
        switch (tab)
        {
            case CustomizationTabs.Clubs:
                {
                    SetCounterForType(CustomizationTabs.Clubs, 
                        Manager<ClubsManager>.Instance.GetPossibleClubsUpgradeCount());
                    break;
                }
            case CustomizationTabs.Skins:
                {
                    break;
                }
            case CustomizationTabs.Effects:
                {
                    SetCounterForType(CustomizationTabs.Effects, CountEffects());
                    break;
                }
        }
    }
    public void RequestEquippedClubUpdate()
    {
        UpdateEquippedClubs();       
    }
    public void RequestEquippedItemsUpdate()
    {
        UpdateEquippedItems();
    }
    /// <summary>
    /// Finds every equipped slot whose club has the same ID as the given item and triggers that
    /// slot's remote upgrade; slots showing other clubs are left alone.
    /// </summary>
    public void RequestEquippedClubUpgrade(UIClubItem clubItem)
    {
        for (int i = 0; i < EquippedClubs.Count; i++)
        {
            if(EquippedClubs[i].ClubObj.ID == clubItem.ClubObj.ID)
            {
                EquippedClubs[i].Signal_UpgradeClubRemote();
            }
        }
    }

    /// <summary>
    /// Searches by tabType in list order; with no match it returns the first entry rather than
    /// null, and an empty list throws ArgumentOutOfRangeException.
    /// </summary>
    private CustomizationSectionsData GetByTab(CustomizationTabs tab)
    {
        for (int i = 0; i < sectionsData.Count; i++)
        {
            if(sectionsData[i].tabType == tab)
            {
                return sectionsData[i];
            }
        }

        return sectionsData[0];
    }

    /// <summary>
    /// Jumps the selector to the tab's resting height plus animOffset, eases it back down over
    /// EnterAnimationTime, then sets the resting height. Example: with clubs_height 351.2 and an
    /// offset of 150, it starts at 501.2 and settles at 351.2 after about 0.3 seconds.
    /// </summary>
    IEnumerator FakeEnterSectionAnimation(float animOffset = 0f)
    {
        float time = 0f;
        float preferedHeight = openingTab == CustomizationTabs.Clubs ? clubs_height : effects_height;
        float finalHeight = preferedHeight + animOffset;
        TabsSelectorTransform.sizeDelta = new Vector2(initialTabSectionSize.x, finalHeight);

        // Turning each layout group off and on again marks it for a rebuild, so the children
        // follow the new selector height.
        layoutGroupClubs.enabled = false;
        layoutGroupClubs.enabled = true;
        layoutGroupEffects.enabled = false;
        layoutGroupEffects.enabled = true;

        while (time <= EnterAnimationTime)
        {
            // Eased from finalHeight by a change of -animOffset over EnterAnimationTime; because
            // time advances by frame deltas, the last eased value rarely lands exactly on the
            // resting height, so that height is set after the loop.
            float newHeight = DALTETEC.Math.DALTETECEasing.EaseOutCubic(time, finalHeight, -animOffset, EnterAnimationTime);
            TabsSelectorTransform.sizeDelta = new Vector2(initialTabSectionSize.x, newHeight);
            time += Time.deltaTime;
            yield return null;
        }

        TabsSelectorTransform.sizeDelta = new Vector2(initialTabSectionSize.x, preferedHeight);
    }

    /// <summary>
    /// Moves the stored startup area first in the opening tab's scroller, then waits for the next
    /// fixed update before playing an enter animation with an offset of 1.
    /// </summary>
    IEnumerator FakeScrollDelayed()
    {
        string dest = AreaToBeShownAtStartUp;
        GetByTab(openingTab).royaleScrollerRef.SetAsFirstSibling(dest);
        currentlyFirst = dest.GetHashCode();

        TabsSelectorTransform.SetAsFirstSibling();
        
        yield return new WaitForFixedUpdate();
        StartCoroutine(FakeEnterSectionAnimation(1f));
    }

    /// <summary>
    /// Waits until the end of the current frame, giving the scroller that frame after configuration
    /// before ForceOnScrollOnArea is called.
    /// </summary>
    IEnumerator DelayedForceScroll(UIRoyaleScroller royale,string area)
    {
        yield return new WaitForEndOfFrame();
        royale.ForceOnScrollOnArea(area);
    }

    /// <summary>
    /// Sets the badges shown when the page opens: clubs counts possible upgrades plus new club
    /// products, and effects counts new trail, hole effect and skin items.
    /// </summary>
    private void ParseCountFeedback()
    {
        SetCounterForType(CustomizationTabs.Clubs, 
            (Manager<ClubsManager>.Instance.GetPossibleClubsUpgradeCount() + CountClubs()));
        SetCounterForType(CustomizationTabs.Effects, CountEffects());
    }
    /// <summary>
    /// Shows the badge with the number when count is positive and hides it for zero or negative
    /// counts. Example: 2 possible upgrades plus 1 new club product gives 3, and the clubs badge
    /// reads 3.
    /// </summary>
    private void SetCounterForType(CustomizationTabs tab, int count)
    {
        CustomizationSectionsData data = GetByTab(tab);
        if (count > 0)
        {
            if (!data.counterGO.activeSelf)
            {
                data.counterGO.SetActive(true);
            }
            data.tfCount.text = count.ToString();
        }
        else
        {
            if (data.counterGO.activeSelf)
            {
                data.counterGO.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Counts the ball-filtered trail and hole effect items that the player's products flag as new,
    /// then adds the skin count from CountSkins.
    /// </summary>
    private int CountEffects()
    {
        UserProducts products = PlayerData.Instance.UserProducts;
        List<CustomizationItemData> data = Manager<CharacterCustomizationManager>.Get()
            .GetFilteredItems(CharacterFilterFlag.Ball,
            CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail, true);
        int count = 0;

        data.AddRange(Manager<CharacterCustomizationManager>.Get()
            .GetFilteredItems(CharacterFilterFlag.Ball,
            CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect, true));

        for (int i = 0; i < data.Count; i++)
        {
            if (products.IsNewItem(data[i].ID))
            {
                count++;
            }
        }

        return count + CountSkins();
    }
    /// <summary>
    /// Counts the entries in the new-items list whose product ID maps to a club or to a club
    /// quantity.
    /// </summary>
    private int CountClubs()
    {
        int count = 0;
        List<int> items = PlayerData.Instance.UserProducts.GetNewItemsList();
        for (int i = 0; i < items.Count; i++)
        {
            if (ProductIdsMapper.ProductIsClub(items[i]) ||
                ProductIdsMapper.ProductIsClubQuantity(items[i]))
            {
                count++;
            }
        }

        return count;
    }
    private int CountSkins()
    {
        UserProducts products = PlayerData.Instance.UserProducts;
        List<CustomizationItemData> data = Manager<CharacterCustomizationManager>.Get()
            .GetFilteredItems(CharacterFilterFlag.Ball,
            CharacterCustomizationModelSO.EquipmentUIGroups.skins, true);
        int count = 0;

        for (int i = 0; i < data.Count; i++)
        {
            if (products.IsNewItem(data[i].ID))
            {
                count++;
            }
        }

        return count;
    }

    private void OnClubUpgradeSuccessfully(Club c)
    {
        RequestCounterUpdate(CustomizationTabs.Clubs);
    }

    /// <summary>
    /// Fills each club slot from the club equipped for its terrain type; a slot with no equipped
    /// club keeps its previous setup. A slot is then switched to the locked look when
    /// IsClubTypeUnlocked, called with 0, returns false for its type. EquippedClubs must not
    /// outnumber clubTypes.
    /// </summary>
    private void UpdateEquippedClubs()
    {
        for (int i = 0; i < EquippedClubs.Count; i++)
        {
            Club c = Manager<ClubsManager>.Instance.GetEquippedClubForTerrainType(clubTypes[i]);
            if (c != null)
            {
                EquippedClubs[i].Setup(c, false);
            }

            if(!Manager<ClubsManager>.Instance.IsClubTypeUnlocked(clubTypes[i],0))
            {
                EquippedClubs[i].SetupForEquippedLocked();
            }
        }
    }
    /// <summary>
    /// Reads the equipped item IDs from the handler returned for slot 1. Each item slot is set up
    /// with every equipped item whose type ID equals typeIds[i], so the last match wins, and a slot
    /// with no match keeps its previous content. EquippedItems must not outnumber typeIds.
    /// </summary>
    private void UpdateEquippedItems()
    {
        List<int> itemsIds = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItems();

        for (int i = 0; i < EquippedItems.Count; i++)
        {
            foreach (int itemId in itemsIds)
            {
                CustomizationItemData data = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(itemId);
                if(data.Type.ID == typeIds[i])
                {
                    EquippedItems[i].Setup(data);
                }
            }            
        }
    }

    private void EquippedClubUpgraded(UIClubItem clubItem)
    {
        if (OnEquippedClubUpgrade != null)
        {
            OnEquippedClubUpgrade.Invoke(clubItem);
        }
    }

    /// <summary>
    /// Fades the selected section's scrollbar: a frame in which the content moved more than a
    /// squared distance of 0.1 raises alpha by alphaSpeed per second, and a still frame lowers it.
    /// At alphaSpeed 5, a full fade takes about 0.2 seconds.
    /// </summary>
    private void Update()
    {
        base.Update();

        // Caches the scrollbar references on demand when either one is missing.
        if (cachedCanvasGroup == null || cachedScrollContent == null)
        {
            UpdateCachedScrollbar();
        }

        float changeInPosition = (cachedScrollContent.anchoredPosition - previousPosition).sqrMagnitude;
        bool wasChanged = changeInPosition > 0.1f;

        previousPosition = cachedScrollContent.anchoredPosition;

        if (!wasChanged)
        {

            if(cachedCanvasGroup.alpha >= 0)
            {
                cachedCanvasGroup.alpha -= alphaSpeed * Time.deltaTime;
            }
        }
        else if (cachedCanvasGroup.alpha <= 1)
        {
            cachedCanvasGroup.alpha += alphaSpeed * Time.deltaTime;
        }
    }
    /// <summary>
    /// Captures the selector's size once; later height changes keep this width.
    /// </summary>
    private void Start()
    {
        initialTabSectionSize = TabsSelectorTransform.sizeDelta;
    }

    /// <summary>
    /// Caches the scrollbar group and content of the selected section and sets previousPosition to
    /// the content's current position, so switching tabs does not read as movement on the next
    /// frame. If several sections are selected, the last wins; if none is, the cache keeps its old
    /// values.
    /// </summary>
    private void UpdateCachedScrollbar()
    {
        for (int i = 0; i < sectionsData.Count; i++)
        {
            if (sectionsData[i].IsSelected())
            {
                cachedCanvasGroup = sectionsData[i].scrollbarCanvasGroup;
                cachedScrollContent = sectionsData[i].royaleScrollerRef.MyScrollerContent;
                previousPosition = cachedScrollContent.anchoredPosition;
            }
        }
    }

    private void SetupTitles()
    {
        for (int i = 0; i < clubsSlotTitles.Length; i++)
        {
            clubsSlotTitles[i].SetupAndTranslate(displayedClubs[i]);
        }
        for (int i = 0; i < itemsSlotTitles.Length; i++)
        {
            itemsSlotTitles[i].SetupAndTranslate(displayedItems[i]);
        }
    }

    /// <summary>
    /// Static counter shared by every instance; AddAnimation raises it and RemoveAnimation lowers
    /// it, clamping at zero so that extra removals cannot make it negative.
    /// </summary>
    public static int ActiveAnimations;
    public static void AddAnimation()
    {
        ActiveAnimations++;
    }
    public static void RemoveAnimation()
    {
        ActiveAnimations--;
        if (ActiveAnimations < 0)
        {
            ActiveAnimations = 0;
        }
    }
    private void ResetAnimationCounter()
    {
        ActiveAnimations = 0;
    }

    /// <summary>
    /// Serialized per-tab data: the section's scroller and area prefab, its container, its badge
    /// objects, its selected and normal buttons, and its scrollbar group.
    /// </summary>
    [Serializable]
    private class CustomizationSectionsData
    {
        public CustomizationTabs tabType;
        public UIScrollableArea scrollableAreaPrefab;
        public UIRoyaleScroller royaleScrollerRef;
        public GameObject container;
        public Text tfCount;
        public GameObject counterGO;
        public GameObject selectedButton;
        public GameObject normalButton;
        public CanvasGroup scrollbarCanvasGroup;

        private bool isInitialized;

        /// <summary>
        /// Shows the selected button and hides the normal one, or the reverse, touching each object
        /// only when its state differs. Selecting also sets isInitialized for good, since the flag
        /// is only ever OR-ed with val.
        /// </summary>
        public void SetSelected(bool val)
        {
            if(selectedButton.activeSelf != val)
            {
                selectedButton.SetActive(val);
            }
            
            if(normalButton.activeSelf != !val)
            {
                normalButton.SetActive(!val);
            }
            isInitialized |= val;
        }
        public bool IsSelected()
        {
            return selectedButton.activeSelf;
        }

        /// <summary>
        /// Two entries are equal when they share tabType; obj must be a CustomizationSectionsData,
        /// because the cast throws otherwise. The release handlers use this to skip their own
        /// section.
        /// </summary>
        public override bool Equals(object obj)
        {
            return tabType == ((CustomizationSectionsData)obj).tabType;
        }

        public bool IsInitialized()
        {
            return isInitialized;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override string ToString()
        {
            return base.ToString();
        }
    }

    /// <summary>
    /// Clubs and Effects each own a scroller. Skins also names the section whose prefab the skins
    /// area uses, and Trails appears only as an analytics value from
    /// ConvertGroupToCustomizationTabs.
    /// </summary>
    public enum CustomizationTabs
    {
        Clubs, Effects, Skins, Trails
    }
}
