using System.Collections.Generic;
using DailyDeals;
using Xunit;

public class DailyOfferTests
{
    static DailyOffer Offer(int maxBuyable, int remaining, int boughtInThisSession)
    {
        return new DailyOffer
        {
            boughtInThisSession = boughtInThisSession,
            offerData = new DailyOfferData
            {
                prizes = new List<int> { 100, 200, 400 },
                currencies = new List<string> { "soft", "soft", "hard" },
                discounts = new List<int> { 50, 25, 0 },
                max_buyable = maxBuyable,
                remaining = remaining
            }
        };
    }

    [Fact]
    public void PriceCurrencyAndDiscountFollowTheUnitsAlreadyBought()
    {
        DailyOffer offer = Offer(5, 4, 1); // one bought before, one in this session
        Assert.Equal(400, offer.GetPrice());
        Assert.Equal("hard", offer.GetCurrency());
        Assert.Equal(0, offer.GetDiscount());
        Assert.Equal(3, offer.GetRemaining());

        DailyOffer first = Offer(5, 5, 0);
        Assert.Equal(100, first.GetPrice());
        Assert.Equal("soft", first.GetCurrency());
        Assert.Equal(50, first.GetDiscount());
    }

    [Fact]
    public void PastTheLastEntryTheLastPriceHolds()
    {
        DailyOffer offer = Offer(10, 3, 2); // nine bought: beyond the three entries
        Assert.Equal(400, offer.GetPrice());
        Assert.Equal("hard", offer.GetCurrency());
        Assert.Equal(0, offer.GetDiscount());
        Assert.False(Offer(3, 1, 1).GetCanBeBought());
    }
}
