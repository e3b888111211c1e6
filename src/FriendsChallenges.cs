using System;
using System.Collections.Generic;
using golf;
using Mit_ServicesUtils.TimeOut;

// The player's challenge room: seats, host, tier, the match start and the room chat.
public class FriendsChallenges : TimeOutListener
{
    public const int MaxSeats = 4;
    private const string START_MATCH_TIMEOUT_ID = "roomStartMatchTimeOut";

    public struct ChallengeTierInfo
    {
        public GameManager.GameplayTypes gameMode;
        public int tierIndex;
        public bool isComingSoon;
    }

    public event Action<List<Seat>> OnUsersStatusUpdated;
    public event Action<ChallengeTierInfo> OnTierIdUpdated;
    public event Action<room_status_changed.status_enum> OnMatchStatusChanged;
    public event Action<string> OnHostIdUpdated;
    public event Action<List<string>> OnPlayingUsersUpdated;
    public event Action<bool> OnStartMatchAborted;
    public event Action<int, int> OnUserHasJoined;
    public event Action OnUsersInfoUpdated;

    private Room room;
    private string pendingInviteeId;
    private int tierId = -1;
    private bool isWaitingForMatch;
    private TimeOut startMatchTimeOut;
    private room_status_changed.status_enum matchStatus = room_status_changed.status_enum.None;
    private List<string> playingUsers = new List<string>();
    private readonly List<ChatManager.ChatMessageInfo> chatMessages = new List<ChatManager.ChatMessageInfo>();
    private MatchResultsData lastMatchResults;

    public bool HasRoom { get { return room != null; } }
    public string RoomId { get { return room != null ? room.RoomId : string.Empty; } }
    public string RoomHostId { get { return room != null ? room.HostId : string.Empty; } }
    public List<Seat> RoomSeats { get { return room != null ? room.GetSeatsStatus() : new List<Seat>(); } }

    public void OnSessionStateReceived()
    {
        isWaitingForMatch = false;
        chatMessages.Clear();
    }

    public void Clear()
    {
        room = null;
        pendingInviteeId = null;
        isWaitingForMatch = false;
        matchStatus = room_status_changed.status_enum.None;
        playingUsers = new List<string>();
        chatMessages.Clear();
    }

    #region Player actions

    public void Challenge(string friendId)
    {
        if (!HasRoom)
        {
            pendingInviteeId = friendId;
            if (tierId < 0)
            {
                tierId = GameManager.Instance.CurrentSelectedTierId;
            }

            OnRoomInviteRequest.Send(string.Empty, PlayerData.Instance.Id, friendId);
            return;
        }

        if (!CanInteractWithFriend(friendId))
        {
            return;
        }

        room.OnUserInvited(friendId);
        OnRoomInviteRequest.Send(RoomId, RoomHostId, friendId);
        RaiseUsersStatusUpdated(CountJoined());
    }

    // The room the server created for the player's first invitation.
    public void OnRoomCreated(string roomId, string hostId)
    {
        room = new Room(roomId, hostId);
        matchStatus = room_status_changed.status_enum.None;
        if (!string.IsNullOrEmpty(pendingInviteeId))
        {
            room.OnUserInvited(pendingInviteeId);
            pendingInviteeId = null;
        }

        if (tierId >= 0)
        {
            OnRoomStatusChanged.SendTier(roomId, tierId);
        }

        RaiseUsersStatusUpdated(1);
    }

    public void AnswerInvite(RoomInviteData invite, bool accept, Action<OnRoomInviteResponse.Response> onAnswered)
    {
        if (!accept)
        {
            OnRoomInviteResponse.Send(invite.RoomId, false, null);
            return;
        }

        OnRoomInviteResponse.Send(invite.RoomId, true, response =>
        {
            if (response == OnRoomInviteResponse.Response.Success)
            {
                Clear();
                room = new Room(invite.RoomId, invite.HostId);
            }

            if (onAnswered != null)
            {
                onAnswered(response);
            }
        });
    }

    public void SendChangeTier(int newTierId)
    {
        if (tierId == newTierId)
        {
            return;
        }

        tierId = newTierId;
        if (HasRoom && PlayerIsHost())
        {
            OnRoomStatusChanged.SendTier(RoomId, tierId);
        }
    }

    public void RequestRoomMatchStart()
    {
        if (!HasRoom || !PlayerIsHost())
        {
            return;
        }

        isWaitingForMatch = true;
        OnRoomStartMatchRequest.Send(RoomId, tierId);
    }

    public void LeaveCurrentRoom()
    {
        if (HasRoom)
        {
            OnRoomLeave.Send(RoomId);
        }

        Clear();
    }

    #endregion

    #region Queries

    public ChallengeTierInfo GetCurrentTierInfo()
    {
        ChallengeTierInfo info = new ChallengeTierInfo { gameMode = GameManager.GameplayTypes.standard, tierIndex = 0 };
        TierConfig current;
        var tiers = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID;
        if (tierId < 0 || !tiers.TryGetValue(tierId, out current))
        {
            return info;
        }

        info.gameMode = current.GameplayType;
        info.isComingSoon = current.isComingSoonInChallenge;
        foreach (TierConfig tier in tiers.Values)
        {
            if (tier == current)
            {
                break;
            }

            if (tier.GameplayType == current.GameplayType)
            {
                info.tierIndex++;
            }
        }

        return info;
    }

    public bool PlayerIsHost()
    {
        return HasRoom && RoomHostId == PlayerData.Instance.Id;
    }

    public bool IsHostAndWaitingForMatch()
    {
        return PlayerIsHost() && isWaitingForMatch;
    }

    public bool CanInteractWithFriend(string userId)
    {
        if (!HasRoom)
        {
            return true;
        }

        return PlayerIsHost() && !room.IsUserInRoom(userId) && RoomSeats.Count < MaxSeats;
    }

    public room_status_changed.status_enum GetCurrentMatchStatus()
    {
        return matchStatus;
    }

    public List<string> GetPlayingUsers()
    {
        return playingUsers;
    }

    public List<ChatManager.ChatMessageInfo> GetChatMessages()
    {
        return chatMessages;
    }

    public MatchResultsData GetLastMatchResults()
    {
        return lastMatchResults;
    }

    #endregion

    #region Updates from the server

    public void UpdateHostId(string hostId)
    {
        room.UpdateHostId(hostId);
        if (OnHostIdUpdated != null)
        {
            OnHostIdUpdated(hostId);
        }
    }

    public void UpdateTierId(int newTierId)
    {
        tierId = newTierId;
        if (OnTierIdUpdated != null)
        {
            OnTierIdUpdated(GetCurrentTierInfo());
        }
    }

    // The seconds the host waits for the invited players to answer the match start.
    public void UpdateMatchRequestTimer(int countdown)
    {
        if (!IsHostAndWaitingForMatch())
        {
            return;
        }

        if (startMatchTimeOut == null)
        {
            startMatchTimeOut = new TimeOut(START_MATCH_TIMEOUT_ID);
            startMatchTimeOut.SetComponent(FriendsManager.Instance);
            startMatchTimeOut.SetTimeOutListener(this);
        }

        startMatchTimeOut.SetTimeOutSeconds(countdown);
        startMatchTimeOut.StartTimeOut();
    }

    public void OnTimeOut(string timeoutId)
    {
        if (isWaitingForMatch)
        {
            OnRoomStartMatchAborted();
        }
    }

    public void UpdateMatchStatus(string roomId, room_status_changed.status_enum status)
    {
        matchStatus = status;
        if (status == room_status_changed.status_enum.GoToBuildPage)
        {
            StartRoomMatch();
        }

        if (OnMatchStatusChanged != null)
        {
            OnMatchStatusChanged(status);
        }
    }

    private void StartRoomMatch()
    {
        isWaitingForMatch = false;
        if (startMatchTimeOut != null)
        {
            startMatchTimeOut.StopTimeOut();
        }

        TierConfig tier;
        if (ConfigurationManager.Instance.TiersConfigs.TiersConfigByID.TryGetValue(tierId, out tier))
        {
            GameManager.Instance.SelectedGameplayType = tier.GameplayType;
            GameManager.Instance.CurrentSelectedTierId = tierId;
        }

        GameManager.Instance.IsFriendMatch = true;
        UIManager.Instance.Show<UIMatchmaking>();
        UIManager.Instance.Hide<UIRoomPage>();
    }

    public void OnRoomStartMatchAborted()
    {
        bool wasHost = PlayerIsHost();
        isWaitingForMatch = false;
        if (startMatchTimeOut != null)
        {
            startMatchTimeOut.StopTimeOut();
        }

        if (OnStartMatchAborted != null)
        {
            OnStartMatchAborted(wasHost);
        }
    }

    public void UpdateUsersStatus(List<string> joinedUsers, List<string> invitedUsers)
    {
        int prevJoined = CountJoined();
        room.UpdateUsersStatus(joinedUsers, invitedUsers);
        RaiseUsersStatusUpdated(prevJoined);

        List<string> ids = new List<string>(joinedUsers);
        ids.AddRange(invitedUsers);
        StrangerUsersManager.Instance.RequestDetailsForUsers(StrangerUsersManager.Instance.GetUsersWithMissingDetails(ids), () =>
        {
            if (OnUsersInfoUpdated != null)
            {
                OnUsersInfoUpdated();
            }
        });
    }

    public void UpdatePlayingUsers(List<string> users)
    {
        playingUsers = users;
        if (OnPlayingUsersUpdated != null)
        {
            OnPlayingUsersUpdated(users);
        }
    }

    public void AddChatMessage(ChatManager.ChatMessageInfo message)
    {
        chatMessages.RemoveAll(m => m.userId == message.userId);
        chatMessages.Add(message);
    }

    public void UpdateLastMatchResults()
    {
        lastMatchResults = GameManager.Instance.LastMatchResults;
    }

    public void ClearLastMatchResults()
    {
        lastMatchResults = null;
    }

    #endregion

    private int CountJoined()
    {
        return RoomSeats.FindAll(s => s.CurrentState == Seat.State.Occupied).Count;
    }

    private void RaiseUsersStatusUpdated(int prevJoined)
    {
        if (OnUsersStatusUpdated != null)
        {
            OnUsersStatusUpdated(RoomSeats);
        }

        if (OnUserHasJoined != null)
        {
            OnUserHasJoined(prevJoined, CountJoined());
        }
    }
}
