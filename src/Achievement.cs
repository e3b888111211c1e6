using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One achievement: the game event it counts (ActionType, the data key it adds up, an optional
/// filter on another key), its levels with their goals and rewards, the level-up and collect
/// requests to the server, and the completed/collected levels of the player (or of another user).
/// </summary>
public class Achievement
{
    public int ID;
    public int minClientVersion;
    public int maxClientVersion;
    public Type ActionType;
    public int[] LevelIds;
    public int[] LevelGoals;
    public int[] LevelRewards;
    public string RewardCurrency;
    public string CounterKey;
    public string FilterKey;
    public int FilterValue;
    public string[] GooglePlayIds;
    public bool hidden;
    public int UISortingOrder;

    // Level indices (-1: none) of the player and of the other user looked at.
    public int LocalCompleted = -1;
    public int LocalCollected = -1;
    public int OtherUserCompleted = -1;
    public int OtherUserCollected = -1;

    private readonly List<int> levelsToCollect = new List<int>();
    private int requestedLevel = -1;

    public Achievement(ConfigurationRow row)
    {
        ID = row.GetInt("id");
        ActionType = Type.GetType(row.GetString("actionType"));
        CounterKey = row.GetString("counterKey");
        FilterKey = row.GetString("filterKey");
        FilterValue = row.GetInt("filterValue");
        LevelIds = row.GetIntArray("levelIds", ',');
        LevelGoals = row.GetIntArray("goals", ',');
        LevelRewards = row.GetIntArray("rewards", ',');
        RewardCurrency = row.GetString("rewardCurrency");
        GooglePlayIds = row.GetStringArray("googlePlayIds", ',');
        hidden = row.GetBool("hidden");
        UISortingOrder = row.GetInt("sortingOrder");
        minClientVersion = row.GetInt("minClientVersion");
        maxClientVersion = row.GetInt("maxClientVersion");
    }

    string ProgressKey
    {
        get { return PlayerData.Instance.Id + "_achievement_" + ID; }
    }

    public int Progress
    {
        get { return PlayerPrefs.GetInt(ProgressKey, 0); }
    }

    public int GetMaxLevel()
    {
        return LevelIds.Length;
    }

    public bool GetIsCollectable(bool otherUser)
    {
        return !otherUser && levelsToCollect.Count > 0;
    }

    // An event of the achievement's kind: adds its counter when the filter matches.
    public void Compute(Dictionary<string, object> data)
    {
        object amount;
        if (string.IsNullOrEmpty(CounterKey) || !data.TryGetValue(CounterKey, out amount))
        {
            return;
        }
        object filter;
        if (!string.IsNullOrEmpty(FilterKey) && (!data.TryGetValue(FilterKey, out filter) || Convert.ToInt32(filter) != FilterValue))
        {
            return;
        }
        AchievementsManager.Instance.AchievementUpdate(ID, Convert.ToInt32(amount));
    }

    public void Update(int amount)
    {
        PlayerPrefs.SetInt(ProgressKey, Progress + amount);
        PlayerPrefs.Save();
        RequestReachedLevel();
    }

    // Asks the server for the next level once its goal is reached, one request at a time.
    void RequestReachedLevel()
    {
        int next = LocalCompleted + 1;
        if (next < LevelIds.Length && requestedLevel != next && Progress >= LevelGoals[next])
        {
            requestedLevel = next;
            AchievementsManager.Instance.SendAchievementLevelUpRequest(this, LevelIds[next]);
        }
    }

    public void LevelUpResponse(int levelId, bool success)
    {
        int level = Array.IndexOf(LevelIds, levelId);
        requestedLevel = -1;
        if (!success || level < 0)
        {
            return;
        }
        LocalCompleted = Mathf.Max(LocalCompleted, level);
        if (!levelsToCollect.Contains(levelId))
        {
            levelsToCollect.Add(levelId);
        }
        AchievementsManager.Instance.EnqueueLastestAchievement(this);
        AchievementsManager.Instance.NotifyAchievementLevelUnlocked(this, level);
        SynchGooglePlayAchi();
        RequestReachedLevel();
    }

    public void CollectReward()
    {
        if (levelsToCollect.Count > 0)
        {
            AchievementsManager.Instance.SendAchievementLevelRewardCollectRequest(this, levelsToCollect[0]);
        }
    }

    public void RewardCollectedResponse(int levelId, bool success)
    {
        int level = Array.IndexOf(LevelIds, levelId);
        if (!success || level < 0 || !levelsToCollect.Remove(levelId))
        {
            return;
        }
        LocalCollected = Mathf.Max(LocalCollected, level);
        int reward = level < LevelRewards.Length ? LevelRewards[level] : 0;
        if (RewardCurrency == "cash")
        {
            PlayerData.Instance.CurrenciesData.AddHardCurrency(reward);
        }
        else
        {
            PlayerData.Instance.CurrenciesData.AddSoftCurrency(reward);
        }
        AchievementsManager.Instance.NotifyAchievementRewardCollected(this, level);
    }

    // A level the server has on record: completed, and collected unless still to collect.
    public void SynchCompletionState(int levelId, bool toCollect, bool otherUser = false)
    {
        int level = Array.IndexOf(LevelIds, levelId);
        if (level < 0)
        {
            return;
        }
        if (otherUser)
        {
            OtherUserCompleted = Mathf.Max(OtherUserCompleted, level);
            if (!toCollect)
            {
                OtherUserCollected = Mathf.Max(OtherUserCollected, level);
            }
            return;
        }
        LocalCompleted = Mathf.Max(LocalCompleted, level);
        if (toCollect)
        {
            if (!levelsToCollect.Contains(levelId))
            {
                levelsToCollect.Add(levelId);
            }
        }
        else
        {
            LocalCollected = Mathf.Max(LocalCollected, level);
        }
    }

    // Unlocks the completed levels on the platform's achievements service.
    public void SynchGooglePlayAchi()
    {
        for (int i = 0; i <= LocalCompleted && i < GooglePlayIds.Length; i++)
        {
            if (!string.IsNullOrEmpty(GooglePlayIds[i]))
            {
                LorreLio.GolfSocialPlatformManager.Instance.UnlockAchievement(GooglePlayIds[i]);
            }
        }
    }
}
