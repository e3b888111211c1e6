/// <summary>
/// Tells what a product id stands for, by the id ranges the configuration uses
/// </summary>
public static class ProductIdsMapper
{
    private const int SOFT_CURRENCY_ID = 1;
    private const int HARD_CURRENCY_ID = 2;
    private const int LUCKY_SHOT_ID = 3;

    private const int BAGS_FIRST = 100;
    private const int TIMED_BAGS_FIRST = 200;
    private const int BALL_POWERS_FIRST = 300;
    private const int PLACEHOLDERS_FIRST = 400;
    private const int POM_ITEMS_FIRST = 500;
    private const int CLUBS_FIRST = 1000;
    private const int SKINS_FIRST = 2000;
    private const int OTHER_CUSTOMIZATION_FIRST = 3000;
    private const int CUSTOMIZATION_END = 4000;
    private const int CLUB_QUANTITY_OFFSET = 10000;

    private static bool InRange(int id, int first, int size)
    {
        return id >= first && id < first + size;
    }

    public static bool ProductIsSoftCurrency(int id)
    {
        return id == SOFT_CURRENCY_ID;
    }

    public static bool ProductIsHardCurrency(int id)
    {
        return id == HARD_CURRENCY_ID;
    }

    public static bool ProductIsLuckyShot(int id)
    {
        return id == LUCKY_SHOT_ID;
    }

    public static bool ProductIsBag(int id)
    {
        return InRange(id, BAGS_FIRST, 100);
    }

    public static bool ProductIsTimedBag(int id)
    {
        return InRange(id, TIMED_BAGS_FIRST, 100);
    }

    public static bool ProductIsBallPower(int id)
    {
        return InRange(id, BALL_POWERS_FIRST, 100);
    }

    public static bool ProductIsPlaceholderItem(int id)
    {
        return InRange(id, PLACEHOLDERS_FIRST, 100);
    }

    public static bool ProductIsPomItem(int id)
    {
        return InRange(id, POM_ITEMS_FIRST, 100);
    }

    public static bool ProductIsCustomizationItem(int id)
    {
        return id >= CLUBS_FIRST && id < CUSTOMIZATION_END;
    }

    public static bool ProductIsClub(int id)
    {
        return InRange(id, CLUBS_FIRST, SKINS_FIRST - CLUBS_FIRST);
    }

    public static bool ProductIsSkin(int id)
    {
        return InRange(id, SKINS_FIRST, OTHER_CUSTOMIZATION_FIRST - SKINS_FIRST);
    }

    public static bool ProductIsClubQuantity(int id)
    {
        return ProductIsClub(id - CLUB_QUANTITY_OFFSET);
    }
}
