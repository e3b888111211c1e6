/*
 * Turns a golf.friend_info record into a FriendData object. The user id and display name go into
 * CoreUserDetails, and the online, challenge and Facebook fields go into FriendStatusDetails.
 * Level, winnings and country are copied directly. Clone uses a private copy constructor, and
 * ToString produces a debug dump.
 */
using System;

public class FriendData
{
	public CoreUserDetails CoreDetails;
	public FriendStatusDetails StatusDetails;
	public int Level;
	public ulong TotalWinnings;
    public string CountryCode;

	public FriendData(golf.friend_info friendInfo)
	{
        this.CoreDetails = new CoreUserDetails(friendInfo.user_id, friendInfo.display_name);
        this.FriendInfoToStatusDetails(friendInfo);

		this.Level = friendInfo.level;
		this.TotalWinnings = friendInfo.total_winnings;
        this.CountryCode = friendInfo.country_code;
	}

    private FriendData(FriendData originalFriendData)
    {
        // Clones both detail objects so the copy shares no mutable details with the original.
        this.CoreDetails = originalFriendData.CoreDetails.Clone();
        this.StatusDetails = originalFriendData.StatusDetails.Clone();
        this.Level = originalFriendData.Level;
        this.TotalWinnings = originalFriendData.TotalWinnings;
        this.CountryCode = originalFriendData.CountryCode;
    }

    private void FriendInfoToStatusDetails(golf.friend_info friendInfo)
    {
        // IsInSameDataCenter is true only when user_id is non-empty. An empty id gives false and
        // also leaves CoreDetails.Id as String.Empty.
        this.StatusDetails = new FriendStatusDetails() {
            FacebookId          = friendInfo.facebook_id,
            IsInSameDataCenter  = !String.IsNullOrEmpty(friendInfo.user_id),
            IsChallengable      = friendInfo.challengeable,
            IsOnline            = friendInfo.is_online
        };
    }

    public FriendData Clone()
    {
        return new FriendData(this);
    }

    public override string ToString()
    {
        // Writes one "###"-prefixed line per field, with the status flags labelled.
        return  "### " + CoreDetails.Id +
                "\n### " + CoreDetails.DisplayName +
                "\n### " + StatusDetails.FacebookId +
                "\n### IsInSameDataCenter: " + StatusDetails.IsInSameDataCenter +
                "\n### IsChallengable: " + StatusDetails.IsChallengable +
                "\n### IsOnline: " + StatusDetails.IsOnline;
    }
}
