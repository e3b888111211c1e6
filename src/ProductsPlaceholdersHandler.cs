/*
 * Maps placeholder product ids to a RandomItemConfig holding the item type and rarity parsed from
 * the productsPlaceholders sheet; GetItem answers lookups from that map.
 */
using System.Collections.Generic;

public class ProductsPlaceholdersHandler : ConfigHandler
{
    private Dictionary<int, RandomItemConfig> extraProductsDictionary;

    public ProductsPlaceholdersHandler()
    {

    }

    public override void OnConfigFileProcessed()
    {
        List<ConfigurationRow> rows = ConfigurationParser.GetList("productsPlaceholders", false);

        extraProductsDictionary = new Dictionary<int, RandomItemConfig>();

        foreach (ConfigurationRow row in rows)
        {
            RandomItemConfig config = new RandomItemConfig();

            config.ID = row.GetInt("id", 0);
            // Enum.Parse throws on an empty or unrecognised type or rarity string, and Add throws
            // on a repeated id.
            config.Type = (RandomItemConfig.ItemType)System.Enum.Parse(typeof(RandomItemConfig.ItemType), row.GetString("type"));
            config.Rarity = (CustomizationItemRarity)System.Enum.Parse(typeof(CustomizationItemRarity), row.GetString("rarity"));

            extraProductsDictionary.Add(config.ID, config);
        }
    }

    public RandomItemConfig GetItem(int id)
    {
        RandomItemConfig config;

        // Unknown ids give null rather than an exception.
        return extraProductsDictionary.TryGetValue(id, out config) ? config : null;
    }

}
