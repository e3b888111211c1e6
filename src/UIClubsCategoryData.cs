/*
 * Holds the styling for one clubs category as a ScriptableObject asset, filled in through the
 * Inspector and without logic of its own. For each of three backgrounds (grass, sand and ice) it
 * holds a sprite and the same eight colors in the same order. Every color defaults to white.
 */
using UnityEngine;

public class UIClubsCategoryData : ScriptableObject
{
    /// <summary>
    /// No code in this class reads Rarity.
    /// </summary>
    public CustomizationItemRarity Rarity;

    public Sprite GrassBgSprite;
    public Sprite SandBgSprite;
    public Sprite IceBgSprite;

    /// <summary>
    /// The Header attributes only group the fields in the Inspector. The three groups list the
    /// title outline, stats text, pin fill, pin empty, empty bar, top, left and exp outline colors
    /// in matching order.
    /// </summary>
    [Header("Grass Type")]
    public Color GrassTitleOutline = Color.white;
    public Color GrassStatsTextColor = Color.white;
    public Color GrassStatsPinFillColor = Color.white;
    public Color GrassStatsPinEmptyColor = Color.white;
    public Color GrassEmptyBarColor = Color.white;
    public Color GrassTopColor = Color.white;
    public Color GrassLeftColor = Color.white;
    public Color GrassExpOutlineColor = Color.white;

    [Header("Sand Type")]
    public Color SandTitleOutline = Color.white;
    public Color SandStatsTextColor = Color.white;
    public Color SandStatsPinFillColor = Color.white;
    public Color SandStatsPinEmptyColor = Color.white;
    public Color SandEmptyBarColor = Color.white;
    public Color SandTopColor = Color.white;
    public Color SandLeftColor = Color.white;
    public Color SandExpOutlineColor = Color.white;
    /// <summary>
    /// The ice group starts immediately after the sand fields, yet still shows as its own labeled
    /// section in the Inspector.
    /// </summary>
    [Header("Ice Type")]
    public Color IceTitleOutline = Color.white;
    public Color IceStatsTextColor = Color.white;
    public Color IceStatsPinFillColor = Color.white;
    public Color IceStatsPinEmptyColor = Color.white;
    public Color IceEmptyBarColor = Color.white;
    public Color IceTopColor = Color.white;
    public Color IceLeftColor = Color.white;
    public Color IceExpOutlineColor = Color.white;
}
