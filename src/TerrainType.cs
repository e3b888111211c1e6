/// <summary>
/// Represents the kind of terrain. 
/// </summary>
public enum TerrainType
{
    /// <summary>
    /// AnalyticsTag gives the reported name, which can differ from the member, e.g. HighGrass is
    /// reported as high_grass.
    /// </summary>
    [AnalyticsTag("grass")]
    Grass, 
    [AnalyticsTag("sand")]
    Sand, 
    [AnalyticsTag("ice")]
    Ice, 
    [AnalyticsTag("high_grass")]
    HighGrass, 
    [AnalyticsTag("slope")]
    Slope, 
    [AnalyticsTag("water")]    
    Water, 
    [AnalyticsTag("jungle")]    
    Jungle
};
