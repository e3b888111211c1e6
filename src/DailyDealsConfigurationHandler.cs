/*
 * Turns each newShopDeal row into a DailyDealConfigDataData and indexes it by its id column in a
 * dictionary that is rebuilt on every OnConfigFileProcessed call.
 */
using System.Collections.Generic;

/// <summary>
/// Configuration data of a daily deal
/// </summary>
public class DailyDealConfigDataData
{
    public string ID;
    public string TitleId;
    public string TextId;
    public int[] OldCost;
}

/// <summary>
/// Configuration handler for daily deals
/// </summary>
public class DailyDealsConfigurationHandler : ConfigHandler
{
    private List<DailyDealConfigDataData> extraProductsList;
    public Dictionary<string, DailyDealConfigDataData> extraProductsDictionary;

    public override void OnConfigFileProcessed()
    {
        List<ConfigurationRow> rows = ConfigurationParser.GetList("newShopDeal");
        this.extraProductsDictionary = new Dictionary<string, DailyDealConfigDataData>();
        foreach (ConfigurationRow eachRow in rows)
        {
            DailyDealConfigDataData inner = new DailyDealConfigDataData();
            inner.ID = eachRow.GetString("id");
            inner.TitleId = eachRow.GetString("title_id");
            inner.TextId = eachRow.GetString("text_id");
            // old_cost is split on commas. An unparsable entry becomes 0 and an empty cell gives
            // an empty array, so "10,x" yields [10, 0].
            inner.OldCost = eachRow.GetIntArray("old_cost", ',');
            // Add throws on a repeated id. That includes two rows with a missing id, because both
            // get the empty-string key.
            this.extraProductsDictionary.Add(inner.ID, inner);
        }
    }
}
