/*
 * Holds one equipment section parsed from a config row, plus the items attached to it later.
 * ToString joins the scalar fields with spaces and leaves out ItemsDatas.
 */
using System.Collections.Generic;

/// <summary>
/// Equipments section config
/// </summary>
public class EquipmentsSectionConfig
{
    public int ID;
    public string SectionName;
    public string SectionDescription;
    public string SectionID;
    public string SectionPrefabName;
    public string ItemPrefabName;
    public float SpaceBelow;
    public float ForceSize;
    public List<IConfig> ItemsDatas;

    public override string ToString()
    {
        return this.ID + " " + this.SectionName + " " + this.SectionDescription + " " + this.SectionID + " " + this.SectionPrefabName + " " + this.ItemPrefabName + " " + this.SpaceBelow + " " + this.ForceSize;
    }
}
