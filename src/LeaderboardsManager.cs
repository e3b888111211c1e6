using System;
using System.Collections.Generic;
using golf;
using UnityEngine;

// The weekly competitions: time left, the last board received, last week's results and the
// awards the server announced for the player.
public class LeaderboardsManager : Manager<LeaderboardsManager>
{
    private const int PrizeRows = 4;

    public uint competitionId;
    public bool SomeAwardForMe { get; set; }
    public List<leaderboard_result> CompetitionAwardResultList { get; private set; }

    private List<leaderboard_award> awardPrizes = new List<leaderboard_award>();
    private float nextCompetitionRealtime = -1f;
    private leaderboard lastWeek;
    private leaderboard savedLeaderboard;

    public void SessionStateReceived(session_state data)
    {
        leaderboards_status status = data.leaderboards_status;
        if (status == null)
        {
            return;
        }

        competitionId = status.competition_id;
        nextCompetitionRealtime = Time.realtimeSinceStartup + status.seconds_to_next_competition;
        lastWeek = status.last_week;
        savedLeaderboard = null;

        if (status.awards.Count > 0)
        {
            CompetitionAwardResultList = status.awards;
            awardPrizes = status.award_prizes;
            SomeAwardForMe = true;
        }
    }

    public float TimeToNextCompetition()
    {
        if (nextCompetitionRealtime < 0f)
        {
            return -1f;
        }

        return Mathf.Max(0f, nextCompetitionRealtime - Time.realtimeSinceStartup);
    }

    public void SaveLeaderboardData(leaderboard data)
    {
        savedLeaderboard = data;
    }

    public leaderboard GetSavedLeaderboardData()
    {
        return savedLeaderboard;
    }

    public leaderboard_award GetLeaderboardAward(leaderboard_result result)
    {
        int index = CompetitionAwardResultList != null ? CompetitionAwardResultList.IndexOf(result) : -1;
        return index >= 0 && index < awardPrizes.Count ? awardPrizes[index] : new leaderboard_award();
    }

    // Last week's board of a type: its entries and, for the league board, the league id.
    public bool GetCompetitionResult(int competition, leaderboard_result.result_type type, ref List<leaderboard_entry> entries, ref string leagueKey)
    {
        if (lastWeek == null || competition != (int)competitionId - 1)
        {
            return false;
        }

        switch (type)
        {
            case leaderboard_result.result_type.LT_LEAGUE:
                entries.AddRange(lastWeek.top_league_leaderboard);
                leagueKey = lastWeek.league.ToString();
                break;
            case leaderboard_result.result_type.LT_COUNTRY:
                entries.AddRange(lastWeek.top_country_leaderboard);
                break;
            case leaderboard_result.result_type.LT_WORLD:
                entries.AddRange(lastWeek.top_world_leaderboard);
                break;
            case leaderboard_result.result_type.LT_FRIENDS:
                entries.AddRange(lastWeek.top_friends_leaderboard);
                break;
        }

        return entries.Count > 0;
    }

    public int GetLeaderboardCountryAwardIdx(int place)
    {
        var configs = ConfigurationManager.Instance.LeaderboardsConfigs;
        return FindAwardIdx(place, configs.GetLeaderboardCountryPrizePlacementMin, configs.GetLeaderboardCountryPrizePlacementMax);
    }

    public int GetLeaderboardWorldAwardIdx(int place)
    {
        var configs = ConfigurationManager.Instance.LeaderboardsConfigs;
        return FindAwardIdx(place, configs.GetLeaderboardWorldPrizePlacementMin, configs.GetLeaderboardWorldPrizePlacementMax);
    }

    public int GetLeaderboardFriendsAwardIdx(int place)
    {
        var configs = ConfigurationManager.Instance.LeaderboardsConfigs;
        return FindAwardIdx(place, configs.GetLeaderboardFriendsPrizePlacementMin, configs.GetLeaderboardFriendsPrizePlacementMax);
    }

    public int GetLeaderboardLeagueAwardIdx(int league, int place)
    {
        var configs = ConfigurationManager.Instance.LeaderboardsConfigs;
        return FindAwardIdx(place, idx => configs.GetLeaderboardLeaguePrizePlacementMin(league, idx), idx => configs.GetLeaderboardLeaguePrizePlacementMax(league, idx));
    }

    // The 0-based row of the prize table (rows are 1-based in the configuration) whose placements hold the place.
    private static int FindAwardIdx(int place, Func<int, int> placementMin, Func<int, int> placementMax)
    {
        if (place <= 0)
        {
            return -1;
        }

        for (int row = 1; row <= PrizeRows; row++)
        {
            if (place >= placementMin(row) && place <= placementMax(row))
            {
                return row - 1;
            }
        }

        return -1;
    }
}
