// Friends specific user details
public class FriendStatusDetails
{
    public string FacebookId;
    public bool IsInSameDataCenter;
    public bool IsChallengable;
    public bool IsOnline;

    public FriendStatusDetails()
    {

    }

    /// <summary>
    /// Returns a new instance with all four fields copied, so later changes to the clone's id or
    /// flags leave the original unchanged.
    /// </summary>
    public FriendStatusDetails Clone()
    {
        return new FriendStatusDetails()
        {
            FacebookId = FacebookId,
            IsInSameDataCenter = IsInSameDataCenter,
            IsChallengable = IsChallengable,
            IsOnline = IsOnline
        };
    }
}
