using golf;

/// <summary>
/// The interstitial video placement as the session configures it (enabled when the server sends it).
/// </summary>
public class InterstitialPlacementConfiguration : PlacementConfiguration
{
    public void OnDataFromSessionStateReceived(video_interstitial data)
    {
        isEnabled = data != null;
    }
}
