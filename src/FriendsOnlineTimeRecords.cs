using System;
using System.Collections.Generic;

// When each friend was last seen online; kept in PlayerPrefs by OnlineTimeRecordsPersistence.
public class FriendsOnlineTimeRecords
{
    // A friend seen online within this time counts as recently online.
    private const long RecentlyOnlineSeconds = 30 * 60;

    private Dictionary<string, OnlineTimeRecord> recordsById;

    public FriendsOnlineTimeRecords()
    {
        recordsById = OnlineTimeRecordsPersistence.Load();
    }

    private static long Now()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    // Higher for friends seen online more recently; 0 for friends never seen.
    public long GetSortingIndex(string userId)
    {
        OnlineTimeRecord record;
        if (userId != null && recordsById.TryGetValue(userId, out record))
        {
            return record.ReceptionTimestamp;
        }

        return 0L;
    }

    public void Clear()
    {
        recordsById.Clear();
        OnlineTimeRecordsPersistence.Clear();
    }

    public void RefreshRecentlyOnline(List<FriendData> onlineFriends)
    {
        long now = Now();
        for (int i = 0; i < onlineFriends.Count; i++)
        {
            Stamp(onlineFriends[i].CoreDetails, now);
        }

        OnlineTimeRecordsPersistence.Save(recordsById);
    }

    public void UpdateRecords(List<CoreUserDetails> recordsToUpdate, List<FriendData> onlineFriends)
    {
        long now = Now();
        for (int i = 0; i < recordsToUpdate.Count; i++)
        {
            OnlineTimeRecord record;
            Stamp(recordsToUpdate[i], recordsById.TryGetValue(recordsToUpdate[i].Id ?? string.Empty, out record) ? record.ReceptionTimestamp : now);
        }

        for (int i = 0; i < onlineFriends.Count; i++)
        {
            Stamp(onlineFriends[i].CoreDetails, now);
        }

        OnlineTimeRecordsPersistence.Save(recordsById);
    }

    private void Stamp(CoreUserDetails details, long timestamp)
    {
        if (string.IsNullOrEmpty(details.Id))
        {
            return;
        }

        recordsById[details.Id] = new OnlineTimeRecord { UserDetails = details, ReceptionTimestamp = timestamp };
    }

    // Friends seen online lately, the most recent first.
    public List<string> GetRecentlyOnlineFriends()
    {
        long since = Now() - RecentlyOnlineSeconds;
        List<OnlineTimeRecord> recent = new List<OnlineTimeRecord>();
        foreach (OnlineTimeRecord record in recordsById.Values)
        {
            if (record.ReceptionTimestamp >= since)
            {
                recent.Add(record);
            }
        }

        recent.Sort((a, b) => b.ReceptionTimestamp.CompareTo(a.ReceptionTimestamp));
        return recent.ConvertAll(r => r.UserDetails.Id);
    }
}
