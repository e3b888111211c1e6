/// <summary>
/// Bag (chest) configuration
/// </summary>
public class BoxConfig
{
    public int ID;
    public BoxCategory Category;
    public int ItemsNumber;
    public int PremiumCards;
    public int VipCards;
}
