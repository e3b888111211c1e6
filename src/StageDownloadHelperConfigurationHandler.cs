using System.Collections.Generic;

/// <summary>
/// Configuration handler for the holes a player should have downloaded by level (stageDownloadHelper)
/// </summary>
public class StageDownloadHelperConfigurationHandler : ConfigHandler
{
    private SortedDictionary<int, int[]> holeIdsByLevel;

    public override void OnConfigFileProcessed()
    {
        holeIdsByLevel = new SortedDictionary<int, int[]>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("stageDownloadHelper", false);
        foreach (ConfigurationRow row in rows)
        {
            holeIdsByLevel.Add(row.GetInt("level"), row.GetIntArray("holes", ','));
        }
    }

    /// <summary>
    /// The holes of every row up to the given level
    /// </summary>
    public List<HoleConfig> GetHolesToDownloadForLevel(int level)
    {
        List<HoleConfig> holes = new List<HoleConfig>();
        foreach (KeyValuePair<int, int[]> entry in holeIdsByLevel)
        {
            if (entry.Key > level)
            {
                break;
            }
            foreach (int holeId in entry.Value)
            {
                HoleConfig hole = ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holeId);
                if (hole != null && !holes.Contains(hole))
                {
                    holes.Add(hole);
                }
            }
        }
        return holes;
    }
}
