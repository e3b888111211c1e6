/// <summary>
/// Club card looks by "terrain$Rarity" name.
/// </summary>
public class UIClubsCategoryDataBase : Database<UIClubRarityData>
{
}
