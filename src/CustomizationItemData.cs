/// <summary>
/// One customization item (ball skin, trail, hole effect or club) as the customization handlers
/// equip it: its kind, group, rarity and the model that shows it.
/// </summary>
public class CustomizationItemData : IConfig
{
    public class ItemGroup
    {
        public string GroupTag;
        public CustomizationItemData DefaultItem;
    }

    public int ID;
    public string Tag;
    public CustomizationItemRarity Rarity;
    public CustomizationItemType Type;
    public ItemGroup Group;
    public CustomizationItemData DefaultItem;
    public CharacterFilterFlag AvailableForCharacters;
    public CharacterCustomizationModelSO Model;
    public CustomizationOtherModelSO OtherModel;
    public int MinClientVersion;
    public int MaxClientVersion;

    // Rarer items first, then newer ones.
    public int GetUISortingValue()
    {
        return (int)Rarity * 100000 + ID;
    }
}
