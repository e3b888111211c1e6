/*
 * Caches user data for people who are neither friends nor the local player, fetching it one user
 * at a time through OnGetUserInfo. Callers filter ids with GetUsersWithMissingDetails, then pass
 * them to RequestDetailsForUsers, which requests the first id; each reply is stored, its id is
 * removed from the queue, and the next id is requested until the queue empties and the callback
 * runs. GetDataForUser reads the cache afterwards.
 */
using golf;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StrangerUsersManager : MonoBehaviour
{
    private static StrangerUsersManager instance;
    /// <summary>
    /// Pending queue. It becomes the caller's own list, so removals on each reply also shrink the
    /// caller's list.
    /// </summary>
    private List<string> usersToRequest = new List<string>();
    private Dictionary<string, UserData> usersById;

    /// <summary>
    /// Only one callback is held at a time; a new request replaces any earlier one.
    /// </summary>
    private Action onDetailsReadyAction;

    public static StrangerUsersManager Instance
    {
        get
        {
            return StrangerUsersManager.instance;
        }
    }

    private void Awake()
    {
        // Instance returns the most recently awoken object and is null before any Awake.
        instance = this;
        usersById = new Dictionary<string, UserData>();
    }

    public List<string> GetUsersWithMissingDetails(List<string> users)
    {
        List<string> filteredUsers = new List<string>();

        int len = users.Count;
        for (int i = 0; i < len; ++i)
        {
            bool userDetailsAreAvailable = usersById.ContainsKey(users[i]);
            if (!userDetailsAreAvailable)
            {
                filteredUsers.Add(users[i]);
            }
        }

        // Friends and the local player are dropped only after the cache check, so cached friends
        // are excluded too.
        return FilterFriendsAndPlayerFromList(filteredUsers);
    }

    private List<string> FilterFriendsAndPlayerFromList(List<string> users)
    {
        List<string> filteredUsers = new List<string>();

        int len = users.Count;
        for (int i = 0; i < len; ++i)
        {
            if (FriendsManager.Instance.UserFriends.IsFriend(users[i]))
            {
                continue;
            }

            bool isLocalPlayer = PlayerData.Instance.Id.Equals(users[i]);
            if (isLocalPlayer)
            {
                continue;
            }

            filteredUsers.Add(users[i]);
        }

        return filteredUsers;
    }

    public void RequestDetailsForUsers(List<string> users, Action onDetailsReadyAction)
    {
        this.onDetailsReadyAction = onDetailsReadyAction;
        // A null or empty list runs the callback at once without sending requests.
        if (users == null || users.Count <= 0)
        {
            TriggerDetailsReadyAction();
            return;
        }

        usersToRequest = users;
        OnGetUserInfo.SendUserInfoRequest(usersToRequest[0], OnUserInfoReceived);
    }

    private void OnUserInfoReceived(user_data userData)
    {
        try
        {
            UserData data = new UserData(userData);
            string userId = data.CoreDetails.Id;
            // An existing entry is overwritten, so the newest reply wins.
            if (usersById.ContainsKey(userId))
            {
                usersById[userId] = data;
            }
            else
            {
                usersById.Add(userId, data);
            }

            // With a queue of [a, b], a reply for a leaves [b], and b is requested next.
            usersToRequest.Remove(userId);

            if (usersToRequest.Count > 0)
            {
                OnGetUserInfo.SendUserInfoRequest(usersToRequest[0], OnUserInfoReceived);
            }
            else
            {
                TriggerDetailsReadyAction();
            }
        }
        catch (Exception)
        {
            // On any exception the chain stops here: no further request is sent and the callback
            // does not run.
            return;
        }
    }

    public UserData GetDataForUser(string userId)
    {
        if (usersById.ContainsKey(userId))
        {
            return usersById[userId];
        }

        return null;
    }

    private void TriggerDetailsReadyAction()
    {
        if (onDetailsReadyAction != null)
        {
            onDetailsReadyAction();
        }

        // Cleared after running so a later completion cannot invoke it again.
        onDetailsReadyAction = null;
    }
}
