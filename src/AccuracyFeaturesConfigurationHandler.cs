using System.Collections.Generic;

/// <summary>
/// Configuration handler for the random accuracy deviation per tier (accuracyFeatures, accuracyParams)
/// </summary>
public class AccuracyFeaturesConfigurationHandler : ConfigHandler
{
    public class TierAccuracy
    {
        public int Tier;
        public float RandomMin;
        public float RandomMax;
    }

    private SortedDictionary<int, TierAccuracy> accuracyByTier;

    public int MinPlayerLevel { get; private set; }

    public override void OnConfigFileProcessed()
    {
        accuracyByTier = new SortedDictionary<int, TierAccuracy>();

        List<ConfigurationRow> rows = ConfigurationParser.GetList("accuracyFeatures", false);
        foreach (ConfigurationRow row in rows)
        {
            TierAccuracy accuracy = new TierAccuracy();
            accuracy.Tier = row.GetInt("tier");
            accuracy.RandomMin = row.GetFloat("randomMin");
            accuracy.RandomMax = row.GetFloat("randomMax");
            accuracyByTier.Add(accuracy.Tier, accuracy);
        }

        MinPlayerLevel = int.MaxValue;
        foreach (ConfigurationRow row in ConfigurationParser.GetList("accuracyParams", false))
        {
            MinPlayerLevel = row.GetInt("minPlayerLevel", int.MaxValue);
        }
    }

    /// <summary>
    /// The accuracy of the tier, or of the nearest lower configured tier
    /// </summary>
    public TierAccuracy GetAccuracyFeatureByTier(int tier)
    {
        TierAccuracy found = null;
        foreach (KeyValuePair<int, TierAccuracy> entry in accuracyByTier)
        {
            if (entry.Key > tier)
            {
                break;
            }
            found = entry.Value;
        }
        return found;
    }
}
