/// <summary>
/// The daily-deal item card prefabs by name ("UIDailyDealsBallItem", "UIDailyDealsClubItem", ...).
/// </summary>
public class UIDailyDealsItemDatabase : Database<UIDailyDealsItem>
{
}
