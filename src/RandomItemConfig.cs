/// <summary>
/// Placeholder product that stands for a random item of a type and rarity
/// </summary>
public class RandomItemConfig
{
    public enum ItemType
    {
        club,
        skin
    }

    public int ID;
    public ItemType Type;
    public CustomizationItemRarity Rarity;

    public bool IsVip()
    {
        return Rarity == CustomizationItemRarity.vip;
    }

    public bool IsClub()
    {
        return Type == ItemType.club;
    }
}
