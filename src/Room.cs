using System.Collections.Generic;

/// <summary>
/// Represents the room where the users can connect and play live challenges.
/// </summary>
public class Room
{
    /// <summary>
    /// The host always starts with the first seat, already Occupied.
    /// </summary>
    public Room(string roomId, string hostId)
    {
        RoomId = roomId;
        UpdateHostId(hostId);

        seats = new List<Seat> { Seat.NewOccupied(hostId) };
    }

    public string RoomId { get; private set; }
    public string HostId { get; private set; }

    // Allowed seats in the room.
    private int numSeats;

    private List<Seat> seats;

    #region Queries

    /// <summary>
    /// Returns the live list, not a copy, so caller changes alter the room's seats.
    /// </summary>
    public List<Seat> GetSeatsStatus()
    {
        return seats;
    }

    #endregion Queries

    #region Events

    public void OnUserInvited(string userId)
    {
        seats.Add(Seat.NewReserved(userId));
    }

    public void UpdateHostId(string hostId)
    {
        HostId = hostId;
    }

    /// <summary>
    /// Order matters: a user in both lists ends up Reserved, because reserved seats are updated
    /// after occupied ones. The final pass drops every seat missing from both lists, including the
    /// host's.
    /// </summary>
    public void UpdateUsersStatus(List<string> joinedUsers, List<string> invitedUsers)
    {
        UpdateOccupiedSeats(joinedUsers);
        UpdateReservedSeats(invitedUsers);
        FreeSeatsOfLeftUsers(joinedUsers, invitedUsers);
    }
    #endregion Events

    /// <summary>
    /// Use the list of the currently joined users to create 
    /// a list of 'Occupied' users that will be shown on the room.
    /// </summary>
    /// <param name="joinedUsers">The list of all users that are currently joined to the room.</param>
    private void UpdateOccupiedSeats(List<string> joinedUsers)
    {
        int joinedUsersCount = joinedUsers.Count;
        for (int i = 0; i < joinedUsersCount; i++)
        {
            Seat userSeat = GetUserSeat(joinedUsers[i]);
            if (userSeat == null)
                seats.Add(Seat.NewOccupied(joinedUsers[i]));
            else
                userSeat.SetOccupiedState();
        }
    }

    /// <summary>
    /// Use the list of the currently invited users to create 
    /// a list of 'Reserved' users that will be shown on the room.
    /// </summary>
    /// <param name="invitedUsers">The list of all the users that are currently invited to the room.</param>
    private void UpdateReservedSeats(List<string> invitedUsers)
    {
        int invitedUserCount = invitedUsers.Count;
        for (int i = 0; i < invitedUserCount; i++)
        {
            Seat userSeat = GetUserSeat(invitedUsers[i]);
            if (userSeat == null)
                seats.Add(Seat.NewReserved(invitedUsers[i]));
            else
                userSeat.SetReservedState();
        }
    }

    private void FreeSeatsOfLeftUsers(List<string> joinedUsers, List<string> invitedUsers)
    {
        // Matches are collected first and removed afterwards, since removing inside the counted
        // loop would shift indexes.
        List<Seat> seatToRemove = new List<Seat>();

        int seatsCount = seats.Count;
        for (int i = 0; i < seatsCount; i++)
        {
            string userId = seats[i].UserId;
            if (!joinedUsers.Contains(userId) && !invitedUsers.Contains(userId))
            {
                seatToRemove.Add(seats[i]);
            }
        }

        int seatsToRemoveCount = seatToRemove.Count;
        for (int i = 0; i < seatsToRemoveCount; i++)
        {
            seats.Remove(seatToRemove[i]);
        }
    }

    private void PromoteOccupiedSeats(List<string> joinedUsers)
    {
        int joinedUsersCount = joinedUsers.Count;
        for (int i = 0; i < joinedUsersCount; i++)
        {
            Seat userSeat = GetUserSeat(joinedUsers[i]);
            if (userSeat != null)
                userSeat.SetOccupiedState();
        }
    }

    /// <summary>
    /// Returns true if the given user has a seat in the room.
    /// </summary>
    public bool IsUserInRoom(string userId)
    {
        return null != GetUserSeat(userId);
    }


    /// <summary>
    /// Compares IDs with ordinal Equals and returns the first matching seat, or null when the user
    /// has none.
    /// </summary>
    private Seat GetUserSeat(string userId)
    {
        int seatsCount = seats.Count;
        for (int i = 0; i < seatsCount; i++)
        {
            if (seats[i].UserId.Equals(userId))
                return seats[i];
        }
        return null;
    }

    public void Clear()
    {
        seats.Clear();
    }
}

public class Seat
{
    public enum State
    {
        Reserved,
        Occupied,
    }

    public Seat(string userId)
    {
        UserId = userId;
    }

    public State CurrentState { get; private set; }
    public string UserId { get; private set; }

    /// <summary>
    /// A new Seat defaults to Reserved, the enum's first value, until a state is set.
    /// </summary>
    public void SetReservedState()
    {
        CurrentState = State.Reserved;
    }

    public void SetOccupiedState()
    {
        CurrentState = State.Occupied;
    }

    public static Seat NewReserved(string userId)
    {
        Seat result = new Seat(userId);
        result.SetReservedState();
        return result;
    }

    public static Seat NewOccupied(string userId)
    {
        Seat result = new Seat(userId);
        result.SetOccupiedState();
        return result;
    }
}
