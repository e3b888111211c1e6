/*
 * Shows the details of one shop deal card, picked by its index in DealsManager, and keeps them
 * current while the popup is open. OnShow subscribes to DealsManager, fetches the card and its
 * club, and fills the view through SetupData. Deal updates for the same index redraw the view, and
 * deal changes or endings close the popup. The buy button hands the purchase to UIShopPopup.
 * InvokeHideEnd undoes the subscription, the club click handler and the particle pause set up
 * while showing.
 */
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core;

public class UIShopDealDescriptionPopup : UIPopup, DealsManager.IDealsListener
{
    public Text tfTitle;
    public Text tfLeft;
    public Text tfLeftLabel;
    public Text tfBuyLabel;
    public Text tfCost;
    public Text tfNoCardsLeft;
    public Image currencyIcon;
    public UIClubItem clubItem;
    public GameObject btBuyGO;

    private ShopCard shopCard;
    private Club club;
    /// <summary>
    /// Stays -1 until OnShow stores the index; OnDealCardUpdated compares incoming indices against
    /// it.
    /// </summary>
    private int idxCard = -1;

    public void OnShow (int idxCard)
    {
        // Subscription happens before the null check, so the popup is subscribed even when it
        // hides at once; the matching Unsubscribe is in InvokeHideEnd.
        Manager<DealsManager>.Get().Subscribe(this);
        this.idxCard = idxCard;
        shopCard = Manager<DealsManager>.Get().GetThisDealCard(idxCard);
        if (shopCard == null)
        {
            UIManager.Instance.Hide<UIShopDealDescriptionPopup>();
            return;
        }
        club = Manager<ClubsManager>.Instance.GetClub(shopCard.GetProductId());

        tfLeftLabel.text = LocalizationManager.Instance.GetLocaleString("cards_left_label");
        tfBuyLabel.text = LocalizationManager.Instance.GetLocaleString("buy_one_card_label");

        SetupData();

        clubItem.Setup(club, false, true);
        // Added on every OnShow and removed in InvokeHideEnd, so each show and hide pair keeps a
        // single handler attached.
        clubItem.OnClick += OnClubReleased;

    }

    public void SetupData ()
    {
        if (shopCard == null)
        {
            UIManager.Instance.Hide<UIShopDealDescriptionPopup>();
            return;
        }

        // Title key is the club tag followed by "_name".
        tfTitle.text = LocalizationManager.Instance.GetLocaleString(club.Config.Tag + "_name");

        // Zero or a negative remaining count is treated as sold out.
        if (shopCard.GetRemaining() <= 0)
        {
            //Sold Out, dont show normal texts and buy button
            if (!tfNoCardsLeft.gameObject.activeSelf)
            {
                tfNoCardsLeft.gameObject.SetActive(true);
            }

            if (tfLeft.gameObject.activeSelf)
            {
                tfLeft.gameObject.SetActive(false);
            }
            
            tfNoCardsLeft.text = LocalizationManager.Instance.GetLocaleString("no_cards_left_label");
            btBuyGO.SetActive(false);
            tfCost.text = string.Empty;
            tfBuyLabel.text = string.Empty;
        }
        else
        {
            if (tfNoCardsLeft.gameObject.activeSelf)
            {
                tfNoCardsLeft.gameObject.SetActive(false);
            }

            if(!tfLeft.gameObject.activeSelf)
            {
                tfLeft.gameObject.SetActive(true);
            }


            if (!btBuyGO.activeSelf)
            {
                btBuyGO.SetActive(true);
            }

            // Example: 3 remaining cards display as "x3".
            tfLeft.text = "x" + shopCard.GetRemaining();
            tfCost.text = StringUtils.FormatGroupSeparator(shopCard.GetPrice());

            // Only the currency "cash" gets the hard currency sprite; any other value gets the
            // soft one.
            currencyIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(shopCard.GetCurrency() == "cash" ? "sp_HardCurrency_1" : "sp_SoftCurrency_1"); 
        }
    }

    public void Signal_OnCloseRelease()
    {
        // Taps are ignored while the popup is animating in or out.
        if (IsAnimating) return;
        UIManager.Instance.Hide<UIShopDealDescriptionPopup>();
    }

    public void Signal_OnBuyRelease()
    {
        if (IsAnimating) return;
        if (shopCard == null) return;


        // The index and club go to UIShopPopup; this view redraws later, when OnDealCardUpdated
        // reports the same index.
        UIManager.Instance.Get<UIShopPopup>().OnDealBought(idxCard, club);
    }

    protected override void InvokeShowStart()
    {
        // Shop particles are paused while the popup is shown and restarted in InvokeHideEnd.
        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);
        base.InvokeShowStart();
    }

    protected override void InvokeHideEnd()
    {
        GolfAnalytics.Instance.OnShopDealDescriptionExit(club);

        base.InvokeHideEnd();
        Manager<DealsManager>.Instance.Unsubscribe(this);
        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);

        clubItem.OnClick -= OnClubReleased;

        // The header balance is refreshed after hiding, so it reflects any purchase made in the
        // popup.
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
    }

    void OnClubReleased(UIClubItem ClubItemReleased)
    {
        // Equips the club, updates the player's new-item data for it, redraws the item and asks
        // DealsManager to update all cards.
        Manager<ClubsManager>.Instance.EquipClub(ClubItemReleased.ClubObj.Config.Id);
        PlayerData.Instance.UserProducts.UpdateNewItems(ClubItemReleased.ClubObj.ID);
        ClubItemReleased.Setup(ClubItemReleased.ClubObj, false, false);
        Manager<DealsManager>.Get().RequestAllCardUpdate();
    }

    public void OnDealsChanged()
    {
        // Closes only when the daily deals manager reports that the deals changed.
        if (GolfDailyDealsManager.GetInstance.AreDealsChanged) UIManager.Instance.Hide<UIShopDealDescriptionPopup>();
    }

    public void OnDealsAreEnding()
    {
        UIManager.Instance.Hide<UIShopDealDescriptionPopup>();
    }

    public void OnDealCardUpdated(int idx, ShopCard card)
    {
        // Updates for other indices are ignored; a match plays a sound, redraws, and animates the
        // club's experience bar.
        if (idx == idxCard) {
            GameAudioManager.Instance.PlaySound("menu_money_in", false);
            SetupData();

            clubItem.AnimateExpFromCurrentToActual();
        }
    }
}
