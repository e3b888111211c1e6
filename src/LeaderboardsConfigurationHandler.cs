using System.Collections.Generic;

/// <summary>
/// Configuration handler for the leaderboards: prize tables per category and league, league level ranges,
/// enabled tabs (leaderboardPrizes, leagues, leaderboardParams)
/// </summary>
public class LeaderboardsConfigurationHandler : ConfigHandler
{
    private class Prize
    {
        public int Amount;
        public CostData.CurrencyTypes Type;
        public int PlacementMin;
        public int PlacementMax;
    }

    private class League
    {
        public int LevelMin;
        public int LevelMax;
    }

    private const string COUNTRY = "country";
    private const string WORLD = "world";
    private const string FRIENDS = "friends";
    private const string LEAGUE = "league";

    private Dictionary<string, Prize> prizes;
    private SortedDictionary<int, League> leagues;
    private bool worldEnabled;
    private bool friendsEnabled;

    public override void OnConfigFileProcessed()
    {
        prizes = new Dictionary<string, Prize>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("leaderboardPrizes", false))
        {
            Prize prize = new Prize();
            prize.Amount = row.GetInt("amount");
            prize.Type = row.GetEnum<CostData.CurrencyTypes>("currency");
            prize.PlacementMin = row.GetInt("placementMin");
            prize.PlacementMax = row.GetInt("placementMax");
            prizes.Add(PrizeKey(row.GetString("category"), row.GetInt("league"), row.GetInt("prizeIdx")), prize);
        }

        leagues = new SortedDictionary<int, League>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("leagues", false))
        {
            League league = new League();
            league.LevelMin = row.GetInt("levelMin");
            league.LevelMax = row.GetInt("levelMax");
            leagues.Add(row.GetInt("id"), league);
        }

        worldEnabled = false;
        friendsEnabled = false;
        foreach (ConfigurationRow row in ConfigurationParser.GetList("leaderboardParams", false))
        {
            worldEnabled = row.GetBool("worldEnabled");
            friendsEnabled = row.GetBool("friendsEnabled");
        }
    }

    private static string PrizeKey(string category, int league, int prizeIdx)
    {
        return category + "_" + league + "_" + prizeIdx;
    }

    private Prize GetPrize(string category, int league, int prizeIdx)
    {
        Prize prize;
        if (prizes.TryGetValue(PrizeKey(category, league, prizeIdx), out prize))
        {
            return prize;
        }
        return new Prize();
    }

    public bool IsLeaderboardWorldEnabled()
    {
        return worldEnabled;
    }

    public bool IsLeaderboardFriendsEnabled()
    {
        return friendsEnabled;
    }

    public int GetLeaderboardCountryPrizeAmount(int prizeIdx) { return GetPrize(COUNTRY, 0, prizeIdx).Amount; }
    public CostData.CurrencyTypes GetLeaderboardCountryPrizeType(int prizeIdx) { return GetPrize(COUNTRY, 0, prizeIdx).Type; }
    public int GetLeaderboardCountryPrizePlacementMin(int prizeIdx) { return GetPrize(COUNTRY, 0, prizeIdx).PlacementMin; }
    public int GetLeaderboardCountryPrizePlacementMax(int prizeIdx) { return GetPrize(COUNTRY, 0, prizeIdx).PlacementMax; }

    public int GetLeaderboardWorldPrizeAmount(int prizeIdx) { return GetPrize(WORLD, 0, prizeIdx).Amount; }
    public CostData.CurrencyTypes GetLeaderboardWorldPrizeType(int prizeIdx) { return GetPrize(WORLD, 0, prizeIdx).Type; }
    public int GetLeaderboardWorldPrizePlacementMin(int prizeIdx) { return GetPrize(WORLD, 0, prizeIdx).PlacementMin; }
    public int GetLeaderboardWorldPrizePlacementMax(int prizeIdx) { return GetPrize(WORLD, 0, prizeIdx).PlacementMax; }

    public int GetLeaderboardFriendsPrizeAmount(int prizeIdx) { return GetPrize(FRIENDS, 0, prizeIdx).Amount; }
    public CostData.CurrencyTypes GetLeaderboardFriendsPrizeType(int prizeIdx) { return GetPrize(FRIENDS, 0, prizeIdx).Type; }
    public int GetLeaderboardFriendsPrizePlacementMin(int prizeIdx) { return GetPrize(FRIENDS, 0, prizeIdx).PlacementMin; }
    public int GetLeaderboardFriendsPrizePlacementMax(int prizeIdx) { return GetPrize(FRIENDS, 0, prizeIdx).PlacementMax; }

    public int GetLeaderboardLeaguePrizeAmount(int league, int prizeIdx) { return GetPrize(LEAGUE, league, prizeIdx).Amount; }
    public CostData.CurrencyTypes GetLeaderboardLeaguePrizeType(int league, int prizeIdx) { return GetPrize(LEAGUE, league, prizeIdx).Type; }
    public int GetLeaderboardLeaguePrizePlacementMin(int league, int prizeIdx) { return GetPrize(LEAGUE, league, prizeIdx).PlacementMin; }
    public int GetLeaderboardLeaguePrizePlacementMax(int league, int prizeIdx) { return GetPrize(LEAGUE, league, prizeIdx).PlacementMax; }

    public int GetLeagueLevelRangeMin(int league)
    {
        League data;
        return leagues.TryGetValue(league, out data) ? data.LevelMin : 0;
    }

    public int GetLeagueLevelRangeMax(int league)
    {
        League data;
        return leagues.TryGetValue(league, out data) ? data.LevelMax : 0;
    }

    /// <summary>
    /// The league whose level range holds the level (the highest league above every range)
    /// </summary>
    public int GetLeagueIdFromLevel(int level)
    {
        int leagueId = 0;
        foreach (KeyValuePair<int, League> entry in leagues)
        {
            leagueId = entry.Key;
            if (level <= entry.Value.LevelMax)
            {
                break;
            }
        }
        return leagueId;
    }
}
