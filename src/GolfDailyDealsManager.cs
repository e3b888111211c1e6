/*
 * Extends DailyDealsManager with the game's purchase flow and server sync for daily deals.
 * TryBuyDeal checks and spends coins or cash locally, then BuyDealCardRequest sends the purchase
 * either to the in-app store or to the soft-purchase manager. ProcessSoftPurchase later applies
 * the returned product updates to clubs or user products and forwards them to subscribed
 * listeners. ReceivedDataFromServer turns the server's deal status into DailyOffers, tracking per
 * player whether the deal generation changed and whether non-daily cards are hidden, then hands
 * them to SetupDeals. The test methods build fixed sample deals the same way.
 */
using System;
using System.Collections.Generic;
using DailyDeals;
using golf;
using UnityEngine;
using TorroLor.MUGOlf;

public class GolfDailyDealsManager : DailyDealsManager
{
    /// <summary>
    /// Implemented by anything that must react to the product updates delivered by
    /// ProcessSoftPurchase.
    /// </summary>
    public interface IDealsPurchaseListener
    {
        void OnDealCardUpdatedInApp(List<user_info_update> productUpdates);
    }

    /// <summary>
    /// Set on each server update in ReceivedDataFromServerSafe and read through AreDealsChanged.
    /// </summary>
    bool dealsAreChanged = false;

    /// <summary>
    /// Subscribe skips duplicates and Unsubscribe skips absent entries. The list is walked with
    /// foreach while notifying, so listeners must not subscribe or unsubscribe from inside
    /// OnDealCardUpdatedInApp.
    /// </summary>
    protected List<IDealsPurchaseListener> purchaseListeners = new List<IDealsPurchaseListener>();

    public static GolfDailyDealsManager GetInstance
    {
        get
        {
            // Casts the base singleton; throws InvalidCastException if Instance is not a
            // GolfDailyDealsManager.
            return (GolfDailyDealsManager)Instance;
        }
    }

    public void Subscribe(IDealsPurchaseListener listener)
    {
        if (!purchaseListeners.Contains(listener))
        {
            purchaseListeners.Add(listener);
        }
    }

    public void Unsubscribe(IDealsPurchaseListener listener)
    {
        if (purchaseListeners.Contains(listener))
        {
            purchaseListeners.Remove(listener);
        }
    }

    /// <summary>
    /// Runs the base check first. For deals that are not in-app, the currency is "cash" → hard and
    /// anything else → soft, and it must be affordable. For example, a 500-coin deal with 300 coins
    /// opens the SoftCurrency shop section and returns false with no request sent. In-app deals
    /// skip the local check and show a waiting popup once requested.
    /// </summary>
    public override bool TryBuyDeal(string dealId)
    {
        bool purchaseOk = base.TryBuyDeal(dealId);

        if (!purchaseOk)
            return false;

        var offer = GetCurrentOfferById(dealId);

        if (!offer.offerData.IsInappPurchase)
        {
            CostData.CurrencyTypes currencyType = offer.GetCurrency() == "cash" ? CostData.CurrencyTypes.HardCurrency : CostData.CurrencyTypes.SoftCurrency;

            if (!PlayerData.Instance.CurrenciesData.CanAfford(currencyType, offer.GetPrice()))
            {
                if (currencyType == CostData.CurrencyTypes.SoftCurrency)
                {
                    UIManager.Instance.Get<UIHeader>().GoToShopSection("SoftCurrency");
                }
                else
                {
                    UIManager.Instance.Get<UIHeader>().GoToShopSection("HardCurrency");
                }

                return false;
            }

            if (currencyType == CostData.CurrencyTypes.HardCurrency)
            {
                GameAudioManager.Instance.PlaySound("collect_gems");
                // The price is taken from the player's balance here, before BuyDealCardRequest is
                // called.
                PlayerData.Instance.CurrenciesData.SpendHardCurrency(offer.GetPrice());
            }
            else
            {
                PlayerData.Instance.CurrenciesData.SpendSoftCurrency(offer.GetPrice());
            }
        }

        bool requestResult = BuyDealCardRequest(dealId);

        if (requestResult && offer.offerData.IsInappPurchase)
        {
            UIManager.Instance.Show<UIWaitingPopup>().Setup(
                LocalizationManager.Instance.GetLocaleString(
                    "feedback_purchase_wait"));
            UIManager.Instance.Show<UIWaitingPopup>();
        }

        return requestResult;
    }

    public override bool BuyDealCardRequest(string dealId)
    {
        // Returns true once the purchase is dispatched, not when it completes. In-app offers go to
        // the store and other offers go to RequestSoftPurchase with a quantity of 1.
        if (base.BuyDealCardRequest(dealId))
        {
            var offer = GetCurrentOfferById(dealId);

            if (offer.offerData.IsInappPurchase)
            {
                BuyDealInapp(offer.offerData);
                return true;
            }

            Manager<SoftPurchasesManager>.Instance.RequestSoftPurchase(dealId, 1, false, true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same call as OnPurchaseDealReleased: both pass the offer id and its store product id to
    /// PurchaseShopDeal.
    /// </summary>
    public void BuyDealInapp(DailyOfferData data)
    {
        GolfInApps.Instance.PurchaseShopDeal(data.offerID, data.InappPurchaseId);
    }

    /// <summary>
    /// Builds one line per product with the ID in green, followed by delta, total and type. An
    /// empty list gives an empty string.
    /// </summary>
    private string PurchaseLog(List<user_info_update> products)
    {
        string result = string.Empty;

        foreach (user_info_update p in products)
        {
            result += RichTextTag.AddRichTextTags(
                "ID: " + p.product_id, RichTextTag.Color(Color.green));

            result += " Delta: " + p.delta_amount + " Total: " + p.final_amount + " Type: " + p.type;

            result += Environment.NewLine;
        }
        return result;
    }

    /// <summary>
    /// Hides the waiting popup and applies each update. For clubs, delta_amount is added to the
    /// current quantity, and the level is kept at least 1 (for example, 3 + 2 → 5 at level 1 if the
    /// level was 0). Bags, club quantities, customization items and currencies are set to
    /// final_amount. Any other product is removed from the caller's list, so listeners receive only
    /// the recognized ones.
    /// </summary>
    public void ProcessSoftPurchase(string purchase_id, List<user_info_update> products)
    {
        UIManager.Instance.Hide<UIWaitingPopup>();

        // Walks backwards so that RemoveAt(i) does not shift items that have not been visited yet.
        for (int i = products.Count - 1; i >= 0; i--)
        {
            user_info_update product = products[i];
            int id = product.product_id;

            if (ProductIdsMapper.ProductIsClub(id))
            {
                Club club = Manager<ClubsManager>.Instance.GetClub(id);
                // A club id that ClubsManager does not know is left unchanged but stays in the
                // list.
                if (club != null)
                {
                    Manager<ClubsManager>.Get().UpdateClubQuantity(club.ID, Mathf.Max(club.Level, 1), club.Quantity + product.delta_amount);
                }
            }
            else if (ProductIdsMapper.ProductIsBag(id) ||
                ProductIdsMapper.ProductIsClubQuantity(id) ||
                ProductIdsMapper.ProductIsCustomizationItem(id) ||
                ProductIdsMapper.ProductIsHardCurrency(id) ||
                ProductIdsMapper.ProductIsSoftCurrency(id))
            {
                PlayerData.Instance.UserProducts.UpdateProduct(id, user_info_update.type_enum.ITEM_ADD, (ulong)product.final_amount, false);
            }
            else
            {
                products.RemoveAt(i);
            }

        }

        // The deal is marked bought before listeners are notified.
        BoughtResult(purchase_id);

        foreach (IDealsPurchaseListener listener in purchaseListeners)
        {
            listener.OnDealCardUpdatedInApp(products);
        }
    }

    public void OnPurchaseDealReleased(DailyOfferData product)
    {
        GolfInApps.Instance.PurchaseShopDeal(product.offerID, product.InappPurchaseId);
    }

    public void ReceivedDataFromServer(golf.shop_deal_status serverData)
    {
        // Exceptions from the conversion are caught and not rethrown. SetupDeals is then not
        // reached for this update.
        try
        {
            ReceivedDataFromServerSafe(serverData);
        }
        catch (System.Exception)
        {

        }
    }

    public bool AreDealsChanged
    {
        get
        {
            return dealsAreChanged;
        }
    }

    void ReceivedDataFromServerSafe(golf.shop_deal_status serverData)
    {
        if (serverData == null)
            return;
        DailyDealsConfigurationHandler dailyDealsConfiguration = ConfigurationManager.Instance.DailyDealsConfiguration;
        DailyOffers data = new DailyOffers();
        data.seconds_remaining = serverData.seconds_remaining;
        data.generation_timestamp = serverData.creation_timestamp;
        data.offers = new List<DailyOfferData>();
        // The stored timestamp is read before SaveCurrentDealsGenerationTimestamp runs; that order
        // is what lets the comparison see the previous value.
        dealsAreChanged = GetSavedDealsGenerationTimestamp(PlayerData.Instance.Id) != data.generation_timestamp;
        SaveCurrentDealsGenerationTimestamp(PlayerData.Instance.Id);

        if (dealsAreChanged)
        {
            UIShopDailyOffersSection.DealsAreChanged();
        }

        bool hideTime = false;
        long watchedTime = GetSavedDealsGenerationTimestamp(PlayerData.Instance.Id);
        long devTime = GetSavedDealsAsKilledTimestamp(PlayerData.Instance.Id);

        // When the generation differs from the saved one while promotions are active, the
        // non-daily cards are hidden and this generation is recorded as killed. A later update
        // with the same generation matches devTime and stays hidden even after promotions end.
        if ( data.generation_timestamp != watchedTime && GolfPromoBadgeManager.Instance.NumActivePromotions > 0 )
        {
            hideTime = true;
            GolfDailyDealsManager.GetInstance.SaveCurrentDealsAsKilled(PlayerData.Instance.Id, data.generation_timestamp);
        }

        if (data.generation_timestamp == devTime)
        {
            hideTime = true;
        }

        foreach (golf.shop_deal_card card in serverData.cards)
        {
            // "none" cards are always skipped. While hideTime is set, only "daily_deal" is kept.
            if (card.id == "none") continue;
            if (hideTime && card.id != "daily_deal") continue;

            DailyOfferData offerData = new DailyOfferData();
            offerData.offerID = card.id;
            offerData.remaining = card.remaining;
            offerData.max_buyable = card.max_buyable;
            // Number already bought; for example max_buyable 3 with remaining 1 gives 2.
            offerData.quantity = card.max_buyable - card.remaining;
            offerData.prizes = card.costs;
            offerData.currencies = card.currencies;

            // Exactly one currency that contains neither "cash" nor "coin" is treated as a store
            // product id. For example, ["cash"] and ["coin", "cash"] both stay non-in-app.
            if (card.currencies.Count == 1 && !card.currencies[0].Contains("cash") && !card.currencies[0].Contains("coin"))
            {
                offerData.IsInappPurchase = true;
                offerData.InappPurchaseId = card.currencies[0];
            }
            else
            {
                offerData.currencies = card.currencies;
            }
            
            // "daily_deal" is always Daily; other cards take their type from box_type. Box types
            // other than GOLF_BAG and CLUB_CRATE leave OfferType at its default.
            if (card.id == "daily_deal")
            {
                offerData.OfferType = DailyDealType.Daily;
            }
            else if (card.box_type == golf.shop_deal_card.box_enum.GOLF_BAG)
            {
                offerData.OfferType = DailyDealType.TwoCards;
            }
            else if (card.box_type == golf.shop_deal_card.box_enum.CLUB_CRATE)
            {
                offerData.OfferType = DailyDealType.OneCard;
            }

            DailyDealConfigDataData extraData = null;
            offerData.discounts = new List<int>();
            // Config keyed by card id supplies title, description and old costs, used as
            // discounts. Without an entry, discounts stay an empty list.
            if (dailyDealsConfiguration.extraProductsDictionary.ContainsKey(card.id))
            {
                extraData = dailyDealsConfiguration.extraProductsDictionary[card.id];
                offerData.titleTag = extraData.TitleId;
                offerData.descriptionTag = extraData.TextId;
                offerData.discounts = new List<int>(extraData.OldCost);
            }

            offerData.items = new List<OfferItemData>();

            // Items and quantities are paired by index, so quantities needs at least as many
            // entries as items.
            for (int i = 0; i < card.items.Count; i++)
            {
                OfferItemData itemData = new OfferItemData();
                itemData.productId = card.items[i];
                itemData.productQuantity = card.quantities[i];
                if (extraData != null)
                {
                    itemData.customDescription = extraData.TextId;
                }
                itemData.Log();
                offerData.items.Add(itemData);
            }
            offerData.Log();
            data.offers.Add(offerData);
        }
        SetupDeals(data);
    }

    /// <summary>
    /// Refreshes the shop's free-reward item if one is in the scene. If the free-coins popup is
    /// already active it is told of success; otherwise the popup is opened only when
    /// forceFreeCoinsPopup is true.
    /// </summary>
    public void UpdateFreeRewardItem(bool forceFreeCoinsPopup = true)
    {
        var freeRewardItem = UnityEngine.GameObject.FindObjectOfType<UIShopFreeReward>();
        if (freeRewardItem != null)
        {
            freeRewardItem.UpdateItem();
        }

        if (UIManager.Instance.Get<UIFreeCoinsPopup>().isActiveAndEnabled)
        {
            UIManager.Instance.Get<UIFreeCoinsPopup>().ProgressiveRewardSuccess();
        }
        else if (forceFreeCoinsPopup)
        {
            UIManager.Instance.Show<UIFreeCoinsPopup>();
        }
    }

    /// <summary>
    /// Builds a daily deal plus two deals of SecondOffertype, with 160 seconds left and the current
    /// time in ticks as the generation timestamp.
    /// </summary>
    public void SetupTestDeals(int SecondOffertype = 0, bool single = true)
    {
        DailyOffers data = new DailyOffers();
        data.seconds_remaining = 160f;
        data.generation_timestamp = DateTime.Now.Ticks;
        data.offers = new List<DailyOfferData>();

        data.offers.Add(testDailyOfferData("daily_deal", 2, true));
        data.offers.Add(testDailyOfferData("deal_big_small_1", SecondOffertype, single));
        data.offers.Add(testDailyOfferData("deal_big_small_2", SecondOffertype, single));

        SetupDeals(data);
    }

    /// <summary>
    /// dealnumber chooses how many deals are built, from 1 to 3; a deal number of 1 means single.
    /// With two deals the second is OneCard, and with three deals both extras become TwoCards.
    /// </summary>
    public void SetupTestDealsFromOption(int dealnumber, int deal1Number, int deal1Type, int deal2Number, int deal2Type)
    {
        DailyOffers data = new DailyOffers();
        data.seconds_remaining = 30f;
        data.generation_timestamp = 1553002800000;
        data.offers = new List<DailyOfferData>();
        data.Log();

        if (dealnumber > 0)
        {
            data.offers.Add(testDailyOfferData("daily_deal", 2, true));
            data.offers[0].Log();
        }
        if (dealnumber > 1)
        {

            data.offers.Add(testDailyOfferData("deal_big_small_1", deal1Type, deal1Number == 1));
            data.offers[1].Log();
            data.offers[1].OfferType = DailyDealType.OneCard;
        }
        if (dealnumber > 2)
        {
            data.offers.Add(testDailyOfferData("deal_big_small_2", deal2Type, deal2Number == 1));
            data.offers[2].Log();

            data.offers[1].OfferType = DailyDealType.TwoCards;
            data.offers[2].OfferType = DailyDealType.TwoCards;

        }
        
        SetupDeals(data);
    }

    /// <summary>
    /// Every sample costs 10 cash with a 20 discount and one purchase allowed. Type 0–5 picks one
    /// item and any other type adds none. When single is false, the offer becomes OneCard and gets
    /// a second item from the same switch, where type 3 uses a different product.
    /// </summary>
    DailyOfferData testDailyOfferData(string id, int type, bool single = true)
    {
        var data = new DailyOfferData()
        {
            prizes = new List<int> { 10 },
            currencies = new List<string> { "cash" },
            discounts = new List<int> { 20 },
            remaining = 1,
            max_buyable = 1,
            quantity = 0,
            offerID = id,
            titleTag = "daily_offer_title",
            descriptionTag = "daily_offer_title"
        };

        if (data.offerID == "daily_deal")
        {                
            data.OfferType = DailyDealType.Daily;
        }
        else
        {
            data.OfferType = DailyDealType.TwoCards;
        }

        data.items = new List<OfferItemData>();
        switch (type)
        {
            case 0:
                data.items.Add(testOfferItemData(productId: 1500));
                break;

            case 1:
                data.items.Add(testOfferItemData(productId: 3000));
                break;

            case 2:
                data.items.Add(testOfferItemData(productId: 506));
                break;

            case 3:
                data.items.Add(testOfferItemData(productId: 8000, productQuantity: 10000));
                break;

            case 4:
                data.items.Add(testOfferItemData(productId: 70001));
                break;

            case 5:
                data.items.Add(testOfferItemData(productId: 100));
                break;
            default:
                break;
        }
        if (!single)
        {
            data.OfferType = DailyDealType.OneCard;
            switch (type)
            {
                case 0:
                    data.items.Add(testOfferItemData(productId: 1500));
                    break;

                case 1:
                    data.items.Add(testOfferItemData(productId: 3000));
                    break;

                case 2:
                    data.items.Add(testOfferItemData(productId: 506));
                    break;

                case 3:
                    data.items.Add(testOfferItemData(productId: 8001));
                    break;

                case 4:
                    data.items.Add(testOfferItemData(productId: 70001));
                    break;

                case 5:
                    data.items.Add(testOfferItemData(productId: 100));
                    break;
                default:
                    break;
            }
        }
        return data;
    }

    OfferItemData testOfferItemData(int productId = 1, int productQuantity = 1, string customDescription = "")
    {
        // Defaults give quantity 1 and an empty custom description.
        var itemData = new OfferItemData()
        {
            productId = productId,
            productQuantity = productQuantity,
            customDescription = customDescription
        };

        return itemData;
    }
}
