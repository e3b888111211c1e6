/*
 * Contract for a UI element that shows a daily offer and later refreshes it.
 */
using DailyDeals;

public interface IDailyDealsOfferItemInterface
{
    void SetupDeal(DailyOffer offerData, bool usePrevValue = false, bool updateBuyableGfx = true);

    void UpdateDeal(string ID, DailyOffer offer, bool buyable);
}
