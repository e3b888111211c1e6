using System;
using System.Collections.Generic;
using golf;
using UnityEngine;

// The products the player owns (items, clubs, lucky shots; currencies go to CurrenciesData) and the
// items not yet looked at ("new" marks, kept per user in PlayerPrefs).
public class UserProducts
{
    public static Action changeLuckyShotDelegate;

    private readonly Dictionary<int, ulong> quantities = new Dictionary<int, ulong>();
    private readonly List<int> newItems = new List<int>();
    private readonly List<int> seenItems = new List<int>();
    private readonly CurrenciesData currencies;
    private readonly string newItemsKey;
    private int luckyShotsOwned;

    public UserProducts(string userId, List<product> products, CurrenciesData currencies)
    {
        this.currencies = currencies;
        newItemsKey = userId + "_new_items";
        foreach (product p in products)
        {
            UpdateProduct(p.id, user_info_update.type_enum.ITEM_ADD, (ulong)p.quantity, false);
        }
        foreach (string id in PlayerPrefs.GetString(newItemsKey, string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            newItems.Add(int.Parse(id));
        }
    }

    // quantity_pickup adds the amount; the other update types carry the final amount.
    public void UpdateProduct(int id, user_info_update.type_enum type, ulong amount, bool markAsNew = true)
    {
        bool pickup = type == user_info_update.type_enum.quantity_pickup;
        if (type == user_info_update.type_enum.SOFT_CURRENCY || ProductIdsMapper.ProductIsSoftCurrency(id))
        {
            currencies.SetSoftCurrency(pickup ? currencies.SoftCurrency + amount : amount);
        }
        else if (type == user_info_update.type_enum.HARD_CURRENCY || ProductIdsMapper.ProductIsHardCurrency(id))
        {
            currencies.SetHardCurrency(pickup ? currencies.HardCurrency + amount : amount);
        }
        else if (ProductIdsMapper.ProductIsLuckyShot(id))
        {
            UpdateLuckyShotOwned(pickup ? (int)amount : (int)amount - luckyShotsOwned);
        }
        else
        {
            ulong before = GetQuantity(id);
            quantities[id] = pickup ? before + amount : amount;
            if (ProductIdsMapper.ProductIsClubQuantity(id))
            {
                Manager<ClubsManager>.Get().UpdateClubQuantityByQuantityId(id, (int)quantities[id]);
            }
            if (markAsNew && before == 0 && quantities[id] > 0)
            {
                OnNewItem(id);
            }
        }
    }

    public bool IsProductOwned(int id)
    {
        return GetQuantity(id) > 0;
    }

    public int GetLuckyShotsOwned()
    {
        return luckyShotsOwned;
    }

    public void UpdateLuckyShotOwned(int delta)
    {
        luckyShotsOwned = Math.Max(0, luckyShotsOwned + delta);
        if (changeLuckyShotDelegate != null)
        {
            changeLuckyShotDelegate();
        }
    }

    public void OnNewItem(int id)
    {
        if (!newItems.Contains(id))
        {
            newItems.Add(id);
            SaveNewItems();
        }
    }

    public bool IsNewItem(int id)
    {
        return newItems.Contains(id);
    }

    public int NewItemsCount()
    {
        return newItems.Count;
    }

    public List<int> GetNewItemsList()
    {
        return new List<int>(newItems);
    }

    // The item was looked at: its mark goes when the page that shows it closes (FreeNewItems).
    public void UpdateNewItems(int id)
    {
        if (newItems.Contains(id) && !seenItems.Contains(id))
        {
            seenItems.Add(id);
        }
    }

    public void FreeNewItems()
    {
        newItems.RemoveAll(seenItems.Contains);
        seenItems.Clear();
        SaveNewItems();
    }

    private ulong GetQuantity(int id)
    {
        ulong quantity;
        return quantities.TryGetValue(id, out quantity) ? quantity : 0;
    }

    private void SaveNewItems()
    {
        PlayerPrefs.SetString(newItemsKey, string.Join(",", newItems));
        PlayerPrefs.Save();
    }
}
