using System.Collections.Generic;
using golf;

// The player's friends and which of them are online.
public class UserFriends
{
    private readonly Dictionary<string, FriendData> friendsById = new Dictionary<string, FriendData>();

    public List<FriendData> AllFriends { get; private set; }
    public List<FriendData> OnlineFriends { get; private set; }
    public List<CoreUserDetails> OnlineFriendsCoreDetails { get; private set; }

    public UserFriends()
    {
        AllFriends = new List<FriendData>();
        OnlineFriends = new List<FriendData>();
        OnlineFriendsCoreDetails = new List<CoreUserDetails>();
    }

    public bool IsAnyOnline { get { return OnlineFriends.Count > 0; } }

    public void OnFriendsListReceived(List<friend_info> friendsList)
    {
        friendsById.Clear();
        AllFriends.Clear();
        OnlineFriends.Clear();
        OnlineFriendsCoreDetails.Clear();

        for (int i = 0; i < friendsList.Count; i++)
        {
            FriendData friend = new FriendData(friendsList[i]);
            AllFriends.Add(friend);
            if (!string.IsNullOrEmpty(friend.CoreDetails.Id))
            {
                friendsById[friend.CoreDetails.Id] = friend;
            }

            if (friend.StatusDetails.IsOnline)
            {
                SetOnline(friend);
            }
        }
    }

    public void OnRecentlyOnlineFriendsReceived(List<CoreUserDetails> recentlyOnlineFriends)
    {
        for (int i = 0; i < recentlyOnlineFriends.Count; i++)
        {
            OnFriendOnlineReceived(recentlyOnlineFriends[i].Id);
        }
    }

    public void OnFriendOnlineReceived(string userId)
    {
        FriendData friend = GetFriendData(userId);
        if (friend != null && !OnlineFriends.Contains(friend))
        {
            friend.StatusDetails.IsOnline = true;
            friend.StatusDetails.IsChallengable = true;
            SetOnline(friend);
        }
    }

    private void SetOnline(FriendData friend)
    {
        OnlineFriends.Add(friend);
        OnlineFriendsCoreDetails.Add(friend.CoreDetails);
    }

    public bool IsFriend(string userId)
    {
        return !string.IsNullOrEmpty(userId) && friendsById.ContainsKey(userId);
    }

    public FriendData GetFriendData(string userId)
    {
        FriendData friend;
        if (userId != null && friendsById.TryGetValue(userId, out friend))
        {
            return friend;
        }

        return null;
    }
}
