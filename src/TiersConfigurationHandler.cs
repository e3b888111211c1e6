using System.Collections.Generic;

/// <summary>
/// Configuration handler for the tiers (tiersList)
/// </summary>
public class TiersConfigurationHandler : ConfigHandler
{
    public Dictionary<int, TierConfig> TiersConfigByID { get; private set; }

    public override void OnConfigFileProcessed()
    {
        TiersConfigByID = new Dictionary<int, TierConfig>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("tiersList", false);
        foreach (ConfigurationRow row in rows)
        {
            TierConfig tier = ParseTierConfig(row);
            TiersConfigByID.Add(tier.ID, tier);
        }
    }

    public TierConfig GetTierConfig(int tierId)
    {
        TierConfig tier;
        TiersConfigByID.TryGetValue(tierId, out tier);
        return tier;
    }

    private static TierConfig ParseTierConfig(ConfigurationRow row)
    {
        TierConfig tier = new TierConfig();
        tier.ID = row.GetInt("id");
        tier.DisplayName = row.GetString("displayName");
        tier.StageName = row.GetString("stageName");
        tier.ScrollIdx = row.GetInt("scrollIdx");
        tier.Environment = row.GetInt("environment");
        tier.GameplayType = row.GetEnum<GameManager.GameplayTypes>("gameplayType");
        tier.TerrainType = row.GetEnum<TerrainType>("terrainType");
        tier.HolesList = row.GetIntArray("holes", ',');
        tier.HolesCount = row.GetInt("holesCount", tier.HolesList.Length);
        ConfigurationABTestValue prizes = row.GetABTestValue(GolfABTests.AbTests.tier_fees, "prizes");
        tier.SetupPrizes(prizes.GetGroupValues("default").ToArray(), prizes);
        ConfigurationABTestValue fees = row.GetABTestValue(GolfABTests.AbTests.tier_fees, "fee");
        tier.SetupFees(fees.GetGroupValue("default"), fees);
        tier.Taxes = row.GetInt("taxes");
        tier.UnlockDifficulties = row.GetIntArray("unlockDifficulties", ',');
        tier.BgColor = row.GetColor("bgColor");
        tier.BgBoxColor = row.GetColor("bgBoxColor");
        tier.ImgStrokeColor = row.GetColor("imgStrokeColor");
        tier.FontShadowColor = row.GetColor("fontShadowColor");
        string package = row.GetString("package");
        tier.package = string.IsNullOrEmpty(package) ? AssetBundles.BundleDownloadRule.Local : row.GetEnum<AssetBundles.BundleDownloadRule>("package");
        tier.RewardXpWin = row.GetIntArray("rewardXpWin", ',');
        tier.MatchDuration = row.GetInt("matchDuration");
        tier.PopulationThresholds = row.GetIntArray("populationThresholds", ',');
        tier.PopulationMultipliers = row.GetFloatArray("populationMultipliers", ',');
        tier.PopulationRandomPlusPerc = row.GetIntArray("populationRandomPlusPerc", ',');
        tier.AmbienceSoundName = row.GetString("ambienceSoundName");
        tier.AmbienceSoundVolume = row.GetFloat("ambienceSoundVolume", 1f);
        tier.PlayerLightEnabled = row.GetBool("playerLightEnabled");
        tier.PackageName = row.GetString("packageName");
        tier.BloomThreshold = row.GetFloat("bloomThreshold");
        tier.BloomIntensity = row.GetFloat("bloomIntensity");
        tier.MaxPlayer = row.GetInt("maxPlayer");
        tier.InternalTierLogoSpriteName = row.GetString("logoSprite");
        tier.InternalTierSnapSpriteName = row.GetString("snapSprite");
        tier.LevelLock = row.GetInt("levelLock");
        tier.AvailableForChallenge = row.GetBool("availableForChallenge");
        tier.isComingSoonInChallenge = row.GetBool("isComingSoonInChallenge");
        return tier;
    }
}
