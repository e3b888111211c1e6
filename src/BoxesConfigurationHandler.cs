/*
 * Turns the rows of the "bagsList" and "timedBagsList" tables into two lookups of box configs,
 * each keyed by its id. The lookups are filled in OnConfigFileProcessed, which the base
 * constructor calls. The getters return null when no box matches the id or category asked for.
 */
using System.Collections.Generic;

public class BoxesConfigurationHandler : ConfigHandler   {
	
	private Dictionary<int, BoxConfig> boxesDictionary;
	private Dictionary<int, TimedBoxConfig> timedBoxesDictionary;

	public BoxesConfigurationHandler(){
	}

    public override void OnConfigFileProcessed ()
    {


        // The dictionary is replaced on every call, so calling OnConfigFileProcessed again drops
        // the earlier entries.
        boxesDictionary = new Dictionary<int, BoxConfig>();
		// Box parsing
		List<ConfigurationRow> rows = ConfigurationParser.GetList("bagsList", false);
		foreach (ConfigurationRow row in rows) {
			BoxConfig b = parseBoxConfig(row);
			// Dictionary.Add throws ArgumentException on a duplicate id, which stops the parse
			// before any later rows are read.
			boxesDictionary.Add(b.ID, b);
		}

		timedBoxesDictionary = new Dictionary<int, TimedBoxConfig>();
		// Time Boxes parsing
		rows = ConfigurationParser.GetList("timedBagsList", false);
		foreach (ConfigurationRow row in rows) {
			TimedBoxConfig tb = parseTimedBoxConfig(row);
			timedBoxesDictionary.Add(tb.ID, tb);
		}

    }

	private BoxConfig parseBoxConfig(ConfigurationRow row){
		BoxConfig b = new BoxConfig {
			ID = row.GetInt("id"),
			Category = row.GetEnum<BoxCategory>("itemsType"),
			ItemsNumber = row.GetInt("itemsNumber"),
			PremiumCards = row.GetInt("premiumCards"),
			VipCards = row.GetInt("vipCards")

		};
		return b;
	}

	/// <summary>
	/// Timed rows use their own column names: the category comes from "category" rather than
	/// "itemsType", and "time" goes into TimeMax.
	/// </summary>
	private TimedBoxConfig parseTimedBoxConfig(ConfigurationRow row){
		TimedBoxConfig tb = new TimedBoxConfig();
		tb.ID = row.GetInt("id");
		tb.ItemNumber = row.GetInt("itemsNumber");
		tb.SetCategory(row.GetEnum<BoxCategory>("category"));
		tb.TierId = row.GetInt("tierId");
		tb.TimeMax = row.GetInt("time");
		tb.OpenPriceType = row.GetString("priceType");
		tb.OpenPricePerTime = row.GetInt("pricePerTime");
		tb.TimePerPrice = row.GetInt("timePerPrice");

		tb.coinsPrizeDesc = row.GetString("coinsPrizeDesc");
		tb.cardsPrizeDesc = row.GetString("cardsPrizeDesc");
		tb.cashPrizeDesc = row.GetString("cashPrizeDesc");
        tb.canGetPremium = row.GetBool("canGetPremium");
        tb.canGetVip = row.GetBool("canGetVip");

        return tb;
	}

	public BoxConfig GetBoxConfig(int id){
		if (boxesDictionary.ContainsKey(id))
			return boxesDictionary[id];
		return null;
	}

	/// <summary>
	/// Scans every entry in turn and returns the first whose Category matches. If several boxes
	/// share a category, which one is returned depends on Dictionary enumeration order, and the
	/// class does not define that order.
	/// </summary>
	public BoxConfig GetBoxConfig(BoxCategory cat){
		foreach (KeyValuePair<int, BoxConfig> item in boxesDictionary) {
			if (item.Value.Category == cat)
				return item.Value;
		}
		return null;
	}

	public TimedBoxConfig GetTimedBoxConfig(int id){
		if (timedBoxesDictionary.ContainsKey(id))
			return timedBoxesDictionary[id];
		return null;
	}
}
