/// <summary>
/// One player's place in a finished match.
/// </summary>
public class PlayerInRankData
{
    public GolfPlayer Player;
    public uint PlayerID;
    public string PlayerNickName;
    public string PlayerLongUserId;
    public int rank;
    public int score;
    public float time;
}
