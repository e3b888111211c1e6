using System.Collections.Generic;

/// <summary>
/// Configuration handler for the achievements (achievementsList), one Achievement per row
/// </summary>
public class AchievementsConfigurationHandler : ConfigHandler
{
    private List<Achievement> achievements;

    public override void OnConfigFileProcessed()
    {
        achievements = new List<Achievement>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("achievementsList", false))
        {
            achievements.Add(new Achievement(row));
        }
    }

    public List<Achievement> GetAchievementsList()
    {
        return achievements;
    }
}
