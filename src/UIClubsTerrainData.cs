/*
 * Editor-set terrain styling: an icon plus two background colors, white by default.
 */
using UnityEngine;

public class UIClubsTerrainData : ScriptableObject
{
    public Sprite TerrainIcon;

    public Color TerrainBgColor = Color.white;

    public Color TerrainBgColorLine = Color.white;
}
