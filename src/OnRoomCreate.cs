using golf;

// The server's answer to the first invitation: the room it created with the player as host.
public static class OnRoomCreate
{
    public static void Receive(room_response data)
    {
        if (data.result == room_response.result_enum.Success)
        {
            FriendsManager.Instance.Challenges.OnRoomCreated(data.room_pid, data.host_id);
        }
    }
}
