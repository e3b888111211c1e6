/*
 * Holds one batch of daily offers as plain data: DailyOffers holds a list of DailyOfferData, and
 * each of those holds OfferItemData entries. The only behaviour is the Log methods, which write
 * one-line summaries to the Unity console.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DailyDeals
{
    public class DailyOffers
    {
        public List<DailyOfferData> offers;
        public float seconds_remaining;
        public long generation_timestamp;

        public void Log()
        {
            // This reads offers.Count without a null check, so offers must be assigned before Log
            // is called.
            Debug.Log("<color=green>DailyOffers:</color> sec:" + seconds_remaining + " offers:" + this.offers.Count + " generation:" + this.generation_timestamp);
        }
    }

    public class DailyOfferData
    {
        public List<int> prizes;
        public List<string> currencies;
        public List<int> discounts;
        public int remaining;
        public int max_buyable;
        public int quantity;
        public string offerID;

        public List<OfferItemData> items;
        public string titleTag = string.Empty;
        public string descriptionTag = string.Empty;

        public DailyDealType OfferType;// => 0, 1 or 2
        public bool IsInappPurchase;
        public string InappPurchaseId = string.Empty;
        public string InappTex = string.Empty;

        public void Log()
        {
            // Both items and prizes are read through Count here, so both lists must be non-null.
            Debug.Log("<color=green>DailyOfferData:</color> offerID:" + this.offerID + " remaining:" + this.remaining + " titleTag:" + this.titleTag + " itemsQ:" + this.items.Count + " prizesQ:" + this.prizes.Count);
        }
    }

    public class OfferItemData
    {
        public int productId;
        public int productQuantity;
        public string customDescription = string.Empty;

        public void Log()
        {
            Debug.Log("<color=green>OfferItemData:</color> Pid:" + this.productId + " Quant:" + this.productQuantity + " Desc:" + this.customDescription);
        }
    }

    // The server's golf bag deals (two cards or more) show as banners and combined offers, its
    // club crates (one card) as basic offers.
    public enum DailyDealType
    {
        Daily,
        TwoCards,
        OneCard,
        Reduction25_Bundle2,
        /// <summary>
        /// The aliases share values with earlier members, so Combined and Banner are both 1 and
        /// Basic is 2. Because of this, a switch cannot have a case for both TwoCards and Combined,
        /// and converting 1 to a string may return any of its three names.
        /// </summary>
        Combined = TwoCards,
        Banner = TwoCards,
        Basic = OneCard
    }
}
