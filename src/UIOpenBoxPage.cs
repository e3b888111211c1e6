/*
 * Runs the box-opening page. It shows a 3D box, sends the open request that matches the static
 * setup fields, spawns cards out of the box, fills them with the received items, and on hide
 * restores lighting, credits uncollected currency and hands navigation back. InvokeShowStart saves
 * the lighting and the equipped items, then calls SetupPage, which activates box3d. OpenBox sends
 * the request and starts BoxReward to spawn placeholder cards. ReceivedItems or
 * ReceiveItemsEarlier store the items, and WillSetupAfterSpawn waits for the spawned cards before
 * assigning them. The flags boxOpened, itemsReceived and errorShown carry the state between these
 * steps and are cleared by Reset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TorroLor.MUGOlf;

public class UIOpenBoxPage : UICardsSpawnPage
{
    /// <summary>
    /// Only read by OpenBox. ProgressiveReward and GoldenShot skip every server request and rely on
    /// items already delivered, and Pom claims the final prize through GolfPom. OpenBox sets any of
    /// these values back to NONE once it is consumed.
    /// </summary>
    public enum FromPrizeSituation
    {
        NONE = 0,
        ProgressiveReward,
        GoldenShot,
        Pom
    }

    /// <summary>
    /// Static setup that other code writes before showing the page. These values stay set across
    /// showings unless cleared; only FromPrize (in OpenBox) and fromShop (in OnBtBackRelease) are
    /// reset here.
    /// </summary>
    public static BoxCategory category;
    public static bool IsTimedBox = false;
    public static TimedBoxConfig timedBoxConfigRef;
    public static FromPrizeSituation FromPrize;
    public static bool fromShop;

    #region Inspector
    [SerializeField]
    private GameObject tapToOpen;
    [SerializeField]
    private Text tfTapToOpen;

    [SerializeField]
    private GameObject collectAll;
    [SerializeField]
    private Text tfCollectAll;

    [SerializeField]
    private UIEnhancedButton btBack;

    [SerializeField]
    private GameObject stockRoot;
    [SerializeField]
    private UIEnhancedButton btStock;
    [SerializeField]
    private Text tfStock;
    [SerializeField]
    private GameObject stockBadge;
    [SerializeField]
    private Text tfStockBadgeLabel;
    [SerializeField]
    private Image stockImage;
    #endregion

    #region Dependencies
    UIManager uiManager;
    GameManager gameManager;
    UIHeader uiHeader;
    UIShared3DBackground backGround;
    #endregion

    #region Members
    /// <summary>
    /// openTime is stamped by OpenBox and used by Update's ten-second timeout on items that have
    /// not arrived.
    /// </summary>
    bool boxOpened = false;
    float openTime = 0;

    bool itemsReceived = false;
    bool errorShown = false;
    /// <summary>
    /// Set in OpenBox when the box came from a progressive reward, so OnBtBackRelease reopens the
    /// free coins popup afterwards.
    /// </summary>
    bool wasInProgressiveReward = false;

    Box3d box3d;

    Coroutine boxRewardCoroutine = null;

    Camera cam;

    /// <summary>
    /// Captured in InvokeShowStart from the player's equipped items and exposed through the
    /// properties and GetClubOnEnter below.
    /// </summary>
    CustomizationItemData skinOnEnter = null;
    CustomizationItemData holeEffectOnEnter = null;
    CustomizationItemData trailOnEnter = null;
    List<Club> clubsOnEnter = null;
    LightingSettings lightSettings;

    /// <summary>
    /// Distance and mask limit the tap raycast in Update.
    /// </summary>
    [SerializeField]
    private float Distance;
    [SerializeField]
    private LayerMask mask;

    /// <summary>
    /// Set in InvokeShowEnd; when true, OnBtBackRelease ignores fromShop and returns to the main
    /// page.
    /// </summary>
    bool wasTutorialChest = false;

    #endregion
    #region UIPage events

    protected override void Update()
    {
        base.Update();

        // Click handle
        if (Input.GetMouseButtonDown(0))
        {
            // Relies on cam, which InvokeShowStart sets. A tap on a collider carrying OnTapEvent
            // does not advance the cards. A tap on nothing, or on any other collider within
            // Distance, calls TapCards.
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Distance, mask))
            {
                OnTapEvent doNotRotate = hit.collider.gameObject.GetComponent<OnTapEvent>();
                if (doNotRotate == null)
                {
                    TapCards();
                }
            }
            else
            {
                TapCards();
            }
        }

        // Error if not items are received
        if(boxOpened &&
            TimeManager.time - openTime >= 10 &&
            !itemsReceived &&
            !errorShown)
        {
            // errorShown makes this fire once per opening. For example, if OpenBox ran at time 5
            // and no items arrive, at time 15 input is re-enabled and the back button appears.
            errorShown = true;
            inputsEnabled = true;
            btBack.gameObject.SetActive(true); // Enable back button ignoring the input lock
        }
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        // Save the current lighting settings before changing them for the 3D scene
        lightSettings = StageManager.Instance.GetLightingSettings();
        // The saved lightSettings are reapplied in InvokeHideEnd.
        StageManager.Instance.SetDefaultLightingSettings();

        SetCamera(GameManager.Instance.Elements3DRef.Cam);

        uiManager = UIManager.Instance;
        gameManager = GameManager.Instance;

        LocalizationManager localization = LocalizationManager.Instance;

        uiManager.Hide<UISharedBackground>();
        // The 3D background is looked up only on the first show and cached, but it is reparented
        // to the background canvas on every show.
        if (backGround== null)
        {
            backGround = uiManager.Get<UIShared3DBackground>();
        }
        backGround.transform.SetParent(uiManager.CanvasBackground);
        backGround.SkipAnimation = true;
        uiManager.Show<UIShared3DBackground>();

        gameManager.Elements3DRef.OnOpenBoxEnter();

        uiManager.Hide<UIFooter>();
        uiHeader = uiManager.Get<UIHeader>();
        uiHeader.SetupLayout(UIHeader.Layout.ShowPageName);
        uiHeader.SetPageDescriptionText( LocalizationManager.Instance.GetLocaleString("box_title") );
        uiHeader.EnableCurrencyButtons(false);
        
        tfTapToOpen.text = localization.GetLocaleString("tap_to_open");
        tfCollectAll.text = localization.GetLocaleString("collect_all");

        // The box stays hidden until SetupPageCoroutine activates and sets it up after a short
        // delay.
        box3d = gameManager.Elements3DRef.Boxes3DElements.Box3DRef;
        box3d.SetPage(this);
        box3d.gameObject.SetActive(false);

        CardsPositions = gameManager.Elements3DRef.Boxes3DElements.CardsPositions;
        CardsRoot = gameManager.Elements3DRef.Boxes3DElements.CardsRoot;

        wasInProgressiveReward = false;

        SetupPage();

        #region Setup player profile
        // Only the first equipped item of each type is kept.
        List<CustomizationItemData> equipedSkins = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItemsOfType((int)CustomizationItemType.ball);
        if(equipedSkins.Count > 0)
        {
            skinOnEnter = equipedSkins[0];
        }

        List<CustomizationItemData> equipedHoleEffects = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItemsOfType((int)CustomizationItemType.da_effect);
        if(equipedHoleEffects.Count > 0)
        {
            holeEffectOnEnter = equipedHoleEffects[0];
        }

        List<CustomizationItemData> equipedTrails = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItemsOfType((int)CustomizationItemType.trail);
        if(equipedTrails.Count > 0)
        {
            trailOnEnter = equipedTrails[0];
        }

        // Clubs come from customization slot 2. Any id that ClubsManager cannot resolve is
        // skipped.
        clubsOnEnter = new List<Club>();
        List<int> equipedClubsIds = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(2).GetEquippedItems();
        if(equipedClubsIds.Count > 0)
        {
            for(int i = 0; i < equipedClubsIds.Count; ++i)
            {
                int clubId = equipedClubsIds[i];
                Club club = Manager<ClubsManager>.Instance.GetClub(clubId);
                if(club != null) clubsOnEnter.Add(club);
            }
        }
        #endregion
        #region Clean notifications
        GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType( GolfNotification.NotificationType.FriendOnline );
        GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType( GolfNotification.NotificationType.FriendChallange );
        #endregion
    }

    public CustomizationItemData SkinOnEnter { get { return skinOnEnter; } }
    public CustomizationItemData HoleEffectOnEnter { get { return holeEffectOnEnter; } }
    public CustomizationItemData TrailOnEnter { get { return trailOnEnter; } }

    /// <summary>
    /// Returns the first club captured on entry whose terrain matches, or null if none does.
    /// </summary>
    public Club GetClubOnEnter(TerrainType terrain)
    {
        for(int i = 0; i < clubsOnEnter.Count; ++i)
        {
            if(clubsOnEnter[i].Terrain == terrain) {return clubsOnEnter[i]; }
        }
        return null;
    }


    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();

        // A tutorial timed box that is still pending means this opening belongs to the tutorial.
        bool isTutorialFinished = Manager<BoxesManager>.Instance.GetTutorialTimedBox() == null;
        if(!isTutorialFinished)
        {
            wasTutorialChest = true;
        }
        else
        {
            wasTutorialChest = false;
        }
        
        uiManager.Hide<UIInputBlockingPopup>();
    }
    
    

    protected override void InvokeHideEnd()
    {
        if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.luckyshot)
            UIManager.Instance.Get<UICurrencyFeedback>().StopFeedbackAnimation();

        base.InvokeHideEnd();

        // Reestablish lighting settings
        StageManager.Instance.ApplyLightingSettings(lightSettings);

        // Currency cards the player left uncollected are credited here. hardCurr goes to hard
        // currency and every other type to soft currency, and the header is refreshed after each
        // card. The list is cleared afterwards so nothing is credited twice.
        for (int i = 0; i < nonCollectedPrizes.Count; i++)
        {
            if (nonCollectedPrizes[i].cardContent != null && nonCollectedPrizes[i].cardContent is UICardCurrency)
            {
                UICardCurrency card = nonCollectedPrizes[i].cardContent as UICardCurrency;
                BoxItem prize = card.GetPrize();

                if (prize.type == BoxItem.BoxItemType.hardCurr) {
                    PlayerData.Instance.CurrenciesData.AddHardCurrency(prize.quantity);
                } else {
                    PlayerData.Instance.CurrenciesData.AddSoftCurrency(prize.quantity);
                }
                uiManager.Get<UIHeader>().UpdateCurrency();
            }
        }
        nonCollectedPrizes.Clear();

        Reset();
        ClearEquipTokens();

        // During lucky shot play the header is hidden instead of having its currency buttons
        // re-enabled.
        if (gameManager.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
            uiHeader.EnableCurrencyButtons(true);
        else
            uiManager.Hide<UIHeader>();

        if (GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
            uiManager.Get<UISharedBackground>().SkipAnimation = true;

        uiManager.Hide<UIShared3DBackground>();

        Manager<UICamera3DManager>.Instance.OnMain();
        // FirstShow is only cleared outside the tutorial.
        if (!TutorialManager.Instance.IsInTutorial())
        {
            UICustomizationTabsPage.FirstShow = false;
        }
    }
    #endregion

    #region Button behaviour
    /// <summary>
    /// Back acts in stages. An unopened box is tapped open. With the box opened and the tokens
    /// ready but not all shown, the cards are revealed. Otherwise the page tries to exit, which
    /// OnBtBackRelease ignores while inputs are disabled.
    /// </summary>
    public override void OnBackButton()
    {
        if (ShouldOpenBagOnBack())
        {
            box3d.OnTap();
        }
        else if (ShouldTapCardsOnBack())
        {
            TapCards();
        }
        else
        {
            OnBtBackRelease();
        }
    }
    #endregion
    #region Box setup behaviour

    /// <summary>
    /// openingAnother is true only from the stock button, which tears down the current box first.
    /// </summary>
    public void SetupPage(bool openingAnother = false)
    {
        StartCoroutine(SetupPageCoroutine(openingAnother));
    }

    IEnumerator SetupPageCoroutine(bool openingAnother)
    {
        btBack.gameObject.SetActive(false);
        inputsEnabled = false;

        // Cards are destroyed 0.15 s apart, followed by two 0.25 s waits around the box. With
        // three cards that is about 0.45 + 0.25 + 0.25 = 0.95 s before the new box is set up.
        if (openingAnother)
        {
            // Destroy and wait card off screen
            UpdateEquippedItems();
            Reset();
            for (int i = 0; i < cards.Count; ++i)
            {
                cards[i].DestroyWithEffect();
                yield return new WaitForSeconds(0.15f);
            }
            yield return new WaitForSeconds(0.25f);
            box3d.DestroyWithEffect();
            yield return new WaitForSeconds(0.25f);
        }

        equippedItemsUpdated = false;
        allTokenShown = false;

        // Avoid 2Dvfx from flash
        ClearEquipTokens();

        // Turning the prompt off and on re-triggers OnEnable on its components, even when it was
        // already active.
        tapToOpen.SetActive(false);
        tapToOpen.SetActive(true);
        collectAll.SetActive(false);
        stockRoot.SetActive(false);

        // The stock button count depends on the static category, so it is refreshed for each box.
        SetupStockButton();

        yield return new WaitForSeconds(0.05f);
        Manager<UICamera3DManager>.Instance.OnBoxAppear();
        box3d.gameObject.SetActive(true);
        box3d.Setup(category);
    }

    public override bool ShouldTapCardsOnBack()
    {
        return IsBoxOpened() && AreAllTokensReady() && !AreAllTokensShown();
    }

    public bool ShouldOpenBagOnBack()
    {
        return !IsBoxOpened();
    }

    public override bool ShouldExitOnBack()
    {
        return IsBoxOpened() && AreAllTokensShown() && btBack.IsActive();
    }

    public bool IsBoxOpened() { return boxOpened; }

    protected override bool AreAllTokensReady()
    {
        return base.AreAllTokensReady();
    }

    /// <summary>
    /// Timed boxes take their card count from the config's ItemNumber (2, 3 or 4), and a missing
    /// config falls back to two cards. Any other ItemNumber gives Invalid. Non-timed boxes always
    /// spawn two.
    /// </summary>
    protected override CardsSpawnSetup DefineSpawnSetup()
    {
        if (IsTimedBox)
        {
            if(timedBoxConfigRef == null) return CardsSpawnSetup._2Card;

            if(timedBoxConfigRef.ItemNumber == 2) return CardsSpawnSetup._2Card;
            else if(timedBoxConfigRef.ItemNumber == 3) return CardsSpawnSetup._3Card;
            else if(timedBoxConfigRef.ItemNumber == 4) return CardsSpawnSetup._4Card;
            
            return CardsSpawnSetup.Invalid;
        }
        else
        {
            return CardsSpawnSetup._2Card;
        }
    }

    protected override void OnAllTokensShown()
    {
        collectAll.SetActive(false);

        inputsEnabled = true;
        btBack.gameObject.SetActive(true);

        if (gameManager.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
            stockRoot.SetActive(true);
    }

    public void OpenBox()
    {
        // The boxOpened guard means repeated taps send only one request.
        if(boxOpened) return;

        tapToOpen.SetActive(false);
        btBack.gameObject.SetActive(false);

        index = 0;
        RetrieveTokensSpawnPositions();


        // location is never changed, so permanent bag requests always send Nothing.
        golf.bag_request.page_type location = golf.bag_request.page_type.Nothing;

        if (FromPrize != FromPrizeSituation.ProgressiveReward && FromPrize != FromPrizeSituation.GoldenShot)
        {
            if (FromPrize == FromPrizeSituation.Pom)
            {
                GolfPom.Instance.ClaimFinalPrize();
                FromPrize = FromPrizeSituation.NONE;
            }
            else if (IsTimedBox)
            {
                // Timed
                OnTimedBagRequest.SendOpenBag(Manager<BoxesManager>.Instance.currentSelectedTimedBox.slotId+1);
            }
            else if (category == BoxCategory.free)
            {
                OnGetFreeCoins.Send(golf.collect_free_bonus_request.game_type_enum.Daily);
            }
            else
            {
                // Permanent
                golf.bag_request.bag_type bagType = golf.bag_request.bag_type.NORMAL;

                if (category == BoxCategory.premium)  bagType = golf.bag_request.bag_type.PREMIUM;
                else if (category == BoxCategory.vip) bagType = golf.bag_request.bag_type.VIP;

                OnBagRequest.Send(bagType, location);
            }
        }
        else
        {
            // No request is sent here. If the items were already delivered through
            // ReceiveItemsEarlier, card setup starts now; otherwise it waits for ReceivedItems.
            wasInProgressiveReward = FromPrize == FromPrizeSituation.ProgressiveReward;
            FromPrize = FromPrizeSituation.NONE;

            if(itemsReceived)
            {
                StartCoroutine(WillSetupAfterSpawn());
            }
        }
        boxOpened = true;
        openTime = TimeManager.time;

        // Unity cannot start a coroutine on an inactive GameObject, so card spawning is skipped
        // when the page is not active.
        if (gameObject.activeSelf)
        {
            boxRewardCoroutine = StartCoroutine(BoxReward());
        }
    }

    void SendOpenChestAchievement()
    {
        Dictionary<string, object> achievementData = new Dictionary<string, object>();
        achievementData.Add("chestOpen", 1);
        achievementData.Add("chestCategory", (int)category);

        AchievementsManager.Instance.AchievementEvent<open_chest>(achievementData);
    }

    /// <summary>
    /// This path both stores the items and starts laying them onto cards.
    /// </summary>
    public void ReceivedItems( List<BoxItem> items )
    {
        TimedBoxTutorial.OnOpenBoxReceivedItems();

        m_kReceivedItems = items;
        itemsReceived = true;

        SendOpenChestAchievement();
        StartCoroutine( WillSetupAfterSpawn() );
    }

    /// <summary>
    /// Stores the items only. OpenBox later starts the card setup because itemsReceived is already
    /// true.
    /// </summary>
    public void ReceiveItemsEarlier(List<BoxItem> items)
    {
        m_kReceivedItems = items;
        itemsReceived = true;
        
        SendOpenChestAchievement();
    }

    /// <summary>
    /// Waits until BoxReward has created the cards list and spawned the expected number of tokens.
    /// It then resizes the set of cards to the number of items and gives each card a shuffled item
    /// and a target slot.
    /// </summary>
    IEnumerator WillSetupAfterSpawn()
    {
        // Wait for the spawn request to happen
        while(cards == null)
        {
            yield return new WaitForEndOfFrame();
        }
        // Wait for the cards to end its instantiation process
        while(cards.Count < GetTotalEquipTokensCount())
        {
            yield return new WaitForEndOfFrame();
        }
        // Prepare the cards for the new equipment and enable back button
        currrentSpawnSetup = (CardsSpawnSetup)m_kReceivedItems.Count;
        if(currrentSpawnSetup == CardsSpawnSetup.Invalid || currrentSpawnSetup == CardsSpawnSetup._0Card)
        {
            // Setup for 0-card
            btBack.gameObject.SetActive(true);
            inputsEnabled = true;
        }

        // Destroy cards for the new setup
        if(cards.Count > m_kReceivedItems.Count)
        {
            // Extra placeholder cards are destroyed from the end. With four spawned and two items,
            // indices 3 and then 2 are destroyed.
            for(int i = cards.Count - 1; i >= m_kReceivedItems.Count; --i)
            {
                cards[i].DestroyWithEffect();
            }
        }

        if(currrentSpawnSetup == CardsSpawnSetup.Invalid || currrentSpawnSetup == CardsSpawnSetup._0Card)
        {
            // Invalid setup or 0 card...
        }
        else
        {
            // Get setup positions
            Transform tfCardsPositions = CardsPositions;
            // The positions root must have a child named exactly like the setup, for example
            // "_3Card", holding one child transform per slot.
            tfCardsPositions = CardsPositions.Find(currrentSpawnSetup.ToString());
            m_kEquipTokenPositions = new Transform[tfCardsPositions.childCount];
            for(int i = 0; i < m_kEquipTokenPositions.Length; ++i)
            {
                Transform tr = tfCardsPositions.GetChild( i );
                m_kEquipTokenPositions[i] = tr;
            }

            // Get items and give to the respective cards the slot to go.
            List<BoxItem> items = new List<BoxItem>();
            foreach (BoxItem item in m_kReceivedItems)
            {
                items.Add(item);
            }
            // The copy is shuffled so the items do not land on the cards in the order the server
            // sent them.
            items.Shuffle();

            for(int i = 0; i < items.Count; ++i)
            {
                BoxItem item = items[i];

                // If more items arrived than cards were spawned, the missing cards are spawned
                // from the box here.
                if(cards.Count <= i)
                {
                    UICard spawnedCard =  SpawnCard(box3d.SpawnStartTr);

                    if (spawnedCard != null)
                    {
                        spawnedCard.FromTimedBox = IsTimedBox;
                    }
                }
                cards[i].ChangeDest( m_kEquipTokenPositions[i] );
                // When an item is a duplicate, its duplicateItem is shown instead.
                cards[i].Setup(item.duplicateItem != null ? item.duplicateItem : item);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Timed boxes are always common. Permanent boxes map premium and vip to their own rarity and
    /// everything else to common.
    /// </summary>
    protected override CustomizationItemRarity GetDefaultRarityType()
    {
        if (IsTimedBox)
        {
            return CustomizationItemRarity.common;
        }

        switch (category)
        {
            case BoxCategory.premium:
                return CustomizationItemRarity.premium;
            case BoxCategory.vip:
                return CustomizationItemRarity.vip;
            default:
                return CustomizationItemRarity.common;
        }
    }

    /// <summary>
    /// Clears only the opening state. It is called on hide and before opening another box.
    /// </summary>
    void Reset()
    {
        boxOpened = false;
        errorShown = false;
        itemsReceived = false;
    }

    /// <summary>
    /// After 0.25 s, spawns one card every 0.25 s; three tokens take about one second. It resets
    /// the shown counters first so the cards are revealed from zero, then shows the collect-all
    /// prompt.
    /// </summary>
    IEnumerator BoxReward()
    {
        box3d.OnSpawn();

        yield return new WaitForSeconds(0.25f);

        allTokenShown = false;
        tokenShownCount = 0;
        for (int i = 0; i < GetTotalEquipTokensCount(); i++)
        {
            UICard card = SpawnCard(box3d.SpawnStartTr);

            if (card != null)
            {
                card.FromTimedBox = IsTimedBox;
            }
            yield return new WaitForSeconds(0.25f);
        }
        collectAll.SetActive(true);

        boxRewardCoroutine = null;
    }
    /// <summary>
    /// Does nothing when no spawn coroutine is running.
    /// </summary>
    void StopBoxRewardCoroutine()
    {
        if(boxRewardCoroutine != null)
        {
            StopCoroutine(boxRewardCoroutine);
            boxRewardCoroutine = null;
        }
    }

    void SetupStockButton()
    {
        if(IsTimedBox)
        {
            btStock.gameObject.SetActive(false);
            return;
        }

        // The stock count still includes the box being opened, hence the decrement. Owning 3
        // leaves 2, so the button shows with a badge reading 2. Owning 2 leaves 1, so the button
        // shows without a badge. Owning 1 hides the button.
        int currStock = Manager<BoxesManager>.Instance.GetBoxAmount( category );
        --currStock; // Current 1 is the one being opened right now
        btStock.gameObject.SetActive(currStock > 0);
        if(btStock.gameObject.activeSelf)
        {
            tfStock.text = LocalizationManager.Instance.GetLocaleString("boxes_open_another");
            stockBadge.SetActive(currStock > 1);
            if(stockBadge.activeSelf)
            {
                tfStockBadgeLabel.text = currStock.ToString();
            }            
            // The icon comes from the box database entry keyed by the category's name.
            BoxData data = DatabaseHandler.GetDatabaseOfType<BoxDatabase>().Get<BoxData>(category.ToString());
            stockImage.sprite = data.icon;
        }
    }
    #endregion
    #region Button Handlers
    /// <summary>
    /// Ignored while inputs are locked. During lucky shot play every page is hidden and nothing
    /// else is shown. Otherwise it returns to the shop only if the player came from it and this was
    /// not the tutorial chest, and it consumes fromShop.
    /// </summary>
    public void OnBtBackRelease()
    {
        if(!inputsEnabled) return;

        uiManager.HideAll<UIPage>();

        if (gameManager.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
        {
            if(wasTutorialChest) fromShop = false;

            if(fromShop)
            {
                uiManager.Show<UIShopPage>();
                fromShop = false;
            }
            else
            {
                uiManager.Show<UIMain>();
            }

            if (wasInProgressiveReward)
            {
                uiManager.Show<UIFreeCoinsPopup>();
            }
        }

    }

    public void OnBtStockRelease()
    {
        if(!inputsEnabled) return;
        // Reruns the setup with teardown of the current cards and box, for the next box of the
        // same category.
        SetupPage(true);
    }
    #endregion
    #region MISC

    /// <summary>
    /// Must be called before Update handles taps; InvokeShowStart passes the shared 3D camera.
    /// </summary>
    public void SetCamera(Camera cam) { this.cam = cam; }

    #endregion
}
