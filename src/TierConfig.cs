/*
 * Holds one tier's settings as public fields, with prizes and fees that switch between default
 * values and per-group values from ConfigurationABTestValue while the tier_fees A/B test is
 * active. SetupPrizes and SetupFees must run before PrizesCount, GetPrize or GetFee, because those
 * read the fields the setup methods assign. GetTierDisplayPopulation turns the player's stored
 * tier population into a displayed figure using thresholds, multipliers and random bonus
 * percentages, and caches the result for 30 seconds of game time.
 */
using UnityEngine;

/// <summary>
/// Tier configuration.
/// </summary>
public class TierConfig
{
    public int ID;
    public string DisplayName;
    public string StageName;
    public int ScrollIdx;
    public int Environment;
    public GameManager.GameplayTypes GameplayType = GameManager.GameplayTypes.none;
    public TerrainType TerrainType;
    public int[] HolesList;
    public int HolesCount;
    private int[] prizes;
    private ConfigurationABTestValue abTestPrizes;
    private int fee;
    private ConfigurationABTestValue abTestFees;
    public int Taxes;
    public int[] UnlockDifficulties;
    public Color BgColor = Color.white;
    public Color BgBoxColor = Color.white;
    public Color ImgStrokeColor = Color.white;
    public Color FontShadowColor = Color.white;
    public AssetBundles.BundleDownloadRule package;
    public int[] RewardXpWin;
    public int MatchDuration;
    public int[] PopulationThresholds;
    public float[] PopulationMultipliers;
    public int[] PopulationRandomPlusPerc;

    public string AmbienceSoundName;
    public float AmbienceSoundVolume;

    public bool PlayerLightEnabled;
    public string PackageName;
    public float BloomThreshold;
    public float BloomIntensity;

    public int PrizesCount
    {
        get
        {
            return this.prizes.Length;
        }
    }

    /// <summary>
    /// Prizes follow the tier_fees test as fees do: while it is active, rank indexes the list for
    /// the player's group instead of the default array.
    /// </summary>
    public int GetPrize(int rank)
    {
        string group = GolfABTests.Instance.GetGroupForAbTest(GolfABTests.AbTests.tier_fees);
        if (GolfABTests.Instance.IsAbTestActive(GolfABTests.AbTests.tier_fees))
        {
            return this.abTestPrizes.GetGroupValues(group)[rank];
        }
        return this.prizes[rank];
    }

    public void SetupPrizes(int[] defaultPrizes, ConfigurationABTestValue abTestValues)
    {
        this.prizes = defaultPrizes;
        this.abTestPrizes = abTestValues;
    }

    public int GetFee()
    {
        string group = GolfABTests.Instance.GetGroupForAbTest(GolfABTests.AbTests.tier_fees);
        if (GolfABTests.Instance.IsAbTestActive(GolfABTests.AbTests.tier_fees))
        {
            return this.abTestFees.GetGroupValue(group);
        }
        return this.fee;
    }

    public void SetupFees(int defaultFee, ConfigurationABTestValue abTestValuesFees)
    {
        this.fee = defaultFee;
        this.abTestFees = abTestValuesFees;
    }

    public int MaxPlayer;
    public string InternalTierLogoSpriteName;
    public string InternalTierSnapSpriteName;
    public int LevelLock;
    public bool AvailableForChallenge;
    public bool isComingSoonInChallenge;

    public int GetTierDisplayPopulation()
    {
        // A forced real population skips both the cache and the scaling, and leaves the cache
        // untouched.
        if (ConfigurationManager.Instance.IsRealPopulationForced())
        {
            return PlayerData.Instance.GetTierInfo(this.ID).population;
        }

        // lastPopulationTime starts at -1, so the first call always computes a value; after that,
        // a value computed under 30 seconds of Time.time ago is reused.
        if (this.lastPopulationTime > 0 && UnityEngine.Time.time - lastPopulationTime < 30)
        {
            return this.lastPopulationValue;
        }

        int currentPopulation = PlayerData.Instance.GetTierInfo(this.ID).population;
        int selectedPopulation = currentPopulation;

        int thresholdsCount = this.PopulationThresholds.Length;
        // The loop picks the first threshold at or above the current population, or the last one
        // if none is. If there are no thresholds, the stored population is returned unchanged. The
        // multiplier and percentage arrays must be at least as long as the thresholds array.
        for (int i = 0; i < thresholdsCount; i++)
        {
            if (this.PopulationThresholds[i] >= currentPopulation || i == thresholdsCount - 1)
            {
                // Index 0 scales the threshold itself, not the current population. With thresholds
                // {50,200} and multipliers {2,1.5}, a population of 30 shows 100, and 120 shows
                // 180.
                if (i == 0)
                {
                    selectedPopulation = (int)(this.PopulationThresholds[0] * this.PopulationMultipliers[0]);
                    if (this.PopulationRandomPlusPerc[0] > 0)
                    {
                        selectedPopulation = selectedPopulation + (int)(UnityEngine.Random.Range(0, this.PopulationRandomPlusPerc[0]) * selectedPopulation * 0.01f);
                    }
                }
                else
                {
                    selectedPopulation = (int)(currentPopulation * this.PopulationMultipliers[i]);
                    if (this.PopulationRandomPlusPerc[i] > 0)
                    {
                        // The int overload of Random.Range excludes its maximum. With a percentage
                        // of 10 and a roll of 4, 180 gains 7 and becomes 187.
                        selectedPopulation = selectedPopulation + (int)(UnityEngine.Random.Range(0, this.PopulationRandomPlusPerc[i]) * selectedPopulation * 0.01f);
                    }
                }
                break;
            }
        }

        this.lastPopulationValue = selectedPopulation;
        this.lastPopulationTime = UnityEngine.Time.time;

        return selectedPopulation;
    }

    float lastPopulationTime = -1;
    int lastPopulationValue = -1;
}
