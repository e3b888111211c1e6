/*
 * Shows one daily deal for a ball, club card, skin or placeholder item. OnShow subscribes to both
 * deal managers, and SetupGenericItem resets the panels and price; instantiateOfferItem then
 * builds a prefab for the first offer item, picked by product category. Club offers add a card
 * panel with remaining-stock labels and a clickable club that equips itself, and skin offers
 * switch to a final panel once bought. Purchases go through GolfDailyDealsManager; in-game and
 * in-app results both arrive as lists of product updates and are handled by PurchaseFeedback.
 */
using System.Collections.Generic;
using DailyDeals;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

public class UIShopDailyDealDescriptionPopup : UIPopup, IDealsListener, GolfDailyDealsManager.IDealsPurchaseListener {
    [Header("Shared")]
    [SerializeField]
    private Text tfTitle;

    [SerializeField]
    private GameObject btBuyGO;

    [SerializeField]
    private Text tfDescription;

    [SerializeField]
    private UICurrencyIconConfig btPrice;

    [Header("Card")]
    [SerializeField]
    private GameObject ClubGO;

    [SerializeField]
    private GameObject LeftCardTextsGO;

    [SerializeField]
    private Text tfNoMoreCard;

    [SerializeField]
    private Text tfLeftCardLabel;

    [SerializeField]
    private Text tfLeftCardAmount;

    [Header("Other item")]
    [SerializeField]
    private GameObject SharedGO;

    [SerializeField]
    private Transform ItemPlaceHolder;

    [SerializeField]
    private GameObject FinalGO;

    [SerializeField]
    private Text tfFinalBtn;

    private DailyOffer DailyDeal;

    private UIDailyDealsClubItem dailyDealClubItem;

    private OfferItemData OfferData;

    /// <summary>
    /// Set only when the offered product is a club, and the club branch of PurchaseFeedback depends
    /// on it.
    /// </summary>
    private UIClubItem club;

    /// <summary>
    /// The instantiated item prefab; the skin branch of PurchaseFeedback reads its
    /// UIDailyDealsSkinItem.
    /// </summary>
    private GameObject currentProductGo;

    private bool collecting;

    private int type = -1;

    protected override void Update() {
        base.Update();
        // Any shop particles that start playing while the popup is open are stopped again on the
        // next frame.
        if (Manager<UIParticlesManager>.Instance.IsPlayingParticles(ParticleType.Shop)) {
            Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, stopEmitting: true);
        }
    }

    /// <summary>
    /// Listeners are added before the null check. A null deal then asks to close through
    /// Signal_OnCloseRelease, which does nothing while the popup is animating.
    /// </summary>
    public void OnShow(DailyOffer deal) {
        DailyDealsManager.Instance.Subscribe(this);
        GolfDailyDealsManager.GetInstance.Subscribe(this);
        DailyDeal = deal;
        if (DailyDeal == null) {
            Signal_OnCloseRelease();
        } else {
            collecting = false;
            SetupGenericItem();
        }
    }

    private void SetupGenericItem() {
        // Starts from the shared layout with the club and final panels hidden. SetupCard turns the
        // club panel back on for club offers.
        ClubGO.SetActive(value: false);
        FinalGO.SetActive(value: false);
        SharedGO.SetActive(value: true);
        OfferData = DailyDeal.offerData.items[0];
        // Removes the previous item prefab so a re-shown popup holds only the new one. Unity's
        // Destroy takes effect at the end of the frame.
        foreach (Transform item in ItemPlaceHolder) {
            Object.Destroy(item.gameObject);
        }
        // Cleared so a non-club offer never keeps a club from an earlier show.
        club = null;
        tfTitle.text = LocalizationManager.Instance.GetLocaleString(DailyDeal.offerData.titleTag);
        // The final panel's button text is set up front, before ActiveFinalStatus may reveal it.
        tfFinalBtn.text = LocalizationManager.Instance.GetLocaleString("menu_ok");
        if (DailyDeal.offerData.IsInappPurchase) {
            btPrice.SetupAndActivate(GolfInApps.Instance.GetPriceString(DailyDeal.offerData.InappPurchaseId), newActive: false);
        } else {
            btPrice.SetupAndActivate(StringUtils.FormatGroupSeparator(DailyDeal.GetPrice()), inGameCurrency: true, DailyDeal.GetCurrency());
        }
        // Runs last because SetupCard and the "$" replacement in instantiateOfferItem overwrite
        // the description, price and title set above.
        instantiateOfferItem(OfferData.productId);
    }

    private void instantiateOfferItem(int id) {
        GameObject gameObject = null;
        UIDailyDealsItem uIDailyDealsItem = null;
        Transform parent = ItemPlaceHolder;
        // The ball branch excludes skins and clubs explicitly, so those ids reach their own
        // branches even if ProductIsCustomizationItem also accepts them. A club builds its card
        // panel right away.
        if (ProductIdsMapper.ProductIsCustomizationItem(id) && !ProductIdsMapper.ProductIsSkin(id) && !ProductIdsMapper.ProductIsClub(id)) {
            gameObject = DatabaseHandler.GetDatabaseOfType<UIDailyDealsItemDatabase>().Get<UIDailyDealsItem>("UIDailyDealsBallItem").gameObject;
        } else if (ProductIdsMapper.ProductIsClub(id)) {
            gameObject = DatabaseHandler.GetDatabaseOfType<UIDailyDealsItemDatabase>().Get<UIDailyDealsItem>("UIDailyDealsBigClubItem").gameObject;
            SetupCard();
        } else if (ProductIdsMapper.ProductIsSkin(id)) {
            // Skin offers use the shop_get_it_now text as their description.
            tfDescription.text = LocalizationManager.Instance.GetLocaleString("shop_get_it_now");
            gameObject = DatabaseHandler.GetDatabaseOfType<UIDailyDealsItemDatabase>().Get<UIDailyDealsItem>("UIDailyDealsBigSkinItem").gameObject;
        } else if (ProductIdsMapper.ProductIsPlaceholderItem(id)) {
            gameObject = DatabaseHandler.GetDatabaseOfType<UIDailyDealsItemDatabase>().Get<UIDailyDealsItem>("UIDailyDealsBigRandomItem").gameObject;
        }
        // Instantiated with worldPositionStays false, so the prefab keeps its local layout under
        // the placeholder.
        currentProductGo = Object.Instantiate(gameObject, parent, worldPositionStays: false);
        uIDailyDealsItem = currentProductGo.GetComponent<UIDailyDealsItem>();
        uIDailyDealsItem.OnSetup(OfferData);
        if (ProductIdsMapper.ProductIsClub(id)) {
            // Clicks on the club go to OnClubReleased; the handler is attached to the club item of
            // the freshly created prefab.
            club = currentProductGo.GetComponent<UIDailyDealsClubItem>().GetClubItem();
            club.OnClick += OnClubReleased;
            // For the offer id daily_deal, the title becomes the club's localized name, looked up
            // as its config tag plus _name.
            if (DailyDeal.offerData.offerID.Equals("daily_deal")) {
                tfTitle.text = LocalizationManager.Instance.GetLocaleString(club.ClubObj.Config.Tag + "_name");
            }
        }
        // Any "$" in the title becomes the item's display name; a title without one is left
        // unchanged.
        tfTitle.text = tfTitle.text.Replace("$", uIDailyDealsItem.Name);
    }

    public void Signal_OnCloseRelease() {
        if (!IsAnimating) {
            UIManager.Instance.Hide<UIShopDailyDealDescriptionPopup>();
        }
    }

    public void Signal_OnBuyRelease() {
        if (!IsAnimating && DailyDeal != null) {
            GolfDailyDealsManager.GetInstance.TryBuyDeal(DailyDeal.offerData.offerID);
        }
    }

    protected override void InvokeShowStart() {
        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, stopEmitting: true);
        base.InvokeShowStart();
    }

    protected override void InvokeHideEnd() {
        // Cleanup runs only while the popup's GameObject is active. Otherwise base.InvokeHideEnd,
        // unsubscribing, the particle restart and the header refresh are all skipped.
        if (base.gameObject.activeSelf) {
            base.InvokeHideEnd();
            DailyDealsManager.Instance.Unsubscribe(this);
            GolfDailyDealsManager.GetInstance.Unsubscribe(this);
            Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
            UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        }
    }

    public void OnDealsChanged() {
        if (GolfDailyDealsManager.GetInstance.AreDealsChanged) {
            UIManager.Instance.Hide<UIShopDailyDealDescriptionPopup>();
        }
    }

    public void OnDealsAreEnding() {
        UIManager.Instance.Hide<UIShopDailyDealDescriptionPopup>();
    }

    private void SetupCard() {
        ClubGO.SetActive(value: true);
        SetupCardLeftLabelsData();
    }

    /// <summary>
    /// Shows either the remaining count or a sold-out message. With GetRemaining() returning 3, the
    /// label reads x3 and the in-game price is re-applied; with 0 or less, the final panel is shown
    /// instead.
    /// </summary>
    public void SetupCardLeftLabelsData() {
        tfDescription.text = LocalizationManager.Instance.GetLocaleString("buy_one_card_label");
        bool soldOut = DailyDeal.GetRemaining() <= 0;
        if (soldOut) {
            tfNoMoreCard.text = LocalizationManager.Instance.GetLocaleString("no_cards_left_label");
            ActiveFinalStatus();
        } else {
            tfLeftCardAmount.text = "x" + DailyDeal.GetRemaining();
            tfLeftCardLabel.text = LocalizationManager.Instance.GetLocaleString("cards_left_label");
            btPrice.SetupAndActivate(StringUtils.FormatGroupSeparator(DailyDeal.GetPrice()), inGameCurrency: true, DailyDeal.GetCurrency());
        }
        // When sold out, only the no-cards text is visible. Otherwise the count labels and the
        // shared panel are shown.
        tfNoMoreCard.gameObject.SetActive(soldOut);
        LeftCardTextsGO.gameObject.SetActive(!soldOut);
        SharedGO.SetActive(!soldOut);
    }

    /// <summary>
    /// Equips the clicked club, passes its ID to UpdateNewItems and redraws it with setActive
    /// false. It then asks the deals manager to refresh this offer.
    /// </summary>
    private void OnClubReleased(UIClubItem ClubItemReleased) {
        Manager<ClubsManager>.Instance.EquipClub(ClubItemReleased.ClubObj.Config.Id);
        PlayerData.Instance.UserProducts.UpdateNewItems(ClubItemReleased.ClubObj.ID);
        ClubItemReleased.Setup(ClubItemReleased.ClubObj, setActive: false);
        GolfDailyDealsManager.GetInstance.RequestDealUpdate(DailyDeal.offerData.offerID);
    }

    public void OnDealCardUpdated(string id, DailyOffer card) {
        // Updates for other offers are ignored. Each offer item becomes a user_info_update
        // carrying its product id and quantity, so in-game purchases share the in-app feedback
        // path.
        if (id != DailyDeal.offerData.offerID) return;
        List<golf.user_info_update> list = new List<golf.user_info_update>();
        foreach (OfferItemData item in card.offerData.items) {
            golf.user_info_update user_info_update = new golf.user_info_update();
            user_info_update.product_id = item.productId;
            user_info_update.delta_amount = item.productQuantity;
            list.Add(user_info_update);
        }
        PurchaseFeedback(list, isInapp: false);
    }

    public void OnDealCardUpdatedInApp(List<golf.user_info_update> productUpdates) {
        PurchaseFeedback(productUpdates, isInapp: true);
    }

    private void PurchaseFeedback(List<golf.user_info_update> productUpdates, bool isInapp = false) {
        // Every update is checked, and ids that are neither clubs nor skins get no feedback here.
        // A club update re-reads the remaining count through SetupCard and animates the club's
        // experience, which relies on club having been set by instantiateOfferItem.
        for (int i = 0; i < productUpdates.Count; i++) {
            golf.user_info_update user_info_update = productUpdates[i];
            int product_id = user_info_update.product_id;
            if (ProductIdsMapper.ProductIsClub(product_id)) {
                GameAudioManager.Instance.PlaySound("menu_money_in", false);
                SetupCard();
                club.AnimateExpFromCurrentToActual();
            } else if (ProductIdsMapper.ProductIsSkin(product_id)) {
                Manager<PlayerCustomizationDataManager>.Get().Equip(1, product_id);
                Manager<PlayerCustomizationDataManager>.Get().SynchServer();
                currentProductGo.GetComponent<UIDailyDealsSkinItem>().EquipCard(true);
                ActiveFinalStatus();
            }
        }
    }

    /// <summary>
    /// Swaps the shared panel for the final one, whose button text was set in SetupGenericItem.
    /// </summary>
    private void ActiveFinalStatus() {
        SharedGO.SetActive(value: false);
        FinalGO.SetActive(value: true);
    }
}
