/*
 * Callbacks for deal list changes, deals ending, or one card updating.
 */
namespace DailyDeals
{
    public interface IDealsListener
    {
        void OnDealsChanged();
        void OnDealsAreEnding();
        void OnDealCardUpdated(string id, DailyOffer card);
    }
}
