/*
 * Reads the credits sheet into two strings. Each row overwrites both, so the last row's main and
 * specialThanks win. Missing columns give empty strings, and an empty sheet leaves the previous
 * values.
 */
using System.Collections.Generic;

/// <summary>
/// Configuration handler for credits 
/// </summary>
public class CreditsConfigurationHandler : ConfigHandler
{
    public string CraditsMain = string.Empty;
    public string CraditsSpecialThanks = string.Empty;

    public override void OnConfigFileProcessed()
    {
        List<ConfigurationRow> rows = ConfigurationParser.GetList("credits");

        foreach (ConfigurationRow row in rows)
        {
            CraditsMain = row.GetString("main");
            CraditsSpecialThanks = row.GetString("specialThanks");
        }
    }
}
