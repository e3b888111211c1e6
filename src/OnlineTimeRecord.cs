// Describes an online time record.
public class OnlineTimeRecord
{
    public CoreUserDetails UserDetails;
    public long ReceptionTimestamp;

    /// <summary>
    /// Builds a fresh placeholder on each access, with empty id and name and a zero timestamp, so
    /// callers can modify it without affecting others.
    /// </summary>
    public static OnlineTimeRecord NullObject
    {
        get
        {
            return new OnlineTimeRecord()
            {
                UserDetails = new CoreUserDetails(string.Empty, string.Empty),
                ReceptionTimestamp = 0L
            };
        }
    }
}
