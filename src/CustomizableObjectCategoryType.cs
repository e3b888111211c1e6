/// <summary>
/// Kinds of customization items as the gameplay asks for them.
/// </summary>
public static class CustomizableObjectCategoryType
{
    public const int Skin = CustomizationItemType.ball;
    public const int Trail = CustomizationItemType.trail;
    public const int HoleEffect = CustomizationItemType.da_effect;
}
