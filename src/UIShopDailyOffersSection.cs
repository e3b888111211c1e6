/*
 * Builds and runs a daily-offers section inside a scrolling shop: a three-column grid of a
 * free-coins item, a free-reward item and the "daily_deal" card, plus banner or basic
 * special-offer cards taken from DailyDealsManager. OnCreate sizes the section and subscribes to
 * deal and club events, OnInstantiate is then called phase by phase to build one grid item per
 * phase, and OnShow reveals them by the same phase index. While shown, Update keeps the countdown
 * label current. Deal-change and deal-ending callbacks rebuild the special cards or mark every
 * card unbuyable, and a PlayerPrefs flag shared by all instances makes the entrance animation play
 * only once until deals change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DALTETEC.Core;
using DailyDeals;

public class UIShopDailyOffersSection : UIScrollableArea, DailyDeals.IDealsListener
{
    [Header("Texts")]
    [SerializeField]
    private Text tfSectionName;
    [SerializeField]
    private Text tfSectionDescription;
    [SerializeField]
    private Text tfCountDown;

    [Header("Prefabs")]
    [SerializeField]
    private UIShopDealItem ShopDealItemPrefab;
    [SerializeField]
    private UIShopFreeCoins FreeCoinItemPrefab;
    [SerializeField]
    private UIShopFreeReward FreeRewardItemPrefab;

    [Header("RectTransform")]
    [SerializeField]
    private Vector2 spacing = new Vector2(8, 10);

    [SerializeField]
    private RectTransform titleTransform;
    [SerializeField]
    private RectTransform footerTransform;
    [SerializeField]
    private RectTransform childContainer;
    [SerializeField]
    private RectTransform descriptionTransform;

    [SerializeField]
    private CanvasGroup childCanvasGroup;

    /// <summary>
    /// Number of grid columns; OnInstantiate maps a phase to a row and column with it.
    /// </summary>
    private int maxCols = 3;

    /// <summary>
    /// Special-offer cards built by SetupDailyOffer; OnDealsChanged destroys and rebuilds them.
    /// </summary>
    private List<UIDailyDealsOfferItem> allShopDealItems;
    /// <summary>
    /// Cards created for the "daily_deal" offer in phase 2; the list index is passed to
    /// updateNewDeal.
    /// </summary>
    private List<UIShopDealItem> allShopClubCardItems;
    private UIShopFreeReward freeRewardItem;
    private UIShopPopup shopPopup;
    /// <summary>
    /// Grid items in phase order, so index n holds the item built by phase n, which OnShow relies
    /// on.
    /// </summary>
    private List<UIShopPurchaseItem> prefabList;

    private RectTransform myRectTransform;
    private Vector2 elementSize;

    private ShopSectionConfig myData;

    private string hexColor;
    private bool isShown;

    private bool hasExpired;

    /// <summary>
    /// Snapshot of the special offers last used to build cards, compared against new lists in
    /// OnDealsChanged.
    /// </summary>
    private List<DailyOffer> currentDailyOffer;
    private bool ThereIsAbigOffer;

    /// <summary>
    /// Static, so every instance shares it; Awake loads it and SaveAnimShown persists it under
    /// "dealsAnimShown".
    /// </summary>
    private static bool animShown;

    public UIShopDailyOffersSection() { }

    public override bool ShouldExist()
    {
        // The section exists only for the NewDeals and OldAndNew shop variants.
        GeneralConfigHandler.ShopRevampTypes abType = ConfigurationManager.Instance.GeneralConfigs.GetSectionShopRevampTypeForAbTest();

        if (abType == GeneralConfigHandler.ShopRevampTypes.NewDeals || abType == GeneralConfigHandler.ShopRevampTypes.OldAndNew)
        {
            return true;
        }

        return false;
    }

    public override void OnCreate(object data, UIRoyaleScroller royaleScrollerReference)
    {
        scrollAnchor = 0.58f;
        myData = (ShopSectionConfig)data;
        shopPopup = UIManager.Instance.Get<UIShopPopup>();
        hexColor = "#F1DF4D";
        prefabList = new List<UIShopPurchaseItem>();

        // A null config returns before the lists are created and before any subscription is made.
        if (myData == null)
            return;

        tfSectionName.text = LocalizationManager.Instance.GetLocaleString("shop_category_dailyoffers");

        allShopDealItems = new List<UIDailyDealsOfferItem>();
        allShopClubCardItems = new List<UIShopDealItem>();

        // Starts already expired if the deal ends within five seconds, so cards built later appear
        // unbuyable.
        hasExpired = GolfDailyDealsManager.GetInstance.GetThisDealIsEndingIn5Secs();

        currentDailyOffer = DailyDeals.DailyDealsManager.Instance.GetSpecialOffers();
        DailyDeals.DailyDealsManager.Instance.Subscribe(this);

        // Removing the handler before adding it keeps a repeated OnCreate from subscribing twice.
        Manager<ClubsManager>.Instance.OnClubDataUpdate -= OnClubDataUpdate;
        Manager<ClubsManager>.Instance.OnClubDataUpdate += OnClubDataUpdate;   

        // Must run before OnInstantiate, because the grid positions use the elementSize set here.
        SetSize();
    }

    public override void OnRefreshData(object data)
    {
        myData = (ShopSectionConfig)data;

        if (myData == null)
        {
            return;
        }

        tfSectionName.text = LocalizationManager.Instance.GetLocaleString(myData.SectionName);

        // A description key of "none" or an empty string keeps the current label text.
        if (myData.SectionDescription != string.Empty && myData.SectionDescription != "none" && tfSectionDescription != null)
        {
            tfSectionDescription.text = LocalizationManager.Instance.GetLocaleString(myData.SectionDescription);
        }

        // Only items with a matching purchase entry are set up; extra items keep their previous
        // data.
        for (int i = 0; i < prefabList.Count; ++i)
        {
            if (myData.Purchases.Count > i)
            {
                prefabList[i].Setup(myData.Purchases[i]);
            }
        }
    }

    public override void OnHide()
    {
        foreach (UIShopPurchaseItem prefab in prefabList)
        {
            prefab.gameObject.SetActive(false);
        }

        isShown = false;
    }

    /// <summary>
    /// Builds one grid item per phase: 0 free coins, 1 free reward, 2 the "daily_deal" card.
    /// Returns true only for the deal card.
    /// </summary>
    public override bool OnInstantiate(int phase)
    {
        bool isClubCard = false;
        UIShopPurchaseItem itemPrefab = null;
        if (phase == 0)
        {
            itemPrefab = Instantiate<UIShopFreeCoins>(FreeCoinItemPrefab, childContainer, false);
            itemPrefab.Setup(null);
        }
        else if (phase == 1)
        {
            itemPrefab = Instantiate<UIShopFreeReward>(FreeRewardItemPrefab, childContainer, false);
            itemPrefab.Setup(null);

            freeRewardItem = itemPrefab.GetComponent<UIShopFreeReward>();
        }
        else if (phase == 2)
        {
            // Copies the first item of the offer, with its quantity, price and currency, into a
            // ProductData for the card.
            DailyOffer offer = DailyDealsManager.Instance.GetCurrentOfferById("daily_deal");
            
            ProductData product = new ProductData();
            product.ID = offer.offerData.items[0].productId.ToString();
            product.ProductId = offer.offerData.items[0].productId;
            product.Amount = offer.GetQuantity();
            product.PurchasePrice = offer.GetPrice();
            product.PurchaseCurrency = offer.GetCurrency();
            
            itemPrefab = Instantiate<UIShopDealItem>(ShopDealItemPrefab, childContainer, false);
            itemPrefab.GetComponent<UIShopDealItem>().SetupDeal(phase, product, offer.GetCanBeBought(), offer.GetPrice(),
                offer.GetCurrency(), false, true, "daily_deal");
            
            isClubCard = true;
            allShopClubCardItems.Add(itemPrefab.GetComponent<UIShopDealItem>());
        }
        
        // The special-offer cards are built once, together with the first grid item.
        if (phase == 0)
        {
            SetupDailyOffer();
        }

        prefabList.Add(itemPrefab);
        // Items stay hidden until OnShow activates them by phase.
        itemPrefab.gameObject.SetActive(false);

        RectTransform rectTransform = itemPrefab.GetComponent<RectTransform>();
        
        // With elementSize.x 200 and spacing.x 8 the step is 208, so phases 0, 1 and 2 get x of
        // -208, 0 and 208 and incRow 0.
        int incRow = phase / maxCols;
        int incCol = phase % maxCols;

        // With more than one special offer, those cards fill the top row, so the grid moves down
        // one row.
        if (DailyDealsManager.Instance.GetSpecialOffers().Count > 1)
        {
            incRow++;   
        }

        int posY = -(int)(elementSize.y + spacing.y) * incRow;
        int posX = -((maxCols - 1) - (incCol + 1)) * (int)(elementSize.x + spacing.x);

        rectTransform.pivot = new Vector2(0.5f, 1);
        rectTransform.anchoredPosition = new Vector2(posX, posY);

        // The countdown is set before the ending check, so for an expired deal card the
        // "new_deals_coming" text replaces it.
        SetTimeLeft();
        if (isClubCard && hasExpired)
        {
            SetupDealsEnding(false);
        }

        // Phase 2 is the last phase built here, so the earlier grid items are already in
        // prefabList when the animation runs.
        if (isClubCard)
        {
            ShowAnimationEnters(false);
        }

        return isClubCard;
    }

    public static void DoNotShowAnimation()
    {
        animShown = true;
        SaveAnimShown();
    }

    public static void DealsAreChanged()
    {
        animShown = false;
        SaveAnimShown();
    }

    private void Awake()
    {
        // Any stored value above zero means the entrance animation was already played.
        animShown = PlayerPrefs.GetInt("dealsAnimShown", 0) > 0;
    }
    private static void SaveAnimShown()
    {
        PlayerPrefs.SetInt("dealsAnimShown", animShown ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Plays staggered entrance animations unless the shared flag says they have already run;
    /// passing true clears the flag first.
    /// </summary>
    private void ShowAnimationEnters(bool resetAnimShown = false)
    {
        if (resetAnimShown)
        {
            animShown = false;
            SaveAnimShown();
        }

        if (animShown)
            return;

        float maxTime = 0;
        // Animate start
        for (int i = 0; i < allShopDealItems.Count; i++)
        {
            GameObject g = allShopDealItems[i].gameObject;
            g.SetActive(true);
            // Special cards start 0.35 s apart; maxTime grows by 0.45 for the first card and 0.3
            // for each later one, so two cards give 0.75.
            g.SendMessage("AnimateEntrance", 0.35f * (float)i, SendMessageOptions.DontRequireReceiver);
            // SendMessage with DontRequireReceiver raises no error when an object has no
            // AnimateEntrance method.
            if (maxTime <= 0) maxTime += 0.45f;
            else maxTime += 0.3f;
        }
            

        float reduceDelay = 0;

        // Animate end
        for (int i = 0; i < prefabList.Count; i++)
        {
            GameObject g = prefabList[i].gameObject;

            // Free coins that are not ready and an unavailable reward stay hidden and shorten the
            // delays of the items after them.
            if (g.GetComponent<UIShopFreeCoins>() && !FreeCoinsDataHandler.Instance.IsFreeCoinsBonusReady(false))
            {
                reduceDelay += 0.2f * i;
            }
            else if (g.GetComponent<UIShopFreeReward>() && !g.GetComponent<UIShopFreeReward>().isPrizeAvailable)
            {
                reduceDelay += 0.2f * i;
            }
            else
            {
                g.SetActive(true);

                // With maxTime 0.75, coins ready and the reward unavailable, reduceDelay becomes
                // 0.2 at i = 1, so the deal card at i = 2 waits 0.75 + 0.4 - 0.4 = 0.75 s.
                g.SendMessage("AnimateEntrance", maxTime + 0.2f * i - reduceDelay * i, SendMessageOptions.DontRequireReceiver);
            }
        }

        animShown = true;
        SaveAnimShown();
    }

    /// <summary>
    /// Reveals the item for this phase and returns true once the last item, or a phase past the
    /// end, has been reached.
    /// </summary>
    public override bool OnShow(int phase = 0, bool fromAbove = true)
    {
        isShown = true;
        if (phase < prefabList.Count)
        {
            prefabList[phase].gameObject.SetActive(true);
            if (phase == prefabList.Count - 1) return true;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Removes the deal listener and club handler, then destroys the grid items and empties the
    /// list.
    /// </summary>
    public override void OnDestroying()
    {
        if (DailyDeals.DailyDealsManager.Instance != null)
        {
            DailyDeals.DailyDealsManager.Instance.Unsubscribe(this);
        }

        if (DailyDeals.DailyDealsManager.Instance != null)
        {
            Manager<ClubsManager>.Instance.OnClubDataUpdate -= OnClubDataUpdate;
        }

        for (int i = 0; i < prefabList.Count; ++i)
        {
            GameObject g = prefabList[i].gameObject;
            Destroy(g);
        }

        prefabList.Clear();
    }

    public override void OnScroll(float from, float to)
    {

    }

    /// <summary>
    /// Replaces the countdown with the "new_deals_coming" text and makes every card unbuyable,
    /// animated when true is passed.
    /// </summary>
    void SetupDealsEnding(bool animated = false)
    {
        tfCountDown.text = LocalizationManager.Instance.GetLocaleString("new_deals_coming"); 

        for (int i = 0; i < allShopClubCardItems.Count; ++i)
        {
            allShopClubCardItems[i].SetNotBuyable(animated);
        }
        for (int i = 0; i < allShopDealItems.Count; ++i)
        {
            allShopDealItems[i].SetNotBuyable(animated);
        }
    }

    public void OnDealsAreEnding()
    {
        // Setting the flag first stops SetTimeLeft from overwriting the ending text on later
        // frames.
        hasExpired = true;

        SetupDealsEnding(true);
    }

    void OnClubDataUpdate(Club c)
    {
        for (int i = 0; i < allShopClubCardItems.Count; ++i)
        {
            allShopClubCardItems[i].updateNewDeal(i);
        }

        for (int i = 0; i < allShopDealItems.Count; i++)
        {
            allShopDealItems[i].UpdateOffer();
        }
    }

    public void OnDealsChanged()
    {
        // While expired, a change that moves the offer count across one is ignored, because it
        // would change the number of rows.
        List<DailyOffer> newDeals = DailyDealsManager.Instance.GetSpecialOffers();
        // Do not change anything while expiring if the number of offers switches between one and more
        if (hasExpired)
        {
            if (currentDailyOffer.Count > 1 && newDeals.Count <= 1)
            {
                return;
            }

            if (newDeals.Count > 1 && currentDailyOffer.Count <= 1)
            {
                return;
            }
        }

        currentDailyOffer = newDeals;

        // Clearing the flag lets the countdown resume and new cards be built as buyable.
        hasExpired = false;

        for (int i = 0; i < allShopDealItems.Count; i++)
        {
            UIDailyDealsOfferItem dailyItemPrefab = allShopDealItems[i];
            dailyItemPrefab.AnimateExit();
            Destroy(dailyItemPrefab.gameObject);            
        }

        allShopDealItems.Clear();
        
        // Resizes the section, since the new offer count can change the row count between one and
        // two.
        SetSize();

        SetupDailyOffer();
    
        // Moving the deal cards to the end of the sibling order makes them draw above the rebuilt
        // special cards.
        for (int i = 0; i < allShopClubCardItems.Count; ++i)
        {
            allShopClubCardItems[i].transform.SetAsLastSibling();
        }

        updateClubsCard();

        // Restores full opacity and input on the children.
        if (childCanvasGroup != null)
        {
            childCanvasGroup.interactable = true;
            childCanvasGroup.blocksRaycasts = true;
            childCanvasGroup.alpha = 1;
        }

        GolfAnalytics.Instance.OnShopDealsChanged();

        // The entrance animation replays, with the shared flag reset, only when the deals manager
        // reports that the deals changed.
        if (GolfDailyDealsManager.GetInstance.AreDealsChanged)
        {
            ShowAnimationEnters(true);
        }
    }

    public void updateClubsCard()
    {
        for (int i = 0; i < allShopClubCardItems.Count; ++i)
        {
            UIShopDealItem item = allShopClubCardItems[i];
            item.updateNewDeal(i);
        }
    }

    public void OnDealCardUpdated(string ID, DailyOffer card)
    {
        for (int i = 0; i < allShopDealItems.Count; i++)
        {
            // A card is buyable only if the offer allows it and the deals have not expired.
            allShopDealItems[i].UpdateDeal(ID, card, card.GetCanBeBought() && !hasExpired);
        }

        for (int i = 0; i < allShopClubCardItems.Count; ++i)
        {
            allShopClubCardItems[i].updateNewDeal(i);
        }

        if (freeRewardItem != null)
        {
            freeRewardItem.UpdateItem();
        }
    }

    public void Update()
    {
        // The countdown ticks each frame only while the section is shown; OnHide clears the flag.
        if (isShown)
        {
            SetTimeLeft();
        }
    }

    /// <summary>
    /// Marks the deal generation as seen for this player when it is new, then creates cards for the
    /// current special offers.
    /// </summary>
    private void SetupDailyOffer()
    {
        long timeStamp = GolfDailyDealsManager.GetInstance.GetDealsGenerationTimestamp();
        bool itsNewDeal = GolfDailyDealsManager.GetInstance.isDealNew(PlayerData.Instance.Id);
        if (itsNewDeal) {
            GolfDailyDealsManager.GetInstance.SaveCurrentDealsGenerationTimestamp(PlayerData.Instance.Id);
        }

        int indexWidth = 0;

        foreach (DailyOffer offer in currentDailyOffer)
        {
            // A banner uses prefab 0 at the center, and the break stops any offers after it from
            // getting cards.
            if (offer.offerData.OfferType == DailyDealType.Banner)
            {
                GameObject floatingGameObject = Instantiate(DailyDealsManager.Instance.DailyDealsOfferPrefab[0], childContainer, false);

                floatingGameObject.GetComponent<UIDailyDealsOfferItem> ().SetupDeal (offer, false, true);
                
                RectTransform floatingTransform = floatingGameObject.GetComponent<RectTransform>();

                floatingTransform.pivot = new Vector2(0.5f, 1);
                floatingTransform.anchoredPosition = new Vector2(0, 0);

                allShopDealItems.Add(floatingGameObject.GetComponent<UIDailyDealsOfferItem>());

                break;

            }

            if (offer.offerData.OfferType == DailyDealType.Basic)
            {
                GameObject floatingGameObject = Instantiate(DailyDealsManager.Instance.DailyDealsOfferPrefab[1], childContainer, false);

                floatingGameObject.GetComponent<UIDailyDealsOfferItem> ().SetupDeal (offer, false, true);
                
                RectTransform floatingTransform = floatingGameObject.GetComponent<RectTransform>();

                float xPos = 0;

                // The first basic card sits left of center and every later one on the right; a 300
                // wide card with spacing 8 gets x of -158 or 158.
                if (indexWidth == 0)
                {
                    xPos = -(floatingTransform.sizeDelta.x * 0.5f + spacing.x);
                }
                else
                {
                    xPos = floatingTransform.sizeDelta.x * 0.5f + spacing.x;
                }

                floatingTransform.pivot = new Vector2(0.5f, 1);
                floatingTransform.anchoredPosition = new Vector2(xPos, 0);

                indexWidth++;

                allShopDealItems.Add(floatingGameObject.GetComponent<UIDailyDealsOfferItem>());
            }

            
        }
    }

    private void SetSize()
    {
        myRectTransform = GetComponent<RectTransform>();

        RectTransform itemPrefabRectTransform = ShopDealItemPrefab.GetComponent<RectTransform>();
        elementSize = itemPrefabRectTransform.sizeDelta;

        // One row by default, two when there is more than one special offer.
        int nRows = 1;
        if (DailyDealsManager.Instance.GetSpecialOffers() != null)
        {
            ThereIsAbigOffer = DailyDealsManager.Instance.GetSpecialOffers().Count > 1;

            // Add a row when there is more than one offer
            if (ThereIsAbigOffer)
            {
                nRows = 2;
            }
            else
            {
                nRows = 1;
            }
        }
        // Width stays as it is; height is rows times (item height + spacing) minus one spacing,
        // plus title, footer and description, so 300, 10 and two rows give 600 before the extras.
        Vector2 newSize = new Vector2 (myRectTransform.sizeDelta.x, (itemPrefabRectTransform.sizeDelta.y + spacing.y) * nRows - spacing.y + titleTransform.sizeDelta.y + footerTransform.sizeDelta.y + descriptionTransform.sizeDelta.y);
        myRectTransform.sizeDelta = newSize;

    }

    private void SetTimeLeft()
    {
        float timeLeft = DailyDealsManager.Get().GetThisDealRemainingTime();

        // Shows five seconds less than the deal's remaining time, clamped at zero, so 65 s
        // displays as 60 s and the countdown reaches zero as the five-second ending state begins.
        float time = timeLeft - 5;

        if (!hasExpired)
        {
            // Only shop deals subtitle 2
            string daysInLabel = LocalizationManager.Instance.GetLocaleString("shop_deals_subtitle_2");
            string replace = daysInLabel;
            // The time is wrapped in a rich-text color tag using hexColor.
            replace += "<color=" + hexColor + "> " + UIUtils.SecondsToTimeString(Mathf.Max(0, time), string.Empty) + "</color>";
            tfCountDown.text = replace;
        }
    }
}
