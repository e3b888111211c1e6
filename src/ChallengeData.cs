// A pending challenge: the room and who sent it.
public class ChallengeData
{
    public ChallengeData(string roomId, CoreUserDetails coreDetails)
    {
        RoomId = roomId;
        CoreDetails = coreDetails;
    }

    public string RoomId { get; private set; }
    public CoreUserDetails CoreDetails { get; private set; }
}
