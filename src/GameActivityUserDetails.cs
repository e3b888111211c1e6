/*
 * Holds a player's game statistics, filled either at construction from a session state or later
 * from a user-data response. Every property has a private setter, so after construction values
 * change only through OnUserInfoResponse and the XP and level helpers. League is set only by the
 * constructors, and OnUserInfoResponse leaves it as it was.
 */
using UnityEngine;

// Server cache data class
public class GameActivityUserDetails 
{
	public GameActivityUserDetails()
	{
		// Nullify properties
		GamesPlayed = 0;
		GamesWon = 0;
		Level = 0;
		LossStreak = 0;
		TotalWinnings = 0;
		WinStreak = 0;
        BestWinStreak = 0;
		Xp = 0;
		HolesInOne = 0;
		BestRankCountry = 0;
		BestRankGlobal = 0;
        CountryCode = string.Empty;
        League = 0;
	}

    /// <summary>
    /// Copies only the values the session state carries; games played, total winnings, holes in one
    /// and both best ranks start at zero until OnUserInfoResponse fills them.
    /// </summary>
    public GameActivityUserDetails(golf.session_state data)
    {
        GamesPlayed = 0;
        GamesWon = data.games_won;
        Level = data.user_level;
        LossStreak = data.loss_streak;
        TotalWinnings = 0;
        WinStreak = data.win_streak;
        BestWinStreak = data.best_win_streak;
        Xp = data.user_xp;
        HolesInOne = 0;
        BestRankCountry = 0;
        BestRankGlobal = 0;
        CountryCode = data.country_code;
        League = data.current_league;
    }

	public int BestRankCountry { get; private set; }
	public int BestRankGlobal { get; private set; }
	public int GamesPlayed { get; private set; }
	public int GamesWon { get; private set; }
	public int Level { get; private set; }
	public int LossStreak { get; private set; }
	public ulong TotalWinnings { get; private set; }
	public int WinStreak { get; private set; }
    public int BestWinStreak { get; private set; }
	public int Xp { get; private set; }
    public int HolesInOne { get; private set; }
    public string CountryCode { get; private set; }
    public uint League { get; private set; }

    /// <summary>
    /// Overwrites every statistic except League, then passes the new level to GolfAdjust only when
    /// its instance exists, so a missing instance just skips that notification.
    /// </summary>
    public void OnUserInfoResponse (golf.user_data data)
	{
		GamesPlayed = data.games_played;
		GamesWon = data.games_won;
		Level = data.level;
		LossStreak = data.loss_streak;
		TotalWinnings = data.total_winnings;
		WinStreak = data.win_streak;
        BestWinStreak = data.best_win_streak;
		Xp = data.xp;
		HolesInOne = data.holes_in_one;
		BestRankCountry = data.best_rank_country;
		BestRankGlobal = data.best_rank_global;
        CountryCode = data.country_code;

        if(GolfAdjust.Instance != null)
        {
            GolfAdjust.Instance.OnLevelUpdate(Level);
        }
    }

    /// <summary>
    /// Adds delta to the current XP, and a negative delta lowers it: Xp 120 with delta -20 gives
    /// 100.
    /// </summary>
    public void IncreaseXp(int delta)
    {
        Xp += delta;
    }

    public void SetXp(int newValue)
    {
        Xp = newValue;
    }

    /// <summary>
    /// Raises Level by one and leaves Xp untouched, so any XP adjustment on level-up needs a
    /// separate SetXp or IncreaseXp call.
    /// </summary>
    public void IncreaseLevel()
    {
        ++Level;
    }
}
