using System.Collections.Generic;

public enum CustomizationItemTypeComboCriteria
{
    Multiple,
    Exclusive,
    Single
}

/// <summary>
/// A kind of customization item (ball skin, trail, hole effect, the club of one terrain) with the
/// rules for equipping items of that kind together.
/// </summary>
public class CustomizationItemType
{
    public const int ball = 1;
    public const int trail = 2;
    public const int da_effect = 3;
    public const int clubTypeIdOffset = 10;

    public int ID;
    public string Name;
    public List<CustomizationItemData> ItemsWithThisType = new List<CustomizationItemData>();
    public CustomizationItemTypeComboCriteria ComboCriteria = CustomizationItemTypeComboCriteria.Exclusive;
    public CustomizationItemType[] ExcludedTypes;
    public CustomizationItemData[] ExcludedItems;
    public CustomizationItemData[] NeededItems;
    public CustomizationItemData UnequipFallback;
}
