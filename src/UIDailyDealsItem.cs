/*
 * Base MonoBehaviour for an offer item view: setup stores the item data, and update does nothing
 * unless a subclass overrides it.
 */
using DailyDeals;
using UnityEngine;

public class UIDailyDealsItem : MonoBehaviour, IDailyDealsItemInterface
{
    public string Name;

    public OfferItemData Itemdata;

    public virtual void OnSetup(DailyDeals.OfferItemData itemData) {
        this.Itemdata = itemData;
    }

    public virtual void OnUpdate(OfferItemData itemData) {
    }
}

public interface IDailyDealsItemInterface
{
    void OnSetup(DailyDeals.OfferItemData itemData);
    void OnUpdate(DailyDeals.OfferItemData itemData);
}
