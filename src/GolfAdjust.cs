using UnityEngine;
using com.adjust.sdk;

/// <summary>
/// The game's attribution events, sent through the Adjust SDK.
/// </summary>
public class GolfAdjust : MonoBehaviour
{
    public static GolfAdjust Instance { get; private set; }

    private const string TrackedLevelKey = "adj_trk_lvl";

    [SerializeField] public string appToken = "golf";
    [SerializeField] public AdjustEnvironment environment = AdjustEnvironment.Sandbox;
    [SerializeField] public string levelUpEventToken = "level_up";
    [SerializeField] public string tutorialCompletedEventToken = "tutorial_completed";
    [SerializeField] public string videoAdsWatchedEventToken = "video_ad_watched";

    private void Awake()
    {
        Instance = this;
        Adjust.start(new AdjustConfig(appToken, environment));
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void OnLevelUpdate(int level)
    {
        if (level <= PlayerPrefs.GetInt(TrackedLevelKey, 0))
        {
            return;
        }
        PlayerPrefs.SetInt(TrackedLevelKey, level);
        PlayerPrefs.Save();

        AdjustEvent adjustEvent = new AdjustEvent(levelUpEventToken);
        adjustEvent.addCallbackParameter("level", level.ToString());
        Adjust.trackEvent(adjustEvent);
    }

    public void OnTutorialCompleted()
    {
        Adjust.trackEvent(new AdjustEvent(tutorialCompletedEventToken));
    }

    public void OnVideoAdsWatched()
    {
        Adjust.trackEvent(new AdjustEvent(videoAdsWatchedEventToken));
    }
}
