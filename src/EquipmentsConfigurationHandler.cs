/*
 * Rebuilds the equipment sections on each config pass. It keeps only the equipmentsSections rows
 * whose client-version window contains the running client's version id, and parses each kept row
 * into an EquipmentsSectionConfig. It then walks every customization item from
 * CharacterCustomizationManager and attaches each item to the section whose SectionID matches its
 * group tag after Capitalize. The list and the lookup map are filled together, so sections that
 * were filtered out never receive items.
 */
using System.Collections.Generic;

public class EquipmentsConfigurationHandler : ConfigHandler
{
    public List<EquipmentsSectionConfig> EquipmentsSections
    {
        get;
        internal set;
    }

    public override void OnConfigFileProcessed()
    {
        this.EquipmentsSections = new List<EquipmentsSectionConfig>();

        Dictionary<string, EquipmentsSectionConfig> equipmentsSectionsMap = new Dictionary<string, EquipmentsSectionConfig>();

        int clientVersionId = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);

        List<ConfigurationRow> rows = ConfigurationParser.GetList("equipmentsSections");
        foreach (ConfigurationRow row in rows)
        {
            int minClient = row.GetInt("minClientVersion", 0);
            int maxClient = row.GetInt("maxClientVersion", 0);

            // A maxClientVersion of 0 means there is no upper bound. With client 5, a row with min
            // 3 and max 4 is skipped, while min 3 and max 0 is kept.
            if (maxClient > 0 && clientVersionId > maxClient)
            {
                continue;
            }

            // The minimum is inclusive: client 3 passes minClientVersion 3.
            if (clientVersionId < minClient)
            {
                continue;
            }

            EquipmentsSectionConfig item = ParseEquipmentsConfig(row);
            EquipmentsSections.Add(item);
            // Two kept rows sharing a sectionID make Add throw.
            equipmentsSectionsMap.Add(item.SectionID, item);
        }

        CharacterCustomizationManager ccm = CharacterCustomizationManager.Instance;
        foreach (CustomizationItemData item in  ccm.GetAllItems().Values)
        {
            if (!string.IsNullOrEmpty(item.Group.GroupTag))
            {
                EquipmentsSectionConfig section = null;
                // Items with an empty group tag, or with no matching kept section, are silently
                // left out.
                if (!equipmentsSectionsMap.TryGetValue(item.Group.GroupTag.Capitalize(), out section))
                {
                    continue;
                }
                section.ItemsDatas.Add(item);
            }
        }
    }

    /// <summary>
    /// Parses the equipments config.
    /// </summary>
    /// <returns>The equipments config.</returns>
    /// <param name="row">Row.</param>
    EquipmentsSectionConfig ParseEquipmentsConfig(ConfigurationRow row)
    {
        // Missing columns come back as empty strings and 0 through the ConfigurationRow defaults.
        // ItemsDatas starts empty and is only filled by the item pass in OnConfigFileProcessed.
        return new EquipmentsSectionConfig
        {
            ID = row.GetInt("id", 0),
            SectionName = row.GetString("sectionName"),
            SectionDescription = row.GetString("sectionDescription"),
            SectionID = row.GetString("sectionID"),
            SectionPrefabName = row.GetString("sectionPrefabName"),
            ItemPrefabName = row.GetString("itemPrefabName"),
            SpaceBelow = row.GetFloat("spaceBelow"),
            ForceSize = row.GetFloat("forceSize"),
            ItemsDatas = new List<IConfig>()
        };
    }
}
