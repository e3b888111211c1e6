using System.Collections.Generic;
using UnityEngine;

namespace DailyDeals
{
    /// <summary>
    /// The current daily offers: their remaining time, purchase limits, the listeners of the offer
    /// cards, and per-user marks of which deal generation the player has already seen.
    /// </summary>
    public class DailyDealsManager : Manager<DailyDealsManager>
    {
        public GameObject[] DailyDealsOfferPrefab;

        private readonly List<DailyOffer> offers = new List<DailyOffer>();
        private readonly List<IDealsListener> listeners = new List<IDealsListener>();
        private long generationTimestamp;
        private float dealsEndAt = -1f;
        private bool endingSignalled;

        public void SetupDeals(DailyOffers data)
        {
            offers.Clear();
            for (int i = 0; i < data.offers.Count; i++)
            {
                offers.Add(new DailyOffer { index = i, offerData = data.offers[i] });
            }
            generationTimestamp = data.generation_timestamp;
            dealsEndAt = Time.realtimeSinceStartup + data.seconds_remaining;
            endingSignalled = false;
            foreach (IDealsListener listener in listeners.ToArray())
            {
                listener.OnDealsChanged();
            }
        }

        public void Subscribe(IDealsListener listener)
        {
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        public void Unsubscribe(IDealsListener listener)
        {
            listeners.Remove(listener);
        }

        public List<DailyOffer> GetSpecialOffers()
        {
            return new List<DailyOffer>(offers);
        }

        public DailyOffer GetCurrentOfferById(string id)
        {
            return offers.Find(o => o.offerData.offerID == id);
        }

        public virtual bool TryBuyDeal(string dealId)
        {
            DailyOffer offer = GetCurrentOfferById(dealId);
            return offer != null && offer.GetCanBeBought() && !GetThisDealIsEndingIn5Secs();
        }

        public virtual bool BuyDealCardRequest(string dealId)
        {
            DailyOffer offer = GetCurrentOfferById(dealId);
            return offer != null && offer.GetCanBeBought();
        }

        // A unit of the deal was bought: the next one has the next price.
        public void BoughtResult(string dealId)
        {
            DailyOffer offer = GetCurrentOfferById(dealId);
            if (offer == null)
            {
                return;
            }
            offer.boughtInThisSession++;
            RequestDealUpdate(dealId);
        }

        public void RequestDealUpdate(string dealId)
        {
            DailyOffer offer = GetCurrentOfferById(dealId);
            if (offer == null)
            {
                return;
            }
            foreach (IDealsListener listener in listeners.ToArray())
            {
                listener.OnDealCardUpdated(dealId, offer);
            }
        }

        public float GetThisDealRemainingTime()
        {
            return dealsEndAt < 0f ? -1f : dealsEndAt - Time.realtimeSinceStartup;
        }

        public bool GetThisDealIsEndingIn5Secs()
        {
            return dealsEndAt >= 0f && GetThisDealRemainingTime() < 5f;
        }

        public long GetDealsGenerationTimestamp()
        {
            return generationTimestamp;
        }

        public bool isDealNew(string userId)
        {
            return GetSavedDealsGenerationTimestamp(userId) != generationTimestamp;
        }

        public long GetSavedDealsGenerationTimestamp(string userId)
        {
            return long.Parse(PlayerPrefs.GetString(userId + "_deals_generation", "0"));
        }

        public void SaveCurrentDealsGenerationTimestamp(string userId)
        {
            PlayerPrefs.SetString(userId + "_deals_generation", generationTimestamp.ToString());
            PlayerPrefs.Save();
        }

        public long GetSavedDealsAsKilledTimestamp(string userId)
        {
            return long.Parse(PlayerPrefs.GetString(userId + "_deals_killed", "0"));
        }

        public void SaveCurrentDealsAsKilled(string userId, long timestamp)
        {
            PlayerPrefs.SetString(userId + "_deals_killed", timestamp.ToString());
            PlayerPrefs.Save();
        }

        protected virtual void Update()
        {
            if (offers.Count > 0 && !endingSignalled && GetThisDealIsEndingIn5Secs())
            {
                endingSignalled = true;
                foreach (IDealsListener listener in listeners.ToArray())
                {
                    listener.OnDealsAreEnding();
                }
            }
        }
    }
}
