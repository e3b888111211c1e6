using System.Collections.Generic;

/// <summary>
/// Configuration handler for the XP needed per level and the level-up awards (xpProgressionList)
/// </summary>
public class XPProgressionConfigurationHandler : ConfigHandler
{
    public Dictionary<int, XpProgressionConfig> progressDictionary;

    public override void OnConfigFileProcessed()
    {
        progressDictionary = new Dictionary<int, XpProgressionConfig>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("xpProgressionList", false);
        foreach (ConfigurationRow row in rows)
        {
            XpProgressionConfig config = new XpProgressionConfig();
            config.ID = row.GetInt("level");
            config.XpNeededForNextLevel = row.GetInt("xpNeeded");
            config.RankingId = row.GetInt("rankingId");
            config.SoftCurrencyAward = row.GetInt("softCurrencyAward");
            config.HardCurrencyAward = row.GetInt("hardCurrencyAward");
            progressDictionary.Add(config.ID, config);
        }
    }

    /// <summary>
    /// The name of the rank (league) a player of the given level is in
    /// </summary>
    public string GetUserRank(int level)
    {
        XpProgressionConfig config;
        if (!progressDictionary.TryGetValue(level, out config))
        {
            return string.Empty;
        }
        return LocalizationManager.Instance.GetLocaleString("ranking_league_cat_" + config.RankingId.ToString("00"));
    }
}
