/// <summary>
/// Told when the store's prices have been (re)loaded, to redraw the prices it shows.
/// </summary>
public interface GolfInAppsPricesRefreshListener
{
    void RefreshPrices();
}
