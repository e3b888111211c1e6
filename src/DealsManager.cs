/*
 * Holds the current deal cards built from server data, a countdown based on real time, and a list
 * of listeners. SetupDeals replaces the cards, re-arms the ending signal and sends OnDealsChanged.
 * Update then sends OnDealsAreEnding once, when fewer than 5 seconds remain. Card index i pairs
 * with DEALS_NAMES[i]. BuyDealCardRequest turns an index into a purchase id for
 * SoftPurchasesManager, and BoughtResult turns the id back into an index, raises the club's
 * quantity and sends OnDealCardUpdated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using golf;
using TorroLor.MUGOlf;

public class DealsManager : Manager<DealsManager>
{

    public interface IDealsListener
    {
        void OnDealsChanged();
        void OnDealsAreEnding();

        void OnDealCardUpdated(int idx, ShopCard card);
    }

    private float dealsEndsAtGameTime;

    private List<ShopCard> thisDealCards = null;

    private List<IDealsListener> allListeners = null;

    /// <summary>
    /// The position of each name is the card index it buys, so only the first three cards can be
    /// bought.
    /// </summary>
    public static readonly string[] DEALS_NAMES =
    {
        "deal_common",
        "deal_premium",
        "deal_vip"
    };

    private bool dealIsEndingSignalled;

    public void SetupDeals(golf.shop_cards serverData)
    {
        // realtimeSinceStartup ignores time scale. With seconds_remaining 3600 at time 100, the
        // deals end at 3700.
        dealsEndsAtGameTime = Time.realtimeSinceStartup + serverData.seconds_remaining;

        thisDealCards = new List<ShopCard>();

        for (int i = 0; i < serverData.cards.Count; i++)
        {
            ShopCard card = new ShopCard();
            card.serverData = serverData.cards[i];

            card.boughtInThisSession = 0;

            thisDealCards.Add(card);
        }

        // Resetting the flag lets Update send the ending notice again for this new set of deals.
        dealIsEndingSignalled = false;

        if (allListeners != null)
        {
            for (int i = 0; i < allListeners.Count; i++)
            {
                allListeners[i].OnDealsChanged();
            }
        }
    }

    public void Subscribe(IDealsListener listener)
    {
        if (allListeners == null)
        {
            allListeners = new List<IDealsListener>();
        }

        if (!allListeners.Contains(listener))
            allListeners.Add(listener);
    }

    public void Unsubscribe(IDealsListener listener)
    {
        if (allListeners == null)
        {
            allListeners = new List<IDealsListener>();
        }

        if (allListeners.Contains(listener))
            allListeners.Remove(listener);
    }

    /// <summary>
    /// Returns −1 before any deals are set up. After expiry the result can also be negative.
    /// </summary>
    public float GetThisDealRemainingTime()
    {
        if(thisDealCards != null)
        {
            return dealsEndsAtGameTime - Time.realtimeSinceStartup;
        }

        return -1f;
    }

    public bool GetThisDealIsEndingIn5Secs()
    {
        if(thisDealCards == null)
        {
            return false;
        }

        // Expired deals, whose remaining time is negative, also count as ending.
        return GetThisDealRemainingTime() < 5;
    }

    public int GetThisDealNumberOfCards()
    {
        if (thisDealCards != null)
        {
            return thisDealCards.Count;
        }

        return 0;
    }

    public ShopCard GetThisDealCard(int cardNumber)
    {
        // An index at or past the card count gives null.
        if (thisDealCards != null && thisDealCards.Count > cardNumber)
        {
            return thisDealCards[cardNumber];
        }

        return null;
    }
    /**
     *  Sends a purchase request for the deal card if it can be bought.
     */
    public void BuyDealCardRequest(int idx, Club club)
    {
        // The index must also fall within DEALS_NAMES, because that name is the purchase id sent
        // to the store.
        if(thisDealCards == null || thisDealCards.Count <= idx || DealsManager.DEALS_NAMES.Length <= idx)
        {
            return;
        }

        ShopCard card = thisDealCards[idx];

        if (card.GetCanBeBought())
        {
            String purchaseId = DealsManager.DEALS_NAMES[idx];

            Manager<SoftPurchasesManager>.Instance.RequestSoftPurchase(purchaseId, 1, true, false);
        }
    }

    /**
     *  This will simulate a successfull buy for testing . DEBUG ONLY.
     */
    private void SimulateDealSuccesful(String purchase_id, Club club)
    {
        BoughtResult(purchase_id);
    }

    /// <summary>
    /// Returns true whenever the id is one of the deal names. No card or purchase state is checked.
    /// </summary>
    public bool IsDealBought(String purchase_id)
    {
        for (int i = 0; i < DealsManager.DEALS_NAMES.Length; i++)
        {
            if (DealsManager.DEALS_NAMES[i].Equals(purchase_id))
            {
                return true;
            }
        }

        return false;
    }

    /**
     * Buy result from platform. 
     */ 
    public bool BoughtResult(String purchase_id)
    {
        // The waiting popup is hidden before the id is matched, including for ids that are not
        // deals.
        UIManager.Instance.Hide<UIWaitingPopup>();

        for (int i = 0; i < DealsManager.DEALS_NAMES.Length; i++)
        {
            if (DealsManager.DEALS_NAMES[i].Equals(purchase_id))
            {
                if (thisDealCards == null || thisDealCards.Count <= i)
                {
                    return false;
                }

                Club club = Manager<ClubsManager>.Instance.GetClub(thisDealCards[i].GetProductId());

                if (club != null)
                {
                    // The level is kept at 1 or more while the quantity goes up by one. For
                    // example, level 0 with quantity 2 becomes level 1 with quantity 3.
                    Manager<ClubsManager>.Get().UpdateClubQuantity(club.ID, Mathf.Max(club.Level, 1), club.Quantity + 1);
                }

                CardBoughtUpdate(i);

                return true;
            }
        }

        return false;
    }

    public void RequestCardUpdate(Club club)
    {
        for (int i = 0; i < thisDealCards.Count; i++)
        {
            ShopCard card = thisDealCards[i];
            Club clubTemp = Manager<ClubsManager>.Get().GetClub(card.GetProductId());

            // Casting to object forces a reference comparison and skips any overloaded ==. Only
            // cards whose product resolves to this exact club instance are sent.
            if (allListeners != null && (object)club == (object)clubTemp)
            {
                for (int j = 0; j < allListeners.Count; j++)
                {
                    allListeners[j].OnDealCardUpdated(i, card);
                }
            }
        }
    }

    /// <summary>
    /// Sends every card to every listener with its index, so listeners can redraw the whole set.
    /// </summary>
    public void RequestAllCardUpdate()
    {
        for (int i = 0; i < thisDealCards.Count; i++)
        {
            ShopCard card = thisDealCards[i];

            if (allListeners != null)
            {
                for (int j = 0; j < allListeners.Count; j++)
                {
                    allListeners[j].OnDealCardUpdated(i, card);
                }
            }
        }
    }
    private void CardBoughtUpdate(int idx)
    {
        if(thisDealCards == null || thisDealCards.Count <= idx)
        {
            return;
        }

        ShopCard card = thisDealCards[idx];

        // Counts purchases since SetupDeals last built this card list. A new list starts at 0.
        card.boughtInThisSession++;

        if (allListeners != null)
        {
            for (int j = 0; j < allListeners.Count; j++)
            {
                allListeners[j].OnDealCardUpdated(idx, card);
            }
        }
    }

    void Update()
    {
        // The flag makes this fire only once for each set of deals.
        if(thisDealCards != null && !dealIsEndingSignalled && GetThisDealRemainingTime() < 5)
        {
            //deals are valid for another 5 secs -- lets tell the listeners that they're ending soon

            if (allListeners != null)
            {
                for (int i = 0; i < allListeners.Count; i++)
                {
                    allListeners[i].OnDealsAreEnding();
                }
            }

            dealIsEndingSignalled = true;
        }
    }
}
