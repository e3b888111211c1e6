/// <summary>
/// Plain data for one friend-challenge request: its kind, room, host, sender and tier.
/// </summary>
public class FriendsChallengesRequestData
{
    public enum Type
    {
        RoomInvite,
        RoomInviteResponse,
        RoomMatchStart,
        RoomMatchStartResponse,
    }

    public Type RequestType;
    public string RoomId;
    public string HostId;
    public string SenderId;
    public int TierId;
}
