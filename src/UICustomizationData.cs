using UnityEngine;

/// <summary>
/// The colours of a customization item card for one rarity (its name is the rarity).
/// </summary>
public class UICustomizationData : ScriptableObject
{
    public Color TitleTextColor = Color.white;
    public Color LeftCornerColor = Color.white;
    public Color TopCornerColor = Color.white;
}
