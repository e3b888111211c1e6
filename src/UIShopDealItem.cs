/*
 * Drives one deal tile in the shop list: it shows a club, its price and currency icon, a sold-out
 * state and a star particle for rarer clubs. SetupDeal fills the tile, UpdateDeal reruns it and
 * animates experience, and updateNewDeal rebuilds the product from a daily offer looked up by
 * dealId. A non-null dealId marks the tile as a new deal, which changes what the buy button opens.
 * A bag opens the box info popup, any other new deal opens the daily deal description, and other
 * tiles open UIShopDealDescriptionPopup by index. Entrance, exit and expiry effects come from
 * clips on the tile's Animation component.
 */
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core;
using DailyDeals;

public class UIShopDealItem : UIShopPurchaseItem
{
	[SerializeField]
	private Text TfProductPrice;
	[SerializeField]
	private Image ProductCurrencyIcon;
	[SerializeField]
	private RectTransform SoldOutPanel;
	[SerializeField]
	private Text TfSoldOut;
	[SerializeField]
	private UIClubItem clubItem;

    public ParticleSystem StarParticle;
	private int dealIdx;
	private bool buyable;
	private bool updateBuyableGfx;

	private Club club;
    private bool IsNewDeal = false;
    private string dealId = null;
    
    /// <summary>
    /// Product id from the previous updateNewDeal call; -1 before the first one.
    /// </summary>
    private int oldID = -1;
    
	/// <summary>
	/// Left empty; deal tiles are filled through SetupDeal instead.
	/// </summary>
	public override void Setup (ProductData purchase)
	{
	}

	public void SetupDeal(int dealIdx, ProductData purchase, bool buyable, int price, string currency, bool usePrevValue = false, bool updateBuyableGfx = true, string dealId = null)
    {
		this.dealIdx = dealIdx;
		this.buyable = buyable;

		club = Manager<ClubsManager>.Instance.GetClub(purchase.ProductId);
        // The rarity database key joins the lowercased terrain name and the rarity name with "$".
        string clubBackgroundDBId = club.Config.Terrain.ToString().ToLower() + "$" + club.Config.Rarity.ToString();
        UIClubRarityData clubRarityData = DatabaseHandler.GetDatabaseOfType<UIClubsCategoryDataBase>().Get<UIClubRarityData>(clubBackgroundDBId);


		clubItem.SetupForDeal(club, false, true);
		TfProductPrice.text = StringUtils.FormatGroupSeparator(price);
		ProductCurrencyIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(purchase.PurchaseCurrency == "cash" ? "sp_HardCurrency_1" : "sp_SoftCurrency_1");
        // When this is false, the sold-out panel and interactivity stay as they were.
        if (updateBuyableGfx)
            UpdateBuyableGfx(this.buyable);

		// The star shows only for non-common rarity when the sold-out panel is hidden, so it must
		// run after UpdateBuyableGfx has set the panel.
		StarParticle.gameObject.SetActive (clubRarityData.Rarity != CustomizationItemRarity.common && !SoldOutPanel.gameObject.activeInHierarchy);

        // A null dealId leaves any earlier IsNewDeal and dealId in place, so once a tile is marked
        // as new it stays new.
        if (dealId != null)
        {
            IsNewDeal = true;
            this.dealId = dealId;
        }
	}

    public void UpdateDeal(int dealIdx, ProductData purchase, bool buyable, int price, string currency)
    {
        // The field turns true when the deal goes from buyable to not buyable and is passed on, so
        // the sold-out graphics get refreshed.
        if (this.buyable && !buyable)
        {
            updateBuyableGfx = true;
        }
        SetupDeal(dealIdx, purchase, buyable, price, currency, true, updateBuyableGfx);
        clubItem.AnimateExpFromCurrentToActual();

    }

    public void updateNewDeal(int phase)
    {
        // Relies on the dealId stored by an earlier SetupDeal; only the offer's first item is
        // read.
        DailyOffer cardOffer = DailyDealsManager.Get().GetCurrentOfferById(dealId);

        ProductData product = new ProductData();
        product.ID = cardOffer.offerData.items[0].productId.ToString();
        product.ProductId = cardOffer.offerData.items[0].productId;
        product.Amount = cardOffer.GetQuantity();
        product.PurchasePrice = cardOffer.GetPrice();
        product.PurchaseCurrency = cardOffer.GetCurrency();
        
        bool isNewCard = oldID != product.ProductId;
        
        oldID = product.ProductId;
        
        // The phase is stored as the deal index, and passing dealId again keeps the tile marked as
        // new.
        SetupDeal(phase, product, cardOffer.GetCanBeBought(), cardOffer.GetPrice(),
            cardOffer.GetCurrency(), false, true, dealId);
    }

	public bool IsSameObj (Club newObj)
	{
		return newObj == club;
	}

    public void AnimateEntrance(float delay)
    {
		// Alpha 0 keeps the tile invisible until the entrance clip plays after the delay.
		GetComponent<CanvasGroup>().alpha = 0;
        StartCoroutine(EntranceCoroutine(delay));
    }

    public void AnimateExit()
    {
        Animation an = GetComponent<Animation>();

        if (an != null)
        {
            an.Play("dailyDealItem@Exit");
        }
    }

    private System.Collections.IEnumerator EntranceCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        Animation an = GetComponent<Animation>();

        if (an != null)
        {
            an.Play("dailyDealItem@Enter");
            GameAudioManager.Instance.PlaySound("popup_in", 0.5f);
        }
    }

    private void OnDisable()
    {
        Animation an = GetComponent<Animation>();
        // Samples the clip at one second and sets alpha to 1, so a tile disabled mid-animation
        // comes back visible.
        an.clip.SampleAnimation(an.gameObject, 1.0f);
        an.GetComponent<CanvasGroup>().alpha = 1;
    }

    public void Signal_OnBuyRelease()
    {
        if (IsNewDeal) {
            DailyOffer card = DailyDealsManager.Instance.GetCurrentOfferById(dealId);
            
            // Bag products open the box info popup, using the offer's first currency and first
            // price.
            if (ProductIdsMapper.ProductIsBag(card.offerData.items[0].productId))
            {
                ProductData product = new ProductData
                {
                    ProductId = card.offerData.items[0].productId,
                    PurchaseCurrency = card.offerData.currencies[0],
                    PurchasePrice = card.offerData.prizes[0]
                };
                UIShopBoxInfoPopup.Setup(product, card);
                UIManager.Instance.Show<UIShopBoxInfoPopup>();
            }
            else
            {
                UIShopDailyDealDescriptionPopup popup = UIManager.Instance.Show<UIShopDailyDealDescriptionPopup>();
                popup.OnShow(card);
            }
            return;
        }
        
        
        // Tiles not marked as new open the older description popup by deal index.
        UIShopDealDescriptionPopup itemDescPopup = UIManager.Instance.Show<UIShopDealDescriptionPopup>();
        itemDescPopup.OnShow(dealIdx);
    }

    public void SetNotBuyable(bool animated = true)
    {
        UpdateBuyableGfx(false);

        if (!animated)
        {
            return;
        }
        // The expiry animation plays only if the tile was buyable, so a tile already sold out does
        // not replay it.
        if (!buyable) {
            return;
        }
        
        Animation an = GetComponent<Animation>();

        if (an != null)
        {
            an.Play("dailyDealItem@Expired");
        }
    }

	void UpdateBuyableGfx (bool buyable)
	{
		// A club at its max level always shows as sold out, whatever the argument says.
		if (club.getCurrentLevel() == club.Config.MaxLevel) buyable = false;

		if (buyable) {
			//Can buy
			SoldOutPanel.gameObject.SetActive (false);
			// The CanvasGroup flags switch tapping on or off; a tile without one changes only its
			// panel.
			CanvasGroup buyCg = GetComponent<CanvasGroup> ();
			if (buyCg != null)
			{
				buyCg.interactable = true;
				buyCg.blocksRaycasts = true;
			}
		} else {
			//Sold Out
			SoldOutPanel.gameObject.SetActive(true);
			TfSoldOut.text = LocalizationManager.Instance.GetLocaleString("sold_out");
			StarParticle.gameObject.SetActive(false);
			CanvasGroup cg = GetComponent<CanvasGroup> ();
			if (cg != null)
			{
				cg.interactable = false;
				cg.blocksRaycasts = false;
			}
		}
	}
}
