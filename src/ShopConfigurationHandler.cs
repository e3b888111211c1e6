using System.Collections.Generic;

/// <summary>
/// Configuration handler for the shop sections (shopSections), each with its products
/// </summary>
public class ShopConfigurationHandler : ConfigHandler
{
    public List<ShopSectionConfig> ShopSections { get; private set; }

    public override void OnConfigFileProcessed()
    {
        ShopSections = new List<ShopSectionConfig>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("shopSections", false);
        foreach (ConfigurationRow row in rows)
        {
            ShopSectionConfig section = new ShopSectionConfig();
            section.ID = row.GetInt("id");
            section.SectionName = row.GetString("sectionName");
            section.SectionDescription = row.GetString("sectionDescription");
            section.SectionID = row.GetString("sectionID");
            section.SectionPrefabName = row.GetString("sectionPrefabName");
            section.ItemPrefabName = row.GetString("itemPrefabName");
            section.ForceSize = row.GetFloat("forceSize");
            section.SpaceBelow = row.GetFloat("spaceBelow");
            section.ShowInPage = row.GetBool("showInPage");
            section.ShowInPopup = row.GetBool("showInPopup");
            section.SetupAbTest(row.GetABTestValue(GolfABTests.AbTests.shop_deal_revamp, "exists"), row.GetBool("exists"));
            section.Purchases = new List<ProductData>();
            foreach (ProductData product in ConfigurationManager.Instance.ProductsDataConfigs.Products)
            {
                if (product.ShopSection == section.SectionID)
                {
                    section.Purchases.Add(product);
                }
            }
            ShopSections.Add(section);
        }
    }
}
