/*
 * Turns each row of the coefficients table into a MonkeyConfig of reaction-time bounds and score
 * calibrations for classic and rush play, filed under the level_type named in its Difficulty
 * column. OnConfigFileProcessed rebuilds the table from scratch each time it runs, and Get only
 * reads it, so Get must not be called before the first processing.
 */
using System.Collections.Generic;

public class MonkeyConfigHandler : ConfigHandler
{
    private Dictionary<golf.ownership_info.level_type, MonkeyConfig> botConfigsByBotLevel;

    public MonkeyConfigHandler()
    {
    }

    public override void OnConfigFileProcessed()
    {
        // A fresh dictionary drops every entry from any earlier run.
        botConfigsByBotLevel = new Dictionary<golf.ownership_info.level_type, MonkeyConfig>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("coefficients", false);

        for (int i = 0; i < rows.Count; i++)
        {
            ConfigurationRow row = rows[i];

            MonkeyConfig botConfig = new MonkeyConfig();
            // Missing columns fall back to 0, so an absent bound yields a zero-second reaction
            // time rather than an error.
            botConfig.MinReactionTimeForFirstShotInClassic = row.GetFloat("MinReactionTimeForFirstShotInClassic", 0);
            botConfig.MaxReactionTimeForFirstShotInClassic = row.GetFloat("MaxReactionTimeForFirstShotInClassic", 0);

            botConfig.MinReactionTimeForFirstShotInRush = row.GetFloat("MinReactionTimeForFirstShotInRush", 0);
            botConfig.MaxReactionTimeForFirstShotInRush = row.GetFloat("MaxReactionTimeForFirstShotInRush", 0);

            botConfig.MinReactionTimeInClassic = row.GetFloat("MinReactionTimeInClassic", 0);
            botConfig.MaxReactionTimeInClassic = row.GetFloat("MaxReactionTimeInClassic", 0);

            botConfig.MinReactionTimeInRush = row.GetFloat("MinReactionTimeInRush", 0);
            botConfig.MaxReactionTimeInRush = row.GetFloat("MaxReactionTimeInRush", 0);

            botConfig.MaxTimeForNextStep = row.GetFloat("MaxTimeForNextStep", 0);

            botConfig.ReactionTimeMultiplierSuddenDeath = row.GetFloat("ReactionTimeMultiplierSuddenDeath", 0);

            // Six calibrations, each pairing a score offset from par with its rate column: index 0
            // is two under par (-2), rising one step per index to index 5 at three over (+3).
            botConfig.CalibrationsClassic = new MonkeyBrain.Calibration[6];
            botConfig.CalibrationsClassic[0] = new MonkeyBrain.Calibration(-2, row.GetFloat("Minus2ParRate", 0));
            botConfig.CalibrationsClassic[1] = new MonkeyBrain.Calibration(-1, row.GetFloat("Minus1ParRate", 0));
            botConfig.CalibrationsClassic[2] = new MonkeyBrain.Calibration(0, row.GetFloat("Minus0ParRate", 0));
            botConfig.CalibrationsClassic[3] = new MonkeyBrain.Calibration(1, row.GetFloat("Plus1ParRate", 0));
            botConfig.CalibrationsClassic[4] = new MonkeyBrain.Calibration(2, row.GetFloat("Plus2ParRate", 0));
            botConfig.CalibrationsClassic[5] = new MonkeyBrain.Calibration(3, row.GetFloat("Plus3ParRate", 0));

            // Same offsets as the classic table, read from the columns ending in Rush.
            botConfig.CalibrationsRush = new MonkeyBrain.Calibration[6];
            botConfig.CalibrationsRush[0] = new MonkeyBrain.Calibration(-2, row.GetFloat("Minus2ParRateRush", 0));
            botConfig.CalibrationsRush[1] = new MonkeyBrain.Calibration(-1, row.GetFloat("Minus1ParRateRush", 0));
            botConfig.CalibrationsRush[2] = new MonkeyBrain.Calibration(0, row.GetFloat("Minus0ParRateRush", 0));
            botConfig.CalibrationsRush[3] = new MonkeyBrain.Calibration(1, row.GetFloat("Plus1ParRateRush", 0));
            botConfig.CalibrationsRush[4] = new MonkeyBrain.Calibration(2, row.GetFloat("Plus2ParRateRush", 0));
            botConfig.CalibrationsRush[5] = new MonkeyBrain.Calibration(3, row.GetFloat("Plus3ParRateRush", 0));

            // Enum.Parse is case-sensitive here and throws on a blank or unknown Difficulty, and
            // Add throws if two rows name the same level, so either fault aborts the rest of the
            // load.
            golf.ownership_info.level_type botLevel = (golf.ownership_info.level_type)System.Enum.Parse(typeof(golf.ownership_info.level_type), row.GetString("Difficulty"));
            botConfigsByBotLevel.Add(botLevel, botConfig);
        }
    }

    public MonkeyConfig Get(golf.ownership_info.level_type botLevel)
    {
        // The indexer throws KeyNotFoundException when no row defined this level; there is no null
        // fallback.
        return botConfigsByBotLevel[botLevel];
    }
}
