/*
 * Maps TerrainType values to analytics tag strings. On first lookup the tags are read by
 * reflection from an AnalyticsTag attribute on each enum member and cached in a static dictionary.
 * Members without the attribute fall back to their name.
 */
using System;
using System.Collections.Generic;

internal class AnalyticsTag : Attribute
{
    public AnalyticsTag(string name)
    {
        TagName = name;
    }

    public string TagName { get; private set; }
}

public static class TerrainTypeUtil
{
    private static Dictionary<TerrainType, string> analyticsTagsByType = null;

    public static string GetAnalyticsTag(TerrainType terrain)
    {
        if (analyticsTagsByType == null)
        {
            SetupTagsByTerrainType();
        }

        // Only values that are not named enum members miss the cache; these get their lowercased
        // text, so (TerrainType)99 gives "99".
        if (!analyticsTagsByType.ContainsKey(terrain))
        {
            return terrain.ToString().ToLowerInvariant();
        }
        return analyticsTagsByType[terrain];
    }

    private static void SetupTagsByTerrainType()
    {
        analyticsTagsByType = new Dictionary<TerrainType, string>();
        Array valuesTerrainType = Enum.GetValues(typeof(TerrainType));
        foreach (TerrainType terrain in valuesTerrainType)
        {
            // Guards against enum members that share a value, which Enum.GetValues lists more than
            // once.
            if (!analyticsTagsByType.ContainsKey(terrain))
            {
                analyticsTagsByType.Add(terrain, RetrieveAnalyticsTag(terrain));
            }
        }
    }


    private static string RetrieveAnalyticsTag(TerrainType terrain)
    {
        Type type = terrain.GetType();
        var memInfo = type.GetMember(terrain.ToString());

        if (memInfo != null && memInfo.Length > 0)
        {
            var attributes = memInfo[0].GetCustomAttributes(typeof(AnalyticsTag), false);

            if (attributes != null && attributes.Length > 0)
            {
                return ((AnalyticsTag)attributes[0]).TagName;
            }
        }

        // This fallback keeps the member name's original case, unlike the lowercased fallback for
        // unnamed values.
        return terrain.ToString();
    }
}
