using System.Collections.Generic;

/// <summary>
/// The outcome of the last match, as the reward page and the room page show it.
/// </summary>
public class MatchResultsData
{
    public TierConfig TierCfg;
    public GameManager.GameplayTypes GamePlayType;
    public int PlayerRank;
    public bool WonGame;
    public int Winnings;
    public int XpEarned;
    public int BoxEarned;
    public bool IsLevellingUp;
    public int PrevLevel;
    public int NewLevel;
    public List<PlayerInRankData> Ranks = new List<PlayerInRankData>();
}
