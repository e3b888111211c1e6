using System.Collections.Generic;

/// <summary>
/// Configuration handler for the ball powers (ballPowersList)
/// </summary>
public class BallPowersConfigsHandler : ConfigHandler
{
    private Dictionary<int, BallPowerConfig> ballPowersById;
    private List<BallPowerConfig> ballPowers;

    public override void OnConfigFileProcessed()
    {
        ballPowersById = new Dictionary<int, BallPowerConfig>();
        ballPowers = new List<BallPowerConfig>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("ballPowersList", false);
        foreach (ConfigurationRow row in rows)
        {
            BallPowerConfig config = new BallPowerConfig(row.GetInt("id"), row.GetInt("quantity"), row.GetString("displayName"));
            ballPowersById.Add(config.ID, config);
            ballPowers.Add(config);
        }
    }

    public BallPowerConfig GetBallPowerConfig(int id)
    {
        BallPowerConfig config;
        ballPowersById.TryGetValue(id, out config);
        return config;
    }

    public List<BallPowerConfig> AllBallPowerList()
    {
        return ballPowers;
    }
}
