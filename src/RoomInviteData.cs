// An invitation to a friend's challenge room.
public class RoomInviteData
{
    public RoomInviteData(string roomId, string hostId, string userId)
    {
        RoomId = roomId;
        HostId = hostId;
        UserId = userId;
    }

    public string RoomId { get; private set; }
    public string HostId { get; private set; }
    public string UserId { get; private set; }
}
