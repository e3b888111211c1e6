/*
 * Ranks every golfer in a round by sorting one shared list and writing 1-based positions back to
 * each player. Initialize fills the list with the GameManager's other players and appends the
 * local player last; it must run before UpdateUsersRank. Rush mode sorts with CompareInRush and
 * every other game state uses CompareInClassic.
 */
using System.Collections.Generic;
using MiniGolf.UI;

public class IngameRankManager {
    private UIIngameRank uIIngameRank = null;
    public List<GolfPlayer> OrdererPlayers = new List<GolfPlayer>();
    public void Initialize() {
        OrdererPlayers.Clear();
        OrdererPlayers.AddRange(GameManager.Instance.GetPlayers());
        OrdererPlayers.Add(GameManager.Instance.ThePlayer);
    }
    public void RemovePlayer(GolfPlayer golfPlayerRef) {
        // Remove drops only the first matching entry.
        if (OrdererPlayers != null && OrdererPlayers.Contains(golfPlayerRef)) {
            OrdererPlayers.Remove(golfPlayerRef);
        }
    }
    public void UpdateUsersRank() {
        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush) {
            // List.Sort is not stable, so players that compare as equal may swap places between
            // updates.
            OrdererPlayers.Sort((p1, p2) => CompareInRush(p1,p2));
        }
        else {
            OrdererPlayers.Sort((p1, p2) => CompareInClassic(p1,p2));
        }
        for (int i = 0; i < OrdererPlayers.Count; i++) {
            var p = OrdererPlayers[i];
            // Positions follow sorted order, so three players get ranks 1, 2 and 3.
            p.SetRank(i + 1);
        }
    }

    /// <summary>
    /// Players who finished the last hole come first, then lower total score, then shorter
    /// HoleInTime.
    /// </summary>
    public int CompareInClassic(GolfPlayer x, GolfPlayer y) 
    {
        if(x.LastHoleCompleted && !y.LastHoleCompleted)
            return -1;
        if(!x.LastHoleCompleted && y.LastHoleCompleted)
            return 1;

        // A zero total is treated as 100, so a player with no score yet ranks behind a player with
        // 7 strokes (100 versus 7).
        var scoreX = x.TotalScore == 0 ? 100 : x.TotalScore;
        var scoreY = y.TotalScore == 0 ? 100 : y.TotalScore;
        if (scoreX < scoreY) {
            return -1;
        } else if(scoreX > scoreY) {
            return 1;
        } else { //if tie look time
            if(x.HoleInTime < y.HoleInTime) {
                return -1;
            } else if(x.HoleInTime > y.HoleInTime) {
                return 1;
            } else {
                // On a complete tie the local player is placed behind the other golfer.
                if(x.IsPlayer())
                    return 1;
                else if(y.IsPlayer())
                    return -1;
            else
                return 0;
            }
        }
    }

    /// <summary>
    /// More holes completed wins outright, e.g. 3 holes beats 2 at any distance; after that the
    /// smaller DistanceFromGoal wins, then the shorter HoleInTime, and full ties return 0.
    /// </summary>
    public int CompareInRush(GolfPlayer x, GolfPlayer y) {
        if (x.HoleCounter > y.HoleCounter) {
            return -1;
        } else if(x.HoleCounter < y.HoleCounter) {
            return 1;
        } else { //if tie look distance
            if(x.DistanceFromGoal < y.DistanceFromGoal) {
                return -1;
            } else if(x.DistanceFromGoal > y.DistanceFromGoal) {
                return 1;
            } else { //if tie look time
                if(x.HoleInTime < y.HoleInTime) {
                    return -1;
                } else if(x.HoleInTime > y.HoleInTime) {
                    return 1;
                }
            }
            return 0;
        }
    }
}
