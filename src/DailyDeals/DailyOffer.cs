/*
 * Wraps a server offer record with a count of purchases made this session, so stock and the tiered
 * price, currency and discount of the next buy reflect local purchases. The three tier getters
 * share one index, the number bought so far, and fall back to the last list entry once it passes
 * the end.
 */
using System;

namespace DailyDeals
{
    public class DailyOffer
    {
        public int index = -1;
        /// <summary>
        /// Purchases made locally since offerData was set; every stock and tier getter subtracts or
        /// adds it.
        /// </summary>
        public int boughtInThisSession;

        public DailyOfferData offerData;

        public int GetQuantity()
        {
            return offerData.quantity;
        }

        public bool GetCanBeBought()
        {
            return offerData.remaining - boughtInThisSession > 0;
        }

        public int GetRemaining()
        {
            return offerData.remaining - boughtInThisSession;
        }

        public int GetPrice()
        {
            if (offerData == null || offerData.prizes == null || offerData.prizes.Count == 0)
                return 0;

            // The index is the number already bought: max_buyable 5, remaining 3 and
            // boughtInThisSession 1 give 3, which is past the end of a three-entry list, so the
            // last price is returned.
            if (offerData.max_buyable - offerData.remaining + boughtInThisSession < offerData.prizes.Count)
                return offerData.prizes[offerData.max_buyable - offerData.remaining + boughtInThisSession];

            return offerData.prizes[offerData.prizes.Count - 1];
        }

        public string GetCurrency()
        {
            if (offerData == null || offerData.currencies == null || offerData.currencies.Count == 0)
                return string.Empty;

            if (offerData.max_buyable - offerData.remaining + boughtInThisSession < offerData.currencies.Count)
                return offerData.currencies[offerData.max_buyable - offerData.remaining + boughtInThisSession];

            return offerData.currencies[offerData.currencies.Count - 1];
        }

        public int GetDiscount()
        {
            if (offerData == null || offerData.discounts == null || offerData.discounts.Count == 0)
                return 0;

            if (offerData.max_buyable - offerData.remaining + boughtInThisSession < offerData.discounts.Count)
                return offerData.discounts[offerData.max_buyable - offerData.remaining + boughtInThisSession];

            return offerData.discounts[offerData.discounts.Count - 1];
        }
    }
}
