using System.Collections.Generic;
using UnityEngine;
using golf;

/// <summary>
/// POM promos: while a POM promo is active, the configured products the player wins in chests are collected;
/// once all are collected the final prize (a bag) can be claimed from the server.
/// </summary>
public class GolfPom : MonoBehaviour
{
    public class Promo
    {
        public class Item
        {
            public int ProductId;
            public int NeededQuantity;
            public int ValueMultiplier;
        }

        public string Id { get; private set; }
        public int RewardProductId { get; private set; }
        public string BagCategory { get; private set; }
        public int BagLimit { get; private set; }
        public string RewardPage { get; private set; }
        public string RewardTable { get; private set; }
        public List<Item> Items { get; private set; }

        public Promo(string id, int rewardProductId, string bagCategory, int bagLimit, string rewardPage, string rewardTable)
        {
            Id = id;
            RewardProductId = rewardProductId;
            BagCategory = bagCategory;
            BagLimit = bagLimit;
            RewardPage = rewardPage;
            RewardTable = rewardTable;
            Items = new List<Item>();
        }

        public void AddItem(int productId, int neededQuantity, int valueMultiplier)
        {
            Items.Add(new Item { ProductId = productId, NeededQuantity = neededQuantity, ValueMultiplier = valueMultiplier });
        }
    }

    public static GolfPom Instance { get; private set; }

    private Dictionary<string, Promo> promos = new Dictionary<string, Promo>();
    private bool pendingPrizeRequest;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Setup(Dictionary<string, Promo> promotionsConfig)
    {
        promos = promotionsConfig;
    }

    public bool ShouldShowExtraBadgeForPendingRequest
    {
        get { return pendingPrizeRequest; }
    }

    public bool ExistsActivePromo
    {
        get { return GetActivePromo() != null; }
    }

    private Promo GetActivePromo()
    {
        if (!ConfigurationManager.Instance.GetPomIsEnabled() || GolfPromotions.Instance == null)
        {
            return null;
        }
        foreach (string promoId in GolfPromotions.Instance.GetAllActivePromoIds())
        {
            if (promos.ContainsKey(promoId) && GolfPromotions.Instance.PromoExtraData.IsPomPromo(promoId))
            {
                return promos[promoId];
            }
        }
        return null;
    }

    private static string CollectedKey(Promo promo, int productId)
    {
        return "pom_" + promo.Id + "_" + productId;
    }

    public int GetCollected(Promo promo, int productId)
    {
        return PlayerPrefs.GetInt(CollectedKey(promo, productId), 0);
    }

    public bool IsFinalPrizeReady()
    {
        Promo promo = GetActivePromo();
        return promo != null && promo.Items.TrueForAll(item => GetCollected(promo, item.ProductId) >= item.NeededQuantity);
    }

    public void OnPrizesReceived(List<item_won> itemsWon)
    {
        pendingPrizeRequest = false;
        Promo promo = GetActivePromo();
        if (promo == null)
        {
            return;
        }
        foreach (item_won item in itemsWon)
        {
            if (promo.Items.Exists(i => i.ProductId == item.items_id))
            {
                PlayerPrefs.SetInt(CollectedKey(promo, item.items_id), GetCollected(promo, item.items_id) + item.quantity);
            }
        }
        PlayerPrefs.Save();
    }

    public void ClaimFinalPrize()
    {
        Promo promo = GetActivePromo();
        if (promo == null || !IsFinalPrizeReady())
        {
            return;
        }
        foreach (Promo.Item item in promo.Items)
        {
            PlayerPrefs.DeleteKey(CollectedKey(promo, item.ProductId));
        }
        PlayerPrefs.Save();
        pendingPrizeRequest = true;
        OnPurchaseProduct.Request(promo.RewardProductId.ToString(), 1, false);
        GolfPromotions.Instance.TriggerPromotionEvent(GolfPromoEventIds.EVENT_SPECIFIC_KILL_PROMO.Replace("$", promo.Id));
    }
}
