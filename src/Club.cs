using UnityEngine;

/// <summary>
/// A club the player can own: its configuration, level and collected cards, the stats of its
/// level and the price of the next upgrade.
/// </summary>
public class Club
{
    public ClubConfig Config;
    public int Level;
    public int Quantity;
    public int PrevQuantity;

    private int accuracyLevel;
    private int powerLevel;
    private int guidelineLevel;

    public Club(ClubConfig config, int level, int quantity)
    {
        Config = config;
        Level = level;
        Quantity = quantity;
        PrevQuantity = quantity;
        updateSkillValues();
    }

    public int ID
    {
        get { return Config.Id; }
    }

    public TerrainType Terrain
    {
        get { return Config.Terrain; }
    }

    public int getCurrentLevel()
    {
        return Level;
    }

    public bool IsOwned()
    {
        return Level > 0;
    }

    public bool IsUnLocked()
    {
        return IsOwned();
    }

    // Cards needed to reach the next level.
    public int CardsForNextLevel()
    {
        int[] needed = Config.LevelValues;
        if (needed == null || needed.Length == 0)
        {
            return 0;
        }
        return needed[Mathf.Clamp(Level - 1, 0, needed.Length - 1)];
    }

    public bool CanLevelUp()
    {
        return IsOwned() && Level < Config.MaxLevel && Quantity >= CardsForNextLevel();
    }

    public int UpgradeCost
    {
        get
        {
            int[] costs = Config.UpgradeCosts;
            if (costs == null || costs.Length == 0)
            {
                return 0;
            }
            return costs[Mathf.Clamp(Level - 1, 0, costs.Length - 1)];
        }
    }

    // "cash" is the hard currency; the rest of the price list is in coins.
    public CostData.CurrencyTypes CostType
    {
        get
        {
            string[] currencies = Config.ProductData != null ? Config.ProductData.CurrencyList : null;
            if (currencies == null || currencies.Length == 0)
            {
                return CostData.CurrencyTypes.SoftCurrency;
            }
            string currency = currencies[Mathf.Clamp(Level - 1, 0, currencies.Length - 1)];
            return currency == "cash" ? CostData.CurrencyTypes.HardCurrency : CostData.CurrencyTypes.SoftCurrency;
        }
    }

    public void updateSkillValues()
    {
        accuracyLevel = LevelValue(Config.AccuracyLevels);
        powerLevel = LevelValue(Config.PowerLevels);
        guidelineLevel = LevelValue(Config.GuidelineLevels);
    }

    int LevelValue(int[] perLevel)
    {
        if (perLevel == null || perLevel.Length == 0)
        {
            return 1;
        }
        return perLevel[Mathf.Clamp(Level - 1, 0, perLevel.Length - 1)];
    }

    public int GetAccuracyLevel()
    {
        return accuracyLevel;
    }

    public int GetPowerLevel()
    {
        return powerLevel;
    }

    public int GetGuidelineLevel()
    {
        return guidelineLevel;
    }

    // Owned clubs first, then rarer, then higher level.
    public int GetUISortingValue()
    {
        return (IsOwned() ? 100000 : 0) + (int)Config.Rarity * 1000 + Level;
    }

    public Sprite GetClubIconForUi()
    {
        return DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("club_" + Config.Tag);
    }
}
