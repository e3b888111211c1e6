/// <summary>
/// Configuration of a customization item (club, skin, trail, hole effect)
/// </summary>
public class CustomizationItemConfig
{
    public int ID;
    public CustomizationItemRarity Rarity;
    public string UpgradePurchaseTag;
    public string DealPurchaseTag;
    public string Tag;
    public string Type;
    public bool IsDefault;
    public float Duration;
}
