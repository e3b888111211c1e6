/*
 * Builds the club configs that apply to the running client version, along with two tables they
 * rely on: purchase-upgrade data keyed by type, and gem rewards keyed by rarity and then level.
 * Each kept club is stored in a list and is also indexed by id and by terrain type. Club parsing
 * reads customization item data from ConfigurationManager.Instance and upgrade prices from the
 * purchase table. The base constructor runs all of this parsing through OnConfigFileProcessed.
 */
using System.Collections.Generic;
using System;

public class ClubConfigurationHandler : ConfigHandler
{

    public List<ClubConfig> ClubConfigs { get; internal set; }
    public Dictionary<int, ClubConfig> ClubConfigsById { get; internal set; }
    public Dictionary<TerrainType, ClubConfig> ClubConfigsByTerrainType { get; internal set; }
    private Dictionary<CustomizationItemRarity, Dictionary<int, int>> gemsUpgradeMapByRarity;
    private Dictionary<string, PurchaseUpgradesDataConfig> purchaseUpgradesDictionary;

    public ClubConfigurationHandler()
    {
    }


    public override void OnConfigFileProcessed()
    {
        // This must run before the club rows, because ParseClubConfig calls
        // GetPurchaseUpgradesInfo, and that method reads purchaseUpgradesDictionary.
        ParsePurchaseUpgradesList();

        ClubConfigs = new List<ClubConfig>();
        ClubConfigsById = new Dictionary<int, ClubConfig>();
        ClubConfigsByTerrainType = new Dictionary<TerrainType, ClubConfig>();
        int curVersionId = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);

        List<ConfigurationRow> rows = ConfigurationParser.GetList("club", false);
        foreach (ConfigurationRow row in rows)
        {
            int minClientVersion = row.GetInt("minClientVersion");
            int maxClientVersion = row.GetInt("maxClientVersion");
            // A row is skipped when the client is older than minClientVersion, or newer than a
            // positive maxClientVersion; a max of 0 or less sets no upper bound. For example, with
            // current 5 and min 3, the row is kept when max is 0 and skipped when max is 4.
            if ((maxClientVersion > 0 && curVersionId > maxClientVersion) || (curVersionId < minClientVersion))
            {
                continue;
            }

            ClubConfig clubConfig = ParseClubConfig(row);
            // The list keeps every row that passed the filter, duplicates included, while each
            // dictionary keeps only the first club seen for a given id or terrain.
            ClubConfigs.Add(clubConfig);
            if (!ClubConfigsById.ContainsKey(clubConfig.Id))
            {
                ClubConfigsById.Add(clubConfig.Id, clubConfig);
            }
            if (!ClubConfigsByTerrainType.ContainsKey(clubConfig.Terrain))
            {
                ClubConfigsByTerrainType.Add(clubConfig.Terrain, clubConfig);
            }
        }

        // Rarity upgrades map
        rows = ConfigurationParser.GetList("clubUpgradeRewards", false);
        gemsUpgradeMapByRarity = new Dictionary<CustomizationItemRarity, Dictionary<int, int>>();
        foreach (ConfigurationRow row in rows)
        {
            CustomizationItemRarity rarity = row.GetEnum<CustomizationItemRarity>("Rarity");
            // The per-level table for a rarity is created the first time a row for that rarity
            // appears.
            if (!gemsUpgradeMapByRarity.ContainsKey(rarity))
            {
                Dictionary<int, int> subdictionary = new Dictionary<int, int>();
                gemsUpgradeMapByRarity.Add(rarity, subdictionary);
            }
            int level = row.GetInt("Level");
            int gemsReward = row.GetInt("RewardGemsAmount");
            // A second row with the same rarity and level makes Add throw ArgumentException.
            gemsUpgradeMapByRarity[rarity].Add(level, gemsReward);
        }
    }

    public int GetGemsQuantityForUpgrade(int level, CustomizationItemRarity rarity)
    {
        try
        {
            // A missing rarity or level throws KeyNotFoundException, which the catch below turns
            // into a result of 0.
            return gemsUpgradeMapByRarity[rarity][level];
        }
        catch (Exception)
        {
            return 0;
        }
    }

    private ClubConfig ParseClubConfig(ConfigurationRow row)
    {
        ClubConfig clubConfig = new ClubConfig();
        clubConfig.Id = row.GetInt("id");
        clubConfig.QuantityId = row.GetInt("quantityId");
        // A club with no customization entry gets empty purchase tags and common rarity.
        if (ConfigurationManager.Instance.CustomizationConfigs.GetItems().ContainsKey(clubConfig.Id))
        {
            CustomizationItemConfig customConfig = ConfigurationManager.Instance.CustomizationConfigs.GetItems()[clubConfig.Id];
            clubConfig.UpgradePurchaseTag = customConfig.UpgradePurchaseTag;
            clubConfig.DealPurchaseTag = customConfig.DealPurchaseTag;
            clubConfig.Rarity = customConfig.Rarity;
        }
        else {
            clubConfig.UpgradePurchaseTag = String.Empty;
            clubConfig.DealPurchaseTag = String.Empty;
            clubConfig.Rarity = CustomizationItemRarity.common;
        }
        clubConfig.Tag = row.GetString("tag").ToLower();
        clubConfig.LevelToUnlock = row.GetInt("level");
        clubConfig.Terrain = row.GetEnum<TerrainType>("type");
        // The four level arrays are read from comma-separated integer lists.
        clubConfig.AccuracyLevels = row.GetIntArray("accuracy", ',');
        clubConfig.PowerLevels = row.GetIntArray("power", ',');
        clubConfig.GuidelineLevels = row.GetIntArray("guideline", ',');
        clubConfig.LevelValues = row.GetIntArray("maxValuePerLevel", ',');
        clubConfig.MinClientVersion = row.GetInt("minClientVersion");
        clubConfig.MinTier = row.GetInt("minTier");
        clubConfig.AssetBundlePakageName = row.GetString("package");

        clubConfig.ProductData = GetPurchaseUpgradesInfo(clubConfig.UpgradePurchaseTag);
        // When no purchase data matches the upgrade tag, UpgradeCosts is left at its default.
        if (clubConfig.ProductData != null)
        {
            clubConfig.UpgradeCosts = clubConfig.ProductData.PriceList;
        }

        return clubConfig;

    }

    //---------------------------------
    // PURCHAES UPGRADES
    //---------------------------------
    public PurchaseUpgradesDataConfig GetPurchaseUpgradesInfo(string upgradeType)
    {
        PurchaseUpgradesDataConfig info;
        // The null check comes first because Dictionary.TryGetValue throws ArgumentNullException
        // on a null key.
        if (upgradeType != null && purchaseUpgradesDictionary.TryGetValue(upgradeType, out info))
        {
            return info;
        }
        return null;
    }

    private void ParsePurchaseUpgradesList()
    {
        purchaseUpgradesDictionary = new Dictionary<string, PurchaseUpgradesDataConfig>();
        List<ConfigurationRow> rows = ConfigurationParser.GetList("purchasesUpgradesList", false);
        foreach (ConfigurationRow row in rows)
        {
            PurchaseUpgradesDataConfig item = new PurchaseUpgradesDataConfig();
            item.Type = row.GetString("type");
            item.PriceList = row.GetIntArray("priceList", ',');
            item.CurrencyList = row.GetStringArray("currencyList", ',');

            // A duplicate type throws ArgumentException from Add.
            purchaseUpgradesDictionary.Add(item.Type, item);
        }
    }
}
