/// <summary>
/// Club configuration
/// </summary>
public class ClubConfig
{
    public int Id;
    public int QuantityId;
    public string Tag;
    public int LevelToUnlock;
    public TerrainType Terrain;
    public int[] AccuracyLevels;
    public int[] PowerLevels;
    public int[] GuidelineLevels;
    public int[] LevelValues;
    public int MinClientVersion;
    public int MinTier;
    public string AssetBundlePakageName;
    public string UpgradePurchaseTag;
    public string DealPurchaseTag;
    public CustomizationItemRarity Rarity;
    public PurchaseUpgradesDataConfig ProductData;
    public int[] UpgradeCosts;

    // The last level: one past the card goals of the levels before it.
    public int MaxLevel
    {
        get { return LevelValues != null ? LevelValues.Length + 1 : 1; }
    }
}
