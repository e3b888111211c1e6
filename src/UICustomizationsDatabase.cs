/// <summary>
/// Customization card colours by rarity name.
/// </summary>
public class UICustomizationsDatabase : Database<UICustomizationData>
{
}
