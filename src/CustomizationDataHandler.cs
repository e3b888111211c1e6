using System.Collections.Generic;

/// <summary>
/// Configuration handler for the customization items: rarity and purchase tags (customizationItems)
/// </summary>
public class CustomizationDataHandler : ConfigHandler
{
    private Dictionary<int, CustomizationItemConfig> items;

    public override void OnConfigFileProcessed()
    {
        items = new Dictionary<int, CustomizationItemConfig>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("customizationItems", false);
        foreach (ConfigurationRow row in rows)
        {
            CustomizationItemConfig item = new CustomizationItemConfig();
            item.ID = row.GetInt("id");
            item.Rarity = row.GetEnum<CustomizationItemRarity>("rarity");
            item.UpgradePurchaseTag = row.GetString("upgradePurchaseTag");
            item.DealPurchaseTag = row.GetString("dealPurchaseTag");
            item.Tag = row.GetString("tag");
            item.Type = row.GetString("type");
            item.IsDefault = row.GetBool("default");
            item.Duration = row.GetFloat("duration");
            items.Add(item.ID, item);
        }
    }

    public Dictionary<int, CustomizationItemConfig> GetItems()
    {
        return items;
    }
}
