/// <summary>
/// One club-card deal of the shop as the server sent it, with the units bought in this session:
/// the price and currency of the next unit step along the server's lists.
/// </summary>
public class ShopCard
{
    public golf.shop_card serverData;
    public int boughtInThisSession;

    public int GetProductId()
    {
        return serverData.product_id;
    }

    public int GetRemaining()
    {
        return serverData.remaining - boughtInThisSession;
    }

    public bool GetCanBeBought()
    {
        return GetRemaining() > 0;
    }

    int NextUnitIndex(int count)
    {
        int index = serverData.max_buyable - serverData.remaining + boughtInThisSession;
        return index < count ? index : count - 1;
    }

    public int GetPrice()
    {
        return serverData.costs.Count == 0 ? 0 : serverData.costs[NextUnitIndex(serverData.costs.Count)];
    }

    public string GetCurrency()
    {
        return serverData.currencies.Count == 0 ? string.Empty : serverData.currencies[NextUnitIndex(serverData.currencies.Count)];
    }
}
