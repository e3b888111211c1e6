/*
 * Stores editor-set styling for one item rarity: a background material plus colors for titles,
 * stat pins, bars and other card parts, white by default.
 */
using UnityEngine;

public class UIClubRarityData : ScriptableObject
{
    public CustomizationItemRarity Rarity;

    public Material BgMaterial;

    public Color TitleOutline = Color.white;

    public Color StatsPinFillColor = Color.white;

    public Color StatsPinEmptyColor = Color.white;

    public Color EmptyBarColor = Color.white;

    public Color TopAngleColor = Color.white;

    public Color ExpOutlineColor = Color.white;

    public Color LockedTextColor = Color.white;
}
